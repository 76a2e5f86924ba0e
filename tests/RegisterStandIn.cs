using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AclasTests
{
    /// <summary>
    /// The register stand-in started by stubs/register.sh on its own port pair, with its roll
    /// collected; with silent set, only the port pair, so that nothing answers.
    /// </summary>
    sealed class RegisterStandIn : IDisposable
    {
        public static readonly string Folder = AppContext.BaseDirectory;
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "aclas" + Guid.NewGuid().ToString("N"));
        readonly StringBuilder roll = new StringBuilder();
        readonly Process process;

        public RegisterStandIn(bool silent = false, params string[] options)
        {
            Directory.CreateDirectory(Dir);
            ProcessStartInfo info = silent
                ? new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + Dir + "/ttyRegister")
                : new ProcessStartInfo("bash", Path.Combine(Folder, "../../../../stubs/register.sh") + " " + Dir + " " + string.Join(" ", options));
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { lock (roll) roll.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            if (silent)
                while (!File.Exists(Port))
                    Thread.Sleep(50);
            else
                Expect("register ready");
        }

        public string Port
        {
            get { return Path.Combine(Dir, "ttyAclas"); }
        }

        /// <summary>
        /// Waits up to 15 s for the text on the roll.
        /// </summary>
        public void Expect(string text)
        {
            for (int i = 0; i < 300 && !Roll.Contains(text); i++)
                Thread.Sleep(50);
            Assert.Contains(text, Roll);
        }

        public string Roll
        {
            get { lock (roll) return roll.ToString(); }
        }

        /// <summary>
        /// Writes configurare.ini beside the program: the port, a short timeout, one retry and more lines.
        /// </summary>
        public void Settings(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Folder, "configurare.ini"), new[] { "Port=" + Port, "Timeout=500", "RetryCount=1" }.Concat(lines));
        }

        public void Dispose()
        {
            process.Kill(true);
            process.WaitForExit();
            Directory.Delete(Dir, true);
        }
    }
}
