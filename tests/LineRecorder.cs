using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Nornevik.IXRIRA.ProVpn.Client.Tests
{
    /// <summary>
    /// Lines received from the program under test, in order, with a wait for an expected one.
    /// </summary>
    internal class LineRecorder
    {
        private readonly List<string> _lines = new List<string>();

        public string[] Lines
        {
            get { lock (_lines) return _lines.ToArray(); }
        }

        /// <summary>
        /// Raised on the thread that delivers each line, before anything else happens there.
        /// </summary>
        public event Action<string> LineAdded;

        protected void Add(string line)
        {
            lock (_lines) _lines.Add(line);
            LineAdded?.Invoke(line);
        }

        /// <summary>
        /// Waits for a line that contains the text, from line index "after" on; returns its index.
        /// </summary>
        public int WaitFor(string text, int after = 0, int seconds = 30)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < deadline)
            {
                var lines = Lines;
                for (var i = after; i < lines.Length; i++)
                {
                    if (lines[i].Contains(text))
                        return i;
                }

                Thread.Sleep(20);
            }

            throw new TimeoutException($"No line with \"{text}\" after line {after}:\n" + string.Join("\n", Lines.Skip(after)));
        }
    }
}
