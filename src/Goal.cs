/*
 * Ends the episode through gameManager when the puck collides with or enters this goal, passing
 * agentId as the scorer.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public GameManager gameManager;
    public GameObject pack;
    public int agentId;

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject == pack)
        {
            gameManager.EndEpisode(agentId);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == pack)
        {
            gameManager.EndEpisode(agentId);
        }
    }
}
