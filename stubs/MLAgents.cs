// Stand-in for the ML-Agents package, with the members that src/ calls: no trainer or policy.
using System.Collections.Generic;
using UnityEngine;
using Unity.MLAgents.Sensors;
using Unity.MLAgents.Actuators;

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour
    {
        float cumulativeReward;

        public int CompletedEpisodes { get; private set; }

        public void AddReward(float increment)
        {
            cumulativeReward += increment;
        }

        public float GetCumulativeReward()
        {
            return cumulativeReward;
        }

        /// <summary>
        /// Only counts the episode here; ML-Agents' EndEpisode also zeroes the cumulative reward
        /// and calls OnEpisodeBegin.
        /// </summary>
        public void EndEpisode()
        {
            CompletedEpisodes++;
        }

        public virtual void CollectObservations(VectorSensor sensor)
        {
        }

        public virtual void OnActionReceived(ActionBuffers actions)
        {
        }

        public virtual void Heuristic(in ActionBuffers actionsOut)
        {
        }
    }
}

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        public readonly List<float> observations = new();

        public void AddObservation(float observation)
        {
            observations.Add(observation);
        }

        public void AddObservation(bool observation)
        {
            observations.Add(observation ? 1 : 0);
        }
    }
}

namespace Unity.MLAgents.Actuators
{
    public struct ActionBuffers
    {
        public float[] ContinuousActions;
    }
}
