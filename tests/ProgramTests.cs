using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

public class ProgramTests
{
    // Runs the built AudioInjector.exe under mono in a fresh folder holding the given settings.conf.
    static Process Start(string setting)
    {
        // Each run gets its own random temp folder, so tests never share a settings file.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        // The trailing newline makes the setting a complete first line.
        File.WriteAllText(Path.Combine(dir, "settings.conf"), setting + "\n");
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AudioInjector.exe");
        return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"")
        {
            WorkingDirectory = dir, UseShellExecute = false,
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        });
    }

    [Fact]
    public void BeepsEveryIntervalUntilEnter()
    {
        Process p = Start("interval=100");
        Assert.Equal("Starting program with interval: 100 milliseconds!", p.StandardOutput.ReadLine());
        // With interval=100, one second leaves time for about ten beeps, well over the two
        // asserted below.
        Thread.Sleep(1000);
        // The settings file is closed once its first line is read.
        var fds = new ProcessStartInfo("ls", "-l /proc/" + p.Id + "/fd") { UseShellExecute = false, RedirectStandardOutput = true };
        // On Linux, /proc/<pid>/fd lists the child's open descriptors as links to their targets.
        Assert.DoesNotContain("settings.conf", Process.Start(fds).StandardOutput.ReadToEnd());
        // An empty line stands in for pressing Enter.
        p.StandardInput.WriteLine();
        // ReadToEnd returns only once the child closes stdout, which normally happens as it exits.
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        // The \n in the pattern assumes Unix line endings.
        Assert.True(Regex.Matches(output, @"Beep @\d\d:\d\d:\d\d\.\d{3}\n").Count >= 2, output);
        Assert.EndsWith("Terminating...\n", output);
        Assert.Equal(0, p.ExitCode);
    }

    [Fact]
    public void SettingWithoutEqualsFailsBeforeStart()
    {
        Process p = Start("interval");
        // The child must fail while parsing the settings, before printing the start line.
        Assert.Contains("IndexOutOfRangeException", p.StandardError.ReadToEnd());
        Assert.Equal("", p.StandardOutput.ReadToEnd());
        p.WaitForExit();
        Assert.NotEqual(0, p.ExitCode);
    }
}
