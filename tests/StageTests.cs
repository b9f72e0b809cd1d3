/*
 * Exercises stage 1, build index 4, through taps that walk the player, drags that cut the step and
 * tree, short drags that delete a tree, the pin that resets one, flower pickups, the camera's
 * bounds and the goal. Each test starts from the stage loaded 0.3 s earlier, with the player idle
 * at x -1. The helpers read the animator's integer state as an AnimationState name, a collider's
 * points, and whether the AudioSource for a sound is playing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The stage's layout is in the README: player at x -1, ground edge at x -4, step from x 4, tree at x 10.</summary>
public class StageTests : Play
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets a new Game from the base
    /// constructor and a freshly loaded stage.
    /// </summary>
    public StageTests()
    {
        Scene(4);
        Do("wait 0.3");
    }

    string State() { return ((AnimationState)Get<Animator>("Model").GetInteger("AnimationState")).ToString(); }

    Vector2[] Points(string name) { return Get<PolygonCollider2D>(name).points; }

    /// <summary>
    /// The SFX manager keeps one AudioSource per sound, in the enum's order, so the enum value
    /// picks the source.
    /// </summary>
    bool Playing(SFX sound) { return SFXManager.instance.GetComponents<AudioSource>()[(int)sound].isPlaying; }

    [Fact]
    public void TapInTheAirWalksThereAndTapPastTheEdgeIsRefused()
    {
        // A point in the air above the ground counts as a good move: it plays one of the Move
        // sounds and leaves a GoodMove marker.
        string output = Tap(-2.5f, 2);
        Assert.Matches("sfx Move[123]", output);
        Assert.NotNull(Find("GoodMove(Clone)"));
        Do("wait 0.1");
        Assert.Equal("Walking", State());
        Do("wait 2");
        Near(-2.5f, Find("Player").transform.position.x);
        Assert.Equal("Idle", State());
        // After walking left from x -1, the model's x scale is negative.
        Assert.True(Find("Model").transform.localScale.x < 0);

        // Tapping beyond the ground edge at x -4 walks the player as far as the edge, where they
        // look down; tapping there again is refused with FailedMove and a BadMove marker, and the
        // GoodMove marker is gone.
        Tap(-6, 2);
        Do("wait 2");
        Assert.Equal("LookDown", State());
        Assert.InRange(Find("Player").transform.position.x, -4f, -3.5f);
        output = Tap(-6, 2);
        Assert.Contains("sfx FailedMove", output);
        Assert.NotNull(Find("BadMove(Clone)"));
        Assert.Null(Find("GoodMove(Clone)"));
    }

    [Fact]
    public void WalkingIntoTheStepJumpsOntoIt()
    {
        // Walking right into the step, which starts at x 4, lifts the player onto it at y 0.8.
        Tap(5, 2);
        Do("wait 3");
        Vector3 p = Find("Player").transform.position;
        Near(5f, p.x);
        Near(0.8f, p.y);
        Assert.Equal("Idle", State());
    }

    [Fact]
    public void DragGlowsThenCutsEveryPieceOnTheLine()
    {
        CuttableObjectBehaviour step = Get<CuttableObjectBehaviour>("Step");
        // The pointer is held on a vertical line at x 10.1 that crosses both the step and the
        // tree, and is not yet released.
        Do("down 10.1 3", "move 10.1 -2.5");
        // The glow pulses from the default colour toward the cutting colour.
        Color glow = Get<Renderer>("Step").material.GetColor("_Color");
        Assert.Equal(Color.Lerp(step.defaultColor, step.cuttingColor, glow.b), glow);
        Assert.NotEqual(step.defaultColor, glow);
        Assert.True(Get<SpriteRenderer>("CutLine").enabled);
        Assert.True(Playing(SFX.PendingCut));

        string output = Do("up 10.1 -2.5");
        // Releasing cuts both pieces on the line, one Cut sound each.
        Assert.Equal(2, output.Split('\n').Count(l => l.StartsWith("sfx Cut")));
        Assert.False(Playing(SFX.PendingCut));
        Assert.Equal(step.defaultColor, Get<Renderer>("Step").material.GetColor("_Color"));
        // The step is 8 wide about x 8; the line x = 10.1 is local x 2.1.
        Assert.Equal(new[] { -4f, 2.1f, 2.1f, -4f }, Points("Step").Select(p => (float)System.Math.Round(p.x, 3)));
        // The clone of the step takes the other side of the line, local x 2.1 to 4.
        Assert.Equal(new[] { 2.1f, 4f, 4f, 2.1f }, Points("Step(Clone)").Select(p => (float)System.Math.Round(p.x, 3)));
        Vector4 slot = Get<Renderer>("Step").material.GetVector("_ABCS1");
        Vector4 cloneSlot = Get<Renderer>("Step(Clone)").material.GetVector("_ABCS1");
        // The material slot stores the cut line as x·a + y·b + c = 0, and local x 2.1 lies on it;
        // w gives the sign of the side that is kept.
        Near(0f, slot.x * 2.1f + slot.y * 0f + slot.z, 1e-3f);
        // Each half's material keeps the side its collider keeps: local x -4 here, 4 on the clone.
        Assert.True((slot.x * -4f + slot.z) * slot.w > 0);
        Assert.True((cloneSlot.x * 4f + cloneSlot.z) * cloneSlot.w > 0);
        // The tree keeps four collider points and gets a clone of its own for its other half.
        Assert.Equal(4, Find("Tree(Clone)").GetComponent<PolygonCollider2D>().points.Length);
        Assert.NotNull(Find("Tree(Clone)(Clone)"));

        // The halves without the pivot fall out of the border and are destroyed; the others stay.
        Do("wait 1");
        Assert.Null(Find("Step(Clone)"));
        Assert.Null(Find("Tree(Clone)(Clone)"));
        // The halves that stay settle at y -0.85 for the step and y 1.3 for the tree.
        Near(-0.85f, Find("Step").transform.position.y, 1e-4f);
        Near(1.3f, Find("Tree(Clone)").transform.position.y, 1e-4f);
    }

    [Fact]
    public void CutCountComesBackFromTheMaterialAndTheLastCutDrops()
    {
        // Two vertical cuts, at x 7 and then x 6, each followed by a short wait.
        Do("down 7 3", "move 7 -2.5", "up 7 -2.5", "wait 0.05");
        Do("down 6 3", "move 6 -2.5", "up 6 -2.5", "wait 0.05");
        // After two cuts the second material slot has w -1, and the cut count reads back as 2.
        Assert.Equal(2, Get<CuttableObjectBehaviour>("Step").CurrentCutCount);
        Assert.Equal(-1f, Get<Renderer>("Step").material.GetVector("_ABCS2").w);

        // With the durability raised to 3, the third cut is the last: its slot's w is 0, the
        // collider turns into a trigger, the step moves to the Uncuttable layer, and a further
        // drag gives FailedCut.
        Get<CuttableObjectBehaviour>("Step").cutDurability = 3;
        Do("down 5 3", "move 5 -2.5", "up 5 -2.5");
        Assert.Equal(0f, Get<Renderer>("Step").material.GetVector("_ABCS3").w);
        Assert.True(Get<PolygonCollider2D>("Step").isTrigger);
        Assert.Equal(LayerMask.NameToLayer("Uncuttable"), Find("Step").layer);
        Assert.Contains("sfx FailedCut", Do("down 0 3", "move 3 3", "up 3 3"));
    }

    [Fact]
    public void ShortDragOnTheTreeDeletesItAndANewOneGrows()
    {
        // The tree is held before the tap because deleting it takes it out of TreeGroup.
        GameObject tree = Find("Tree(Clone)");
        // A tap on the tree is a drag of zero length, which deletes the tree rather than cutting
        // it.
        Assert.Matches("sfx ObjectDelete[123]", Tap(10, 1.5f));
        Assert.Null(tree.transform.parent);
        Assert.True(tree.GetComponent<PolygonCollider2D>().isTrigger);
        Do("wait 0.25");
        // A quarter second later TreeGroup has three children again, and the third one is not the
        // deleted tree.
        Assert.Equal(3, Find("TreeGroup").transform.childCount);
        Assert.NotEqual(tree, Find("TreeGroup").transform.GetChild(2).gameObject);
    }

    [Fact]
    public void TapOnThePinResetsItsTreeAndNothingElse()
    {
        GameObject tree = Find("Tree(Clone)");
        // Pressing on the pin plays TackHit and PaperMove and starts its reset animation, and no
        // cut line is shown, even though the pointer then moves across the step.
        string output = Do("down 10 0.4", "move 10.1 -2.5");
        Assert.Matches("sfx TackHit[13]", output);
        Assert.Matches("sfx PaperMove[345]", output);
        Assert.True(Get<Animator>("Pin").GetBool("startReset"));
        Assert.False(Get<SpriteRenderer>("CutLine").enabled);
        Do("up 10.1 -2.5", "wait 0.1");
        Assert.False(Get<Animator>("Pin").GetBool("startReset"));
        Assert.Null(tree.transform.parent);
        Assert.Null(Find("GoodMove(Clone)"));
        // Only the pin's tree is replaced: the step keeps its four points, the player stays at x
        // -1, and no move marker appears.
        Assert.Equal(4, Points("Step").Length);
        Near(-1f, Find("Player").transform.position.x);
    }

    [Fact]
    public void SecondFingerCancelsTheDrag()
    {
        // A second finger during the drag clears the glow, the cut line and the pending sound at
        // once, and the release then cuts nothing.
        Do("down 10.1 3", "move 10.1 -2.5", "finger on");
        Assert.Equal(Get<CuttableObjectBehaviour>("Step").defaultColor, Get<Renderer>("Step").material.GetColor("_Color"));
        Assert.False(Get<SpriteRenderer>("CutLine").enabled);
        Assert.False(Playing(SFX.PendingCut));
        Assert.DoesNotContain("sfx Cut", Do("up 10.1 -2.5", "finger off"));
        Assert.Null(Find("Step(Clone)"));
    }

    [Fact]
    public void WalkingIntoFlowersCollectsThem()
    {
        string output = Tap(1.6f, 2) + Do("wait 1");
        Assert.Contains("sfx OrigamiCollected1", output);
        Assert.Contains("particles Stars", output);
        // The counter text ends with a space after the stage's total of 3.
        Assert.Equal("1 / 3 ", Get<Text>("FlowerCount").text);
        Assert.Null(Find("Flower1"));
        Tap(3.2f, 2);
        // Polls in 0.02 s steps, up to 120 times (2.4 s), until the second pickup sound, so the
        // Happy check lands right after the collection.
        for (int i = 0; i < 120 && !Do("wait 0.02").Contains("OrigamiCollected2"); i++) { }
        Assert.Equal("Happy", State());
        Do("wait 0.6");
        Assert.Equal("Idle", State());
        Assert.Equal("2 / 3 ", Get<Text>("FlowerCount").text);

        // The tutorial, index 3, holds a single flower.
        Scene(3);
        Tap(1.6f, 2);
        Do("wait 1");
        Assert.Equal("1 / 1 ", Get<Text>("FlowerCount").text);
    }

    [Fact]
    public void ResetRestoresTheStageAndTheTutorialButtonMovesOn()
    {
        Tap(1.6f, 2);
        // Collecting a flower and cutting the step are changes that the reset has to undo.
        Do("wait 1", "down 7 3", "move 7 -2.5", "up 7 -2.5");
        Assert.Contains("scene 4 Stage1", Do("button ResetStage"));
        Do("wait 0.1");
        Assert.Equal(4, Points("Step").Length);
        // An uncut step has four points at x ±4, so the sum of |x| is 4 × 4 = 16.
        Assert.Equal(4 * 4f, Points("Step").Sum(p => System.Math.Abs(p.x)));
        Assert.NotNull(Find("Flower1"));
        Assert.Equal("0 / 3 ", Get<Text>("FlowerCount").text);

        Scene(3);
        // The tutorial's NextStage button leads to stage 1.
        Assert.Contains("scene 4 Stage1", Do("button NextStage"));
    }

    [Fact]
    public void CameraFollowsButStopsAtTheBorderAndMarkersExpire()
    {
        Tap(5, 2);
        Do("wait 3");
        Near(5f, Find("Main Camera").transform.position.x, 0.05f);
        Tap(-6, 2);
        Do("wait 0.45");
        // The GoodMove marker lasts between 0.45 and 0.55 s.
        Assert.NotNull(Find("GoodMove(Clone)"));
        Do("wait 0.1");
        Assert.Null(Find("GoodMove(Clone)"));
        Do("wait 5");
        Assert.InRange(Find("Player").transform.position.x, -4f, -3.5f);
        // The border's left side is x -5; the view is 3 * 16 / 9 wide either side of the camera.
        Near(-5f + 16f / 3f, Find("Main Camera").transform.position.x, 1e-3f);
    }

    [Fact]
    public void GoalBanksTheFlowersAndLoadsTheNextStage()
    {
        Prefs.TotalFlowers = 10;
        // The controllers are fetched before the next scene loads, so they can still be checked
        // afterwards.
        PlayerController player = Get<PlayerController>("Player");
        CutController cut = Get<CutController>("StageManager");
        Tap(9, 2);
        string output = Do("wait 6");
        Assert.Contains("sfx StageComplete 0.40\n", output.Replace("\r", ""));
        Assert.Contains("scene 5 Stage2", output);
        Assert.False(player.enabled);
        Assert.False(cut.enabled);
        // The walk from x -1 to x 9 collects the stage's three flowers, and the goal adds them to
        // the bank: 10 + 3 = 13.
        Assert.Equal(13, Prefs.TotalFlowers);

        // At index 12 the goal leads to the Ending rather than to another stage, and it banks
        // three more flowers: 13 + 3 = 16.
        Scene(12);
        Tap(9, 2);
        Assert.Contains("scene 13 Ending", Do("wait 6"));
        Assert.Equal(16, Prefs.TotalFlowers);
        Scene(14);
        Do("wait 0.1");
        // The credits show the banked total out of 28.
        Assert.Equal("16/28 Flowers Collected", Get<Text>("CollectedFlowers").text);
    }
}
