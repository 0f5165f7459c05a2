// Runs the stand-in backend (see Backend.cs): StandInBackend.exe [port], 0 or none for any free port.
using System;
using System.Threading;

namespace StandInBackend
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var backend = new Backend();
            backend.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine($"Stand-in backend listening on https://127.0.0.1:{backend.Port}/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
