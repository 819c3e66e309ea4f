using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the example host in a process of its own (the scripts keep their state in statics), in a
/// working folder of its own for the saved settings, and returns what it printed.
/// </summary>
static class Play
{
    public static string Run(string args, string commands, string folder = null)
    {
        folder ??= Directory.CreateTempSubdirectory().FullName;
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll") + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            WorkingDirectory = folder
        };
        using Process host = Process.Start(start);
        host.StandardInput.Write(commands);
        host.StandardInput.Close();
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }
}
