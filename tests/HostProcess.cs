/*
 * Runs the host executable as a child process for the host tests. A native launcher is compiled
 * once per test run with gcc against mono-2, and it starts the host with a configuration file that
 * points at the backend's port, written into a fresh temporary directory. Each standard output
 * line goes into the inherited LineRecorder, so tests wait on lines as with the in-process
 * interop, and Send writes one command to standard input. The constructor returns only after the
 * host has printed "ready".
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    /// <summary>
    /// The stand-in host (stubs/host) run as the README runs it, with its configuration pointing
    /// at the in-process backend; commands go to its standard input, its lines are recorded.
    /// </summary>
    internal class HostProcess : LineRecorder, IDisposable
    {
        /// <summary>
        /// Resolved once per test run; the paths to the launcher source and to the host build are
        /// built from it.
        /// </summary>
        private static readonly string Root = RootFind(AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Lazy builds the launcher at most once even when tests run in parallel; if gcc fails, the
        /// exception is cached and every later host start rethrows it.
        /// </summary>
        private static readonly Lazy<string> Launcher = new Lazy<string>(() =>
        {
            var launcher = Path.Combine(Path.GetTempPath(), "ixrira-launcher-" + Guid.NewGuid().ToString("N"));
            using (var gcc = Process.Start(new ProcessStartInfo("bash",
                $"-c \"gcc -o '{launcher}' '{Root}/stubs/host/launcher.c' $(pkg-config --cflags --libs mono-2)\"") { UseShellExecute = false }))
            {
                gcc.WaitForExit();
                if (gcc.ExitCode != 0)
                    throw new InvalidOperationException("The launcher did not build.");
            }

            return launcher;
        });

        private readonly Process _process;

        public HostProcess()
        {
            var directory = Path.Combine(Path.GetTempPath(), "ixrira-host-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var configuration = Path.Combine(directory, "StandInHost.exe.config");
            TestBackend.ConfigurationWrite(configuration, TestBackend.Backend.Port);

            // The host is built beside the tests, in the same configuration (Debug or Release).
            var build = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')));
            // The build name is the parent of the base directory: for .../bin/Debug/net48/ the
            // trimmed path's parent is .../bin/Debug, which gives Debug.
            _process = Process.Start(new ProcessStartInfo(Launcher.Value, $"'{Root}/stubs/host/bin/{build}/net48/StandInHost.exe' '{configuration}'")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = directory
            });
            // Attached before BeginOutputReadLine so no line is lost; the null Data that marks the
            // end of the stream is skipped.
            _process.OutputDataReceived += (sender, e) =>
            {
                if (e.Data != null)
                    Add(e.Data);
            };
            _process.BeginOutputReadLine();
            WaitFor("ready");
        }

        /// <summary>
        /// Blocks for up to ten seconds waiting for the process to exit and reports whether it did.
        /// </summary>
        public bool HasExited => _process.WaitForExit(10000);

        public void Send(string command)
        {
            _process.StandardInput.WriteLine(command);
            _process.StandardInput.Flush();
        }

        public void Dispose()
        {
            // Asks a host that is still running to quit, and kills it if it has not exited within
            // ten seconds.
            if (!_process.HasExited)
            {
                Send("quit");
                if (!_process.WaitForExit(10000))
                    _process.Kill();
            }
        }

        private static string RootFind(string directory)
        {
            // TrimEnd matters because GetDirectoryName of a path ending in '/' returns that same
            // directory, so without it the walk would never move up.
            return File.Exists(Path.Combine(directory, "IXRIRA.slnx")) ? directory : RootFind(Path.GetDirectoryName(directory.TrimEnd('/')));
        }
    }
}
