/*
 * Each frame, runs the target's world position and Euler angles through this object's three
 * inverse transforms and stores the results in inspector fields for comparison.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public Transform target;
    
    [Header("InverseTransformDirection : 自分から見た方向\nInverseTransformPoint : 自分から見た位置\nInverseTransformVector : 自分から見たVector3型の長さ(速度(velocity)など)")]
    public Vector3 InverseTransformDirection_position;
    public Vector3 InverseTransformPoint_position;
    public Vector3 InverseTransformVector_position;
    
    public Vector3 InverseTransformDirection_eulerAngle;
    public Vector3 InverseTransformPoint_eulerAngle;
    public Vector3 InverseTransformVector_eulerAngle;
    
    // Update is called once per frame
    void Update()
    {
        // Direction applies only rotation, Vector also applies this object's scale, and Point also
        // removes this object's position.
        InverseTransformDirection_position = transform.InverseTransformDirection(target.position);
        InverseTransformPoint_position = transform.InverseTransformPoint(target.position);
        InverseTransformVector_position = transform.InverseTransformVector(target.position);
        // Euler angles, in degrees, go through the same three conversions as if they were a
        // vector.
        InverseTransformDirection_eulerAngle = transform.InverseTransformDirection(target.eulerAngles);
        InverseTransformPoint_eulerAngle = transform.InverseTransformPoint(target.eulerAngles);
        InverseTransformVector_eulerAngle = transform.InverseTransformVector(target.eulerAngles);
    }
}
