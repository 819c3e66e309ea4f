using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Runs the example host in a process of its own (the scripts keep their state in statics), in a
/// working folder of its own for the saved settings, on typed commands, and returns what it printed.
/// </summary>
static class Play
{
    /// <summary>Reads up to four lines of dialogue, after the box has faded in.</summary>
    public const string Read = "wait 0.5\nclick DialogueButton 8\nwait 0.5\n";
    /// <summary>Reads the opening, types the note's code and reads scene 39.</summary>
    public const string Vent = "wait 2\n" + Read + "key V\nkey B\nkey V\nkey V\nkey B\nkey V\n" + Read;
    public const string Base = Vent + "down Screwdriver\nmove Screwdriver 260 -60\nup Screwdriver\n" + Read;
    /// <summary>Prog mode and base upgrades, until every console part is revealed.</summary>
    public static readonly string Rich = Base + "click ProgSwitch\nclick BaseButton 3\nwait 1\n" + Read
        + string.Concat(Enumerable.Repeat("click BaseButton 20\nclick BaseUpgradeButton 4\n", 20)) + "click BaseButton 100\n" + Read + Read;
    /// <summary>The gauge rhythm: short, medium and long gaps between pumps.</summary>
    public const string Gauge = "click GaugeButton\nwait 0.3\nclick GaugeButton\nwait 1\nclick GaugeButton\nwait 3\nclick GaugeButton\n";
    /// <summary>The tank discharged, then at 20, 50 and 80.</summary>
    public const string Tank = "click TankParent\nwait 20\nclick TankParent\nwait 50\nclick TankParent\nwait 80\nclick TankParent\n";
    /// <summary>Top left, bottom right, top right, bottom left.</summary>
    public const string Corners = "click GridshotCell0\nclick GridshotCell8\nclick GridshotCell2\nclick GridshotCell6\n";

    public static string Run(string args, string commands, string folder = null, string hostFolder = null)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(hostFolder ?? System.AppContext.BaseDirectory, "Example.dll") + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = folder ?? Directory.CreateTempSubdirectory().FullName
        };
        using Process host = Process.Start(start);
        host.StandardInput.Write(commands);
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }

    /// <summary>Each part stands in the output after the one before it.</summary>
    public static void Ordered(string output, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            int found = output.IndexOf(part, at);
            Assert.True(found >= 0, "not found after position " + at + ": " + part + "\n" + output);
            at = found + part.Length;
        }
    }
}
