/*
 * Runs the console host end to end: Play feeds a script of typed commands to Program.Main and
 * returns everything it printed, and the test checks the reports.
 */
using System;
using System.IO;
using Xunit;

public class HostTests
{
    static string Play(string input)
    {
        // The console streams are restored in finally, so a failed assertion still leaves later
        // tests the real console.
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out;
        StringWriter output = new StringWriter();
        try
        {
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            // The one argument is a fresh random folder under the temp path, and Main must return
            // 0.
            Assert.Equal(0, Program.Main(new[] { Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()) }));
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }
        return output.ToString();
    }

    [Fact]
    public void TypedCommandsWalkShootAndReportUnknownOnes()
    {
        string shown = Play("show\nhold Move Horizontal 1\nwait 1\nrelease Move Horizontal\njump around\nwait x\nshow\n"
            + "hold Move Horizontal -1\nwait 1\nrelease Move Horizontal\nhold Move Vertical 0.2\nwait 0.1\nrelease Move Vertical\n"
            + "hold Shoot\nwait 0.4\nrelease Shoot\nwait 0.5\n");
        // Each show prints a player line, then an enemy line; each unknown command prints one line
        // of its own. After walking, the second report no longer starts at x 0.00, and the last
        // enemy report must read HP 3/5.
        string[] lines = shown.Split('\n');
        Assert.StartsWith("player: position (0.00,", lines[0]);
        Assert.Contains("enemy: Turret at (0.00, 1.00, 12.00) HP 5/5", lines[1]);
        Assert.Equal("unknown command: jump around", lines[2].Trim());
        Assert.Equal("unknown command: wait x", lines[3].Trim());
        Assert.StartsWith("player:", lines[4]);
        Assert.DoesNotContain("position (0.00,", lines[4]);
        Assert.Contains("HP 3/5", shown.Substring(shown.LastIndexOf("enemy:")));
    }
}
