using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace NORROVIO.Tests
{
    /// <summary>
    /// Runs the program as a person does: the host program (stubs/AndroidHost) starts SplashActivity
    /// with the given link, reads the commands from standard input and prints what the phone shows.
    /// Each run is a new process with its own data folder, so runs don't share a signed-in state
    /// unless they are given the same folder.
    /// </summary>
    public static class HostProcess
    {
        private static readonly string HostDll = Path.Combine(RepoRoot(), "stubs", "AndroidHost", "bin",
#if DEBUG
            "Debug",
#else
            "Release",
#endif
            "net10.0", "AndroidHost.dll");

        public static string NewDataDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "norrovio-run-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Gives the phone's data folder a PIN already set up and the QR page turned off as the first
        /// page, so a log-in goes to the map; returns the folder.
        /// </summary>
        public static string WithPin(string dataDir)
        {
            File.WriteAllText(Path.Combine(dataDir, "securestorage.json"), "{\"" + AppResources.SetupPin + "\":\"1234\"}");
            File.WriteAllText(Path.Combine(dataDir, "preferences.json"), "{\"show_qr_default\":false}");
            return dataDir;
        }

        public static string PhoneWithPin() => WithPin(NewDataDir());

        public static string Run(string link, IDictionary<string, string> settings, params string[] commands) =>
            Run(link, NewDataDir(), settings, commands);

        public static string Run(string link, string dataDir, IDictionary<string, string> settings, params string[] commands)
        {
            var start = StartInfo(link, dataDir, settings);

            using var process = Process.Start(start);
            var errors = process.StandardError.ReadToEndAsync();
            foreach (var command in commands.Append("quit"))
                process.StandardInput.WriteLine(command);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEndAsync();
            if (!process.WaitForExit(180_000))
            {
                process.Kill(true);
                throw new TimeoutException("The app did not finish its commands: " + output.Result);
            }
            return output.Result + "\n--- stderr\n" + errors.Result;
        }

        private static ProcessStartInfo StartInfo(string link, string dataDir, IDictionary<string, string> settings)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                // The app's SQLite file is opened relative to the working folder here, so it is kept there too.
                WorkingDirectory = dataDir,
            };
            start.ArgumentList.Add(HostDll);
            if (link != null) start.ArgumentList.Add(link);
            start.Environment["NORROVIO_DATA_DIR"] = dataDir;
            start.Environment["HOME"] = dataDir;
            foreach (var setting in settings ?? new Dictionary<string, string>())
                start.Environment[setting.Key] = setting.Value;
            return start;
        }

        /// <summary>
        /// Starts the program and keeps it running, so a test can act between commands (as the hosted
        /// card page does on the server) and read what the phone shows.
        /// </summary>
        public sealed class Session : IDisposable
        {
            private readonly Process process;
            private readonly System.Collections.Concurrent.BlockingCollection<string> lines = new System.Collections.Concurrent.BlockingCollection<string>();
            private int marks;

            public Session(string link, IDictionary<string, string> settings)
            {
                process = Process.Start(StartInfo(link, NewDataDir(), settings));
                process.OutputDataReceived += (sender, e) => { if (e.Data != null) lines.Add(e.Data); };
                process.BeginOutputReadLine();
                process.ErrorDataReceived += (sender, e) => { };
                process.BeginErrorReadLine();
            }

            /// <summary>Runs the commands and returns what they printed.</summary>
            public string Run(params string[] commands)
            {
                var mark = "mark-" + ++marks;
                foreach (var command in commands.Append(mark))
                    process.StandardInput.WriteLine(command);
                var output = new System.Text.StringBuilder();
                while (lines.TryTake(out var line, 120_000) && !line.Contains(mark))
                    output.AppendLine(line);
                return output.ToString();
            }

            public void Dispose()
            {
                process.StandardInput.WriteLine("quit");
                if (!process.WaitForExit(30_000))
                    process.Kill(true);
                process.Dispose();
            }
        }

        private static string RepoRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "NORROVIO.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }
}
