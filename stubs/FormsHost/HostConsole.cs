// Headless host: standard output while the host runs, keeping what the device and app print.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RenraRix.FormsHost
{
    /// <summary>
    /// Standard output while the host runs: keeps each line the device and app print, and passes it
    /// on when asked to.
    /// </summary>
    sealed class HostConsole : TextWriter
    {
        readonly TextWriter inner;
        readonly bool echo;
        readonly StringBuilder line = new StringBuilder();
        readonly List<string> lines = new List<string>();

        public HostConsole(TextWriter inner, bool echo)
        {
            this.inner = inner;
            this.echo = echo;
        }

        public override Encoding Encoding => inner.Encoding;

        public IReadOnlyList<string> Lines
        {
            get
            {
                lock (lines)
                {
                    return lines.ToArray();
                }
            }
        }

        public override void Write(char value)
        {
            lock (lines)
            {
                if (value == '\n')
                {
                    var text = line.ToString().TrimEnd('\r');
                    line.Clear();
                    lines.Add(text);
                    if (echo)
                    {
                        inner.WriteLine(text);
                        inner.Flush();
                    }
                }
                else
                {
                    line.Append(value);
                }
            }
        }

        public override void Write(string value)
        {
            lock (lines)
            {
                foreach (var c in value ?? string.Empty)
                {
                    Write(c);
                }
            }
        }
    }
}
