/*
 * Checks a Table against the rules the game is expected to keep: the reset state, goals and
 * timeouts ending episodes, which contacts count, each player's frame, and the per-step clamp.
 * Tests drive the table the way Program does. Input.axes is static, so axis values one test sets
 * stay for later tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TableTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a freshly started
    /// table.
    /// </summary>
    Table table = new Table();

    void Collide(Component body, Component other)
    {
        body.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = other.gameObject });
    }

    void AssertEnded(string rewardsAndEpisodes)
    {
        Assert.Equal(rewardsAndEpisodes, string.Join(" ", table.agents.Select(agent => $"{agent.GetCumulativeReward()}/{agent.CompletedEpisodes}")));
    }

    void AssertReset()
    {
        Assert.Equal(table.gameManager.firstPosition_mallet, table.agents.Select(agent => agent.transform.position));
        Assert.All(table.agents, agent => Assert.Equal(Vector3.zero, agent.mallet.linearVelocity));
        Assert.Equal(0.5f, Math.Abs(table.puck.transform.position.z));
        Vector3 velocity = table.puck.linearVelocity;
        // 25.0001 is 5², the speed limit squared, with a little room for rounding.
        Assert.True(velocity.y == 0 && velocity.x * velocity.x + velocity.z * velocity.z <= 25.0001f);
        Assert.True(table.gameManager.no_action);
    }

    [Fact]
    public void StartResetsTheTable()
    {
        AssertReset();
    }

    [Theory]
    [InlineData(0, "1/1 -1/1")]
    [InlineData(1, "-1/1 1/1")]
    public void GoalByTriggerOrCollisionCreditsItsPlayerAndResets(int goal, string ended)
    {
        // After one step mallet 1 is at (0.02, 0, 1.5) and still moving, so AssertReset checks
        // that the goal's reset undid both.
        table.agents[1].mallet.linearVelocity = new Vector3(1, 0, 0);
        table.Step(1);
        table.goals[goal].gameObject.SendMessage(goal == 0 ? "OnTriggerEnter" : "OnCollisionEnter", goal == 0 ? table.puckCollider : new Collision { gameObject = table.puck.gameObject });
        AssertEnded(ended);
        AssertReset();
    }

    [Fact]
    public void OnlyThePuckScoresOrTouches()
    {
        table.goals[0].gameObject.SendMessage("OnTriggerEnter", new GameObject().AddComponent<Collider>());
        Collide(table.goals[0], table.agents[1]);
        Collide(table.agents[0], table.agents[1]);
        AssertEnded("0/0 0/0");
        Assert.True(table.gameManager.no_action);
    }

    [Fact]
    public void UntouchedTimeoutCostsBothAndRestartsTheCount()
    {
        // The 500th untouched step costs each player 1 and ends one episode; 499 more then cost
        // nothing, so the count restarted.
        table.Step(499);
        AssertEnded("0/0 0/0");
        table.Step(1);
        AssertEnded("-1/1 -1/1");
        AssertReset();
        table.Step(499);
        AssertEnded("-1/1 -1/1");
    }

    [Fact]
    public void TouchClearsTheFlagAndSparesTheTimeout()
    {
        // Observation 4 is the untouched flag. Agent 1's touch clears it in agent 0's
        // observations, and the 500-step timeout then ends episodes with no penalty.
        Assert.Equal(1, table.Decide(0)[4]);
        Collide(table.agents[1], table.puck);
        Assert.Equal(0, table.Decide(0)[4]);
        table.Step(500);
        AssertEnded("0/1 0/1");
        AssertReset();
    }

    [Fact]
    public void DecisionsObserveAndMoveInEachPlayersFrame()
    {
        table.puck.transform.position = new Vector3(1, 0, 0.5f);
        table.puck.linearVelocity = new Vector3(2, 0, 1);
        Input.axes["Mallet 1 Horizontal"] = 1;
        Input.axes["Mallet 1 Vertical"] = 0.5f;
        Input.axes["Mallet 2 Vertical"] = 1;
        // Agent 0 at (0, 0, -1.5) gets the puck's offset (1, 2) and velocity (2, 1). Agent 1, at z
        // = 1.5 and turned 180°, gets them negated: (-1, 1) and (-2, -1).
        Assert.Equal(new float[] { 1, 2, 2, 1, 1 }, table.Decide(0).Select(value => MathF.Round(value, 2)));
        Assert.Equal(new float[] { -1, 1, -2, -1, 1 }, table.Decide(1).Select(value => MathF.Round(value, 2)));
        // Axes (1, 0.5) times 5 give (5, 2.5), clamped to length 5: (4.47, 2.24); agent 1's
        // vertical input of 1 becomes -5 on world z.
        Assert.Equal("(4.47, 0.00, 2.24) (0.00, 0.00, -5.00)", $"{table.agents[0].mallet.linearVelocity} {table.agents[1].mallet.linearVelocity}");
    }

    [Fact]
    public void PhysicsStepZeroesSpinAndClampsThePuck()
    {
        table.puck.angularVelocity = table.agents[1].mallet.angularVelocity = new Vector3(1, 2, 3);
        table.puck.linearVelocity = new Vector3(0, 0, -10);
        table.Step(1);
        Assert.Equal(new[] { new Vector3(0, 0, -5), Vector3.zero, Vector3.zero }, new[] { table.puck.linearVelocity, table.puck.angularVelocity, table.agents[1].mallet.angularVelocity });
    }

    [Fact]
    public void TestShowsTheInverseTransforms()
    {
        // Target (3, 0, 1), seen from (1, 0, 0) turned 90° and scaled 2: rotated it is (-1, 0, 3),
        // halved (-0.5, 0, 1.5); the offset (2, 0, 1) rotated and halved is (-0.5, 0, 1); the
        // angles (0, 45, 0) go through the same three transforms.
        Assert.Equal("(-1.00, 0.00, 3.00) (-0.50, 0.00, 1.00) (-0.50, 0.00, 1.50) (0.00, 45.00, 0.00) (0.00, 22.50, -0.50) (0.00, 22.50, 0.00)", Table.ShowTest(new Vector3(3, 0, 1), new Vector3(0, 45, 0)));
    }
}
