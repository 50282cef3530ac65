/*
 * Drives one mallet in a two-player air hockey game as an ML-Agents agent. Each decision observes
 * five values: the puck's position relative to this agent's transform, the puck's velocity
 * relative to referenceObject, and the shared no_action flag from gameManager. The two continuous
 * actions become a mallet velocity expressed through referenceObject. Touching the puck clears
 * that flag, which gameManager reads when an episode times out.
 */
using UnityEngine;

using Unity.MLAgents;
using Unity.MLAgents.Sensors;
using Unity.MLAgents.Actuators;

public class AirHockeyAgent_RayCast : Agent
{
    public GameManager gameManager;
    public int agentId;
    public Transform referenceObject;
    public Rigidbody mallet;
    public Rigidbody otherMallet;
    public Rigidbody pack;

    public float maxSpeed;

    void FixedUpdate()
    {
        // Cleared every physics step so collisions never leave the mallet or puck spinning; the
        // puck's speed is also held at or below maxSpeed.
        mallet.angularVelocity = Vector3.zero;
        pack.angularVelocity = Vector3.zero;

        // 球速制限処理
        pack.linearVelocity = Vector3.ClampMagnitude(pack.linearVelocity, maxSpeed);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject == pack.gameObject)
        {
            // Any mallet touching the puck marks the round as played, so a timeout no longer
            // penalizes both agents.
            gameManager.no_action = false;
        }
    }

    public override void CollectObservations(VectorSensor sensor)
    {
        // ==== 観測 ====
        // ロボットから見たパックの位置
        Vector3 localPosition_pack = transform.InverseTransformPoint(pack.transform.position);
        // Only x and z are sent because play happens on the horizontal plane.
        sensor.AddObservation(localPosition_pack.x);
        sensor.AddObservation(localPosition_pack.z);

        // ==== 観測 ====
        // ロボットから見たパックの速度
        Vector3 localVelocity_pack = referenceObject.InverseTransformVector(pack.linearVelocity); // プレイヤーロボットから見たパックの速度成分
        sensor.AddObservation(localVelocity_pack.x);
        sensor.AddObservation(localVelocity_pack.z);

        // ==== 観測 ====
        // 行動したかどうか
        sensor.AddObservation(gameManager.no_action);
    }

    public override void OnActionReceived(ActionBuffers actions)
    {
        // ==== 行動 ====
        // ロボットの移動方向
        Vector3 controlSignal = Vector3.zero;
        controlSignal.x = actions.ContinuousActions[0];
        controlSignal.z = actions.ContinuousActions[1];
        
        // プレイヤーロボットから見た方向(InverseTransformDirection)
        Vector3 localVelocity_mallet = referenceObject.InverseTransformDirection(controlSignal * maxSpeed);
        mallet.linearVelocity = Vector3.ClampMagnitude(localVelocity_mallet, maxSpeed);
    }

    public override void Heuristic(in ActionBuffers actionsOut)
    {
        // Agent 0 reads the Mallet 1 input axes; any other id reads Mallet 2.
        if (agentId == 0)
        {
            var continuousAction = actionsOut.ContinuousActions;
            continuousAction[0] = Input.GetAxis("Mallet 1 Horizontal");
            continuousAction[1] = Input.GetAxis("Mallet 1 Vertical");
        }
        else
        {
            var continuousAction = actionsOut.ContinuousActions;
            continuousAction[0] = Input.GetAxis("Mallet 2 Horizontal");
            continuousAction[1] = Input.GetAxis("Mallet 2 Vertical");
        }
    }
}
