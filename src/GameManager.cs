/*
 * Runs the match state shared by both mallet agents: it places the mallets and puck, launches the
 * puck in a random direction, counts physics steps, and on a goal or timeout hands out rewards,
 * ends both agents' episodes and resets.
 */
using UnityEngine;
using Unity.MLAgents;

public class GameManager : MonoBehaviour
{
    public Agent[] mallets;
    public Rigidbody[] mallets_rigidbody;
    public Rigidbody pack;
    public float maxSpeed;

    public Vector3[] firstPosition_mallet;
    public Vector3 firstPosition_pack_one;
    public Vector3 firstPosition_pack_two;

    [System.NonSerialized]
    public bool no_action;
    private int step;
    public int maxStep;

    void Start()
    {
        Reset();
    }

    public void Reset()
    {
        no_action = true;
        step = 0;

        mallets_rigidbody[0].transform.localPosition = firstPosition_mallet[0];
        mallets_rigidbody[1].transform.localPosition = firstPosition_mallet[1];

        // With ints, Random.Range excludes the upper bound, so each puck start position is chosen
        // half the time.
        if (Random.Range(0, 2) == 0)
        {
            pack.transform.localPosition = firstPosition_pack_one;
        }
        else
        {
            pack.transform.localPosition = firstPosition_pack_two;
        }

        mallets_rigidbody[0].linearVelocity = Vector3.zero;
        mallets_rigidbody[1].linearVelocity = Vector3.zero;

        // insideUnitCircle has length at most 1, so the launch speed lies between 0 and maxSpeed
        // on the table plane.
        Vector2 direction = Random.insideUnitCircle * maxSpeed;
        pack.linearVelocity = new Vector3(direction.x, 0, direction.y);
    }

    public void EndEpisode(int agentId)
    {
        Agent mallet1 = mallets[0];
        Agent mallet2 = mallets[1];

        if (agentId == 0)
        {
            mallet1.AddReward(1);
            mallet2.AddReward(-1);
        }
        else if (agentId == 1)
        {
            mallet1.AddReward(-1);
            mallet2.AddReward(1);
        }
        else
        {
            // Any id other than 0 or 1 means a timeout; both agents lose 1 only if no mallet
            // touched the puck since Reset.
            if (no_action)
            {
                mallet1.AddReward(-1);
                mallet2.AddReward(-1);
            }
        }

        mallet1.EndEpisode();
        mallet2.EndEpisode();

        Reset();
    }

    void FixedUpdate()
    {
        step++;

        // 球速制限処理
        pack.linearVelocity = Vector3.ClampMagnitude(pack.linearVelocity, maxSpeed);

        // step counts FixedUpdate calls since the last Reset, which sets it back to 0.
        if (step >= maxStep)
        {
            // どちらも得点出来ていない場合に報酬を同時にもらう
            EndEpisode(2);
        }
    }
}
