/*
 * Each test starts the built example as a child process, writes its lines to standard input and
 * reads back the one status line printed per frame. Entry i of the result belongs to the i-th
 * line, so assertions pick frames by position or take the last.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Xunit;

public class JobTests
{
    // Runs the example on the patched game, one frame a line, and returns what it prints.
    static string[] Play(params string[] lines)
    {
        // Assumes the test and example builds sit side by side under the same configuration, with
        // /tests/bin/ mapping to /example/bin/.
        string example = AppContext.BaseDirectory.Replace("/tests/bin/", "/example/bin/") + "Example.dll";
        ProcessStartInfo start = new ProcessStartInfo("dotnet", example) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", lines) + "\n");
        // Closing input ends the example's read loop, so ReadToEnd returns once every line has
        // been played.
        process.StandardInput.Close();
        return process.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void AutoCheckpointLoadsBack()
    {
        Assert.StartsWith("player (10, 0)", Play("move 10 0", "move 0 0", "0").Last());
    }

    [Fact]
    public void MiniStatesFillSlotsNewestFirst()
    {
        Assert.StartsWith("player (3, 4)", Play("move 3 4", "k", "move 5 5", "k", "move 0 0", "1").Last());
    }

    [Fact]
    public void LoadPausesSaving()
    {
        // After the load at frame 2 the player stands on the checkpoint again, yet frame 3 must
        // still show one save; after two seconds of waiting, frame 5 shows the second.
        string[] frames = Play("move 10 0", "move 0 0", "0", "", "wait 2", "");
        Assert.Contains("saves 1", frames[3]);
        Assert.Contains("saves 2", frames[5]);
    }

    [Fact]
    public void SavingOffStopsSavesAndAutoCheckpoints()
    {
        string[] frames = Play("j", "move 10 0", "move 0 0", "0", "j", "move 10 0");
        // With j typed first, reaching the checkpoint at frame 1 adds no save and no entry, so 0
        // at frame 3 leaves the player at (0, 0).
        Assert.Equal("player (0, 0) saves 0 wall whole", frames[3]);
        Assert.Contains("saves 1", frames[5]);
    }

    [Fact]
    public void LoadRepairsWalls()
    {
        string[] frames = Play("move 10 0", "break", "0");
        Assert.EndsWith("broken", frames[1]);
        Assert.EndsWith("whole", frames[2]);
    }

    [Fact]
    public void EmptySlotsAndRepeatsDoNothing()
    {
        string[] frames = Play("move 2 2", "7", "move 10 0", "", "move 0 0", "1");
        Assert.StartsWith("player (2, 2)", frames[1]);
        Assert.StartsWith("player (0, 0)", frames[5]);
    }

    [Fact]
    public void EleventhEntryPushesOldestOut()
    {
        // Builds move x 1 and k for x from 1 to 11, then 9: with ten slots kept newest first, the
        // entry for x = 1 is gone and slot 9 holds x = 2, at (2, 1).
        string[] lines = Enumerable.Range(1, 11).SelectMany(x => new[] { $"move {x} 1", "k" }).Append("9").ToArray();
        Assert.StartsWith("player (2, 1)", Play(lines).Last());
    }

    [Fact]
    public void SavingStaysOffThroughMiniStateAndLoad()
    {
        string[] frames = Play("j", "move 3 4", "k", "move 0 0", "0", "wait 2", "move 10 0");
        Assert.StartsWith("player (3, 4)", frames[4]);
        Assert.Contains("saves 0", frames[6]);
    }
}
