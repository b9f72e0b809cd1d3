using UnityEngine;
using Xunit;

public class ButterflyTests : Play
{
    void At(float x, float y)
    {
        Vector3 p = Find("Butterfly").transform.position;
        Near(x, p.x, 0.01f);
        Near(y, p.y, 0.01f);
    }

    [Fact]
    public void ButterflyFollowsTheCurveThroughItsNodesAndLoops()
    {
        // The main menu loads at 4 s; the path's nodes are reached at whole seconds, four to a lap.
        Do("wait 4.1", "wait 0.9");
        At(0, 3);
        Do("wait 0.5");
        // Half way from (0, 3) to (4, 2), bent by the neighbouring nodes: the chord's midpoint is (2, 2.5).
        At(2.5f, 2.6875f);
        Do("wait 0.5");
        At(4, 2);
        Do("wait 1.5");
        // The closing run from the last node (0, 0) back to the first (-4, 2).
        At(-2.5f, 0.8125f);
        Do("wait 0.5");
        At(-4, 2);
    }
}
