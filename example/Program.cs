// Does the engine's part for one table: builds it from src/, sends the engine's messages and makes
// ML-Agents' heuristic decisions. One event a line: keys H1 V1 H2 V2 (sets the axes; both agents
// decide), step N (physics steps of 0.02 s), touch I (mallet I touches the puck), goal I (the puck
// enters goal I), test PX PY PZ EX EY EZ (a Test's fields for a target at that position and angles).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Unity.MLAgents.Sensors;
using Unity.MLAgents.Actuators;

// Reads one event per line, applies it to a single Table, then prints the puck's position and
// velocity with both agents' rewards and episode counts. Table wires the objects together once and
// then stands in for the engine. Step moves the bodies itself before sending FixedUpdate, and
// Decide runs an agent's observe, heuristic and act calls by hand. The invariant culture keeps
// parsing and printing to a dot decimal on any locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Table table = new Table();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Each word after the command must parse as a float, or FormatException ends the loop; a blank
    // line matches no case but still prints the status.
    float[] values = words.Skip(1).Select(float.Parse).ToArray();
    switch (words.FirstOrDefault())
    {
        case "keys":
            Input.axes["Mallet 1 Horizontal"] = values[0];
            Input.axes["Mallet 1 Vertical"] = values[1];
            Input.axes["Mallet 2 Horizontal"] = values[2];
            Input.axes["Mallet 2 Vertical"] = values[3];
            for (int i = 0; i < 2; i++)
            {
                Console.WriteLine($"agent {i} {string.Join(" ", table.Decide(i).Select(value => value.ToString("F2")))}; velocity {table.agents[i].mallet.linearVelocity}");
            }
            break;
        case "step":
            // The cast truncates: "step 2.9" runs two steps, and a negative count runs none.
            table.Step((int)values[0]);
            break;
        case "touch":
            table.agents[(int)values[0]].gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = table.puck.gameObject });
            break;
        case "goal":
            table.goals[(int)values[0]].gameObject.SendMessage("OnTriggerEnter", table.puckCollider);
            break;
        case "test":
            Console.WriteLine(Table.ShowTest(new Vector3(values[0], values[1], values[2]), new Vector3(values[3], values[4], values[5])));
            break;
    }
    Console.WriteLine($"puck {table.puck.transform.position} {table.puck.linearVelocity}; rewards {table.agents[0].GetCumulativeReward()} {table.agents[1].GetCumulativeReward()}; episodes {table.agents[0].CompletedEpisodes} {table.agents[1].CompletedEpisodes}");
}

public class Table
{
    public Rigidbody puck;
    public Collider puckCollider;
    public GameManager gameManager;
    /// <summary>
    /// Allocated here because gameManager.mallets receives this same array before the constructor's
    /// loop fills it, so the manager sees the agents.
    /// </summary>
    public AirHockeyAgent_RayCast[] agents = new AirHockeyAgent_RayCast[2];
    public Goal[] goals = new Goal[2];

    public Table()
    {
        GameObject puckObject = new GameObject();
        puck = puckObject.AddComponent<Rigidbody>();
        puckCollider = puckObject.AddComponent<Collider>();

        gameManager = new GameObject().AddComponent<GameManager>();
        gameManager.maxSpeed = 5;
        gameManager.maxStep = 500;
        gameManager.firstPosition_mallet = new[] { new Vector3(0, 0, -1.5f), new Vector3(0, 0, 1.5f) };
        gameManager.firstPosition_pack_one = new Vector3(0, 0, -0.5f);
        gameManager.firstPosition_pack_two = new Vector3(0, 0, 0.5f);
        gameManager.pack = puck;
        gameManager.mallets = agents;
        gameManager.mallets_rigidbody = new Rigidbody[2];

        for (int i = 0; i < 2; i++)
        {
            GameObject player = new GameObject();
            // Player 1 turns 180° about y, so its local x and z are the world's negated, and the
            // shared input and observation code act in each player's own frame.
            player.transform.eulerAngles = new Vector3(0, 180 * i, 0);
            AirHockeyAgent_RayCast agent = agents[i] = player.AddComponent<AirHockeyAgent_RayCast>();
            agent.gameManager = gameManager;
            agent.agentId = i;
            agent.referenceObject = player.transform;
            agent.mallet = gameManager.mallets_rigidbody[i] = player.AddComponent<Rigidbody>();
            agent.pack = puck;
            agent.maxSpeed = 5;

            Goal goal = goals[i] = new GameObject().AddComponent<Goal>();
            goal.gameManager = gameManager;
            goal.pack = puckObject;
            goal.agentId = i;
        }

        // Start is sent only once both agents and goals are wired.
        gameManager.gameObject.SendMessage("Start");
    }

    /// <summary>
    /// A fresh sensor per call keeps the returned observations to this decision, taken before the
    /// action is applied. ActionBuffers is passed as in, but its array is shared, so what Heuristic
    /// writes reaches OnActionReceived.
    /// </summary>
    public List<float> Decide(int agentId)
    {
        VectorSensor sensor = new VectorSensor();
        agents[agentId].CollectObservations(sensor);
        ActionBuffers actions = new ActionBuffers { ContinuousActions = new float[2] };
        agents[agentId].Heuristic(actions);
        agents[agentId].OnActionReceived(actions);
        return sensor.observations;
    }

    /// <summary>
    /// Each step first moves the puck and both mallets by velocity × 0.02, then sends FixedUpdate
    /// to agent 0, agent 1 and the manager, so velocity changes from those calls move bodies only
    /// on the next step: a puck at z = 0.5 with velocity (0, 0, -10) reaches z = 0.3 before
    /// FixedUpdate can change that velocity.
    /// </summary>
    public void Step(int count)
    {
        for (int n = 0; n < count; n++)
        {
            foreach (Rigidbody body in new[] { puck, agents[0].mallet, agents[1].mallet })
            {
                body.transform.position += body.linearVelocity * 0.02f;
            }
            agents[0].gameObject.SendMessage("FixedUpdate");
            agents[1].gameObject.SendMessage("FixedUpdate");
            gameManager.gameObject.SendMessage("FixedUpdate");
        }
    }

    /// <summary>
    /// The fixed pose makes the three inverse transforms differ: direction only rotates, vector
    /// also divides by the scale of 2, and point first subtracts (1, 0, 0).
    /// </summary>
    public static string ShowTest(Vector3 position, Vector3 eulerAngles)
    {
        Test test = new GameObject().AddComponent<Test>();
        test.transform.position = new Vector3(1, 0, 0);
        test.transform.eulerAngles = new Vector3(0, 90, 0);
        test.transform.localScale = new Vector3(2, 2, 2);
        test.target = new GameObject().transform;
        test.target.position = position;
        test.target.eulerAngles = eulerAngles;
        test.gameObject.SendMessage("Update");
        return string.Join(" ", test.InverseTransformDirection_position, test.InverseTransformPoint_position, test.InverseTransformVector_position, test.InverseTransformDirection_eulerAngle, test.InverseTransformPoint_eulerAngle, test.InverseTransformVector_eulerAngle);
    }
}
