using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the game from GameMainObject through the example host, as README's start command does:
    // the servers stand-in answers from the scenario, the script taps its way to a job; returns what was printed.
    public static class JobRun
    {
        // options: more of the start command's options (--channel NAME, --data DIR)
        public static string Run(string scenarioJson, string script, string country = "FY", params string[] options)
        {
            // A fresh directory per run, so no two runs share scenario or script files.
            string dir = Path.Combine(Path.GetTempPath(), "jobtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string scenario = Path.Combine(dir, "scenario.json");
            string input = Path.Combine(dir, "script.txt");
            File.WriteAllText(scenario, scenarioJson);
            File.WriteAllText(input, script);
            // its own process, as README's start command: every run begins with the game's statics fresh
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
            // Example.dll is taken from the test output directory; the country defaults to FY.
            foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), "--scenario", scenario, "--script", input, "--country", country })
                start.ArgumentList.Add(arg);
            foreach (string arg in options)
                start.ArgumentList.Add(arg);
            string output;
            // the game server takes connection.xml's port: one run at a time on this machine
            using (LockPort())
            using (Process run = Process.Start(start))
            {
                // Read to the end before WaitForExit: a full output pipe would otherwise block the
                // child while the test waits for it.
                output = run.StandardOutput.ReadToEnd();
                run.WaitForExit();
            }
            Directory.Delete(dir, true);
            return output;
        }

        static FileStream LockPort()
        {
            string path = Path.Combine(Path.GetTempPath(), "jobrun-port.lock");
            while (true)
            {
                // FileShare.None makes the open fail with IOException while another process holds
                // the lock; it retries every 50 ms with no time limit, and the using releases it.
                try { return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) { System.Threading.Thread.Sleep(50); }
            }
        }

        // The scenario of README's example (login as Ayla), with the replies of a job ("C2M_X": [...], ...) added to its
        // "replies"; replies to a request the login already answers are sent after the login's own.
        public static string Login(string replies = "")
        {
            JObject scenario = JObject.Parse(Scenario("login.json"));
            // replies is wrapped in braces, so it must be bare properties; an empty string adds
            // nothing. Each value is cast to JArray, and a non-array value throws.
            foreach (JProperty reply in JObject.Parse("{" + replies + "}").Properties())
            {
                // A name the login doesn't answer is added whole; otherwise its items are appended
                // after the login's own.
                JArray login = scenario["replies"][reply.Name] as JArray;
                if (login == null)
                    scenario["replies"][reply.Name] = reply.Value;
                else
                    foreach (JToken item in (JArray)reply.Value)
                        login.Add(item);
            }
            return scenario.ToString();
        }

        public static string Scenario(string name)
        {
            return File.ReadAllText(Path.Combine(Root(), "example", "scenarios", name));
        }

        // Start-up and login, up to the main screen (the FY title shows within 2.5 s; TW, JP and CH take up to 4.5 s).
        public const string ToMainScreen = "wait 3\ntap m_BtnStart\nwait 1\n";

        static string Root()
        {
            string dir = AppContext.BaseDirectory;
            // Climbs until Game.slnx is found; past the root, GetDirectoryName gives null and
            // Path.Combine throws.
            while (!File.Exists(Path.Combine(dir, "Game.slnx")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
