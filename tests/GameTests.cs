/*
 * Each test feeds Program.Run a string of frame counts and key names, then reads the level that
 * this load left behind. It reads the static text, slider, holder and target references that
 * Program keeps, and everything written to the console. Play swaps Console.Out for a fresh writer,
 * so the returned string holds Run's per-key status lines and any Debug.Log messages.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

// The example's level, played through the frame loop as a player would; each Play loads it afresh.
// The scripts' events are static, so these tests stay in one class and run one after another.
public class GameTests
{
    /// <summary>
    /// Keys N, Z, N and X here are four Perfect shots, scoring 100, 300, 600 and 900 at multipliers
    /// x1, x2, x3 and x3, and they leave the final holder in play.
    /// </summary>
    private const string ToFinalHolder = "14 N 28 Z 14 N 37 X";

    private static string Play(string input)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Program.Run(new StringReader(input));
        return output.ToString();
    }

    [Fact]
    public void StraightShotHidesTargetAndTurnAtLastHandsOver()
    {
        Play("14 N");
        Assert.False(Program.targets[0].activeSelf);
        Assert.Equal(Color.red, Program.holders[1].GetComponent<SpriteRenderer>().color);

        // Play rebuilds the level, so each call replays from the start rather than continuing the
        // last one.
        Play("14 N 28 Z");
        var (first, second) = (Program.holders[0], Program.holders[1]);
        Assert.False(first.activeSelf);
        Assert.True(Program.targets[1].activeSelf);
        Assert.True(second.GetComponent<TargetGoals>().enabled && second.GetComponent<LineRenderer>().enabled);
        Assert.True(second.GetComponent<TargetMovement>().enabled);
        Assert.Equal(MovementType.Left, second.GetComponent<TargetMovement>().GetMoveType);
        // The next holder takes over the first one's rotation at the handover.
        Assert.Equal(first.transform.eulerAngles, second.transform.eulerAngles);

        Play("14 N 28 Space");
        Assert.Equal(MovementType.Right, Program.holders[1].GetComponent<TargetMovement>().GetMoveType);
    }

    [Fact]
    public void PerfectShotScoresAndShowsQualityMultiplierAndTiming()
    {
        Play("14 N");
        Assert.Equal("100", Program.score.text);
        Assert.Equal("Perfect", Program.quality.text);
        Assert.Equal("x1", Program.multiplier.text);
        Assert.Equal("E", Program.timing.text);
        Assert.Equal(new Color(0f, 1f, 1f), Program.timing.color);
    }

    [Fact]
    public void HealthStaysFullUntilFirstKeyThenDrainsAndReloadsWhenEmpty()
    {
        Play("100");
        Assert.Equal(1f, Program.health.value);
        // The slider drains only after a key, and the range expects about 0.2 lost, which is two
        // seconds at the 0.1 per second set in Program.
        Play("N 144");
        Assert.InRange(Program.health.value, 0.79f, 0.81f);

        // Enough frames empty the slider; the lost message prints and the reload sets health back
        // to 1.
        var output = Play("N 1300");
        Assert.Contains("You lost!", output);
        Assert.Equal(1f, Program.health.value);
    }

    [Fact]
    public void FinalHolderDrawsGuideAndSpaceOnItEndsTheGame()
    {
        Play(ToFinalHolder);
        Assert.Equal(2, Program.holders[2].transform.GetChild(0).GetComponent<LineRenderer>().positionCount);

        // A total of 1400 is the 900 from the route plus the Perfect ending value of 500.
        var output = Play(ToFinalHolder + " 172 Space");
        Assert.Equal("1400", Program.score.text);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Total Score: 1400", output);
        Assert.Contains("You Win!", output);

        // A second Space after the win adds nothing.
        Play(ToFinalHolder + " 172 Space Space");
        Assert.Equal("1400", Program.score.text);
    }

    [Fact]
    public void RestartLoadsTheLevelAfresh()
    {
        Play(ToFinalHolder + " 172 Space R 14 N");
        Assert.Equal("100", Program.score.text);
        Assert.True(Program.health.value > 0.99f);
        Assert.Equal(1f, Time.timeScale);
    }

    [Theory]
    [InlineData("14 N", "Perfect")]
    [InlineData("11 N", "Great")]
    [InlineData("7 N", "Good")]
    [InlineData("2 N", "Miss")]
    public void ShotsAreGradedByAngle(string input, string quality)
    {
        Play(input);
        Assert.Equal(quality, Program.quality.text);
    }

    [Theory]
    [InlineData("14 N 28 Z 14 X", "150")]
    [InlineData("14 N 28 N", "0")]
    [InlineData("14 N 28 Space", "0")]
    public void WrongKindOfShotIsAMissThatResetsTheMultiplier(string input, string score)
    {
        // A Miss costs 150 and the score is held at zero, so 100 + 200 - 150 gives 150, and 100 -
        // 150 gives 0.
        Play(input);
        Assert.Equal("Miss", Program.quality.text);
        Assert.Equal("x1", Program.multiplier.text);
        Assert.Equal(score, Program.score.text);
    }

    [Fact]
    public void MultiplierAppliedIsTheOneShownAndStopsAtMaximum()
    {
        var output = Play(ToFinalHolder);
        Assert.Contains("score 300 | Perfect | x2 |", output);
        Assert.Contains("score 600 | Perfect | x3 |", output);
        Assert.Contains("score 900 | Perfect | x3 |", output);
    }

    [Fact]
    public void ScoreNeverDropsBelowZero()
    {
        // A Miss at -150 from a score of 0 stays at 0.
        Play("14 Z");
        Assert.Equal("0", Program.score.text);
    }

    [Theory]
    [InlineData("14 N", "E")]
    [InlineData("15 N", "L")]
    [InlineData("14 N 28 Z 14 N", "E")]
    [InlineData("14 N 28 Z 15 N", "L")]
    [InlineData("14 Z 28 Z", "E")]
    [InlineData(ToFinalHolder + " 172 Space", "E")]
    [InlineData(ToFinalHolder + " 173 Space", "L")]
    public void TimingShowsEarlyOrLateBySideAndTurn(string input, string timing)
    {
        Play(input);
        Assert.Equal(timing, Program.timing.text);
    }

    [Fact]
    public void FinalShotWithAnotherKeyIsAMiss()
    {
        // A Miss has an ending value of 0, so the total stays at the route's 900.
        var output = Play(ToFinalHolder + " 172 N");
        Assert.Equal("Miss", Program.quality.text);
        Assert.Contains("Total Score: 900", output);
    }
}
