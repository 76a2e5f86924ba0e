/*
 * Checks resident mode in two ways. The first test starts the built Aclas program as a separate
 * process watching a folder and drops a receipt file into it. The second test drives RezidentMode
 * in-process through the shared Program.Settings and checks that a file is handed out only after
 * staying unchanged for its whole countdown.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using SyvaBex.Aclas;
using Xunit;

namespace AclasTests
{
    public class ResidentTests
    {
        [Fact]
        public void DroppedReceiptIsPrinted()
        {
            using (RegisterStandIn register = new RegisterStandIn())
            {
                string bonuri = Directory.CreateDirectory(Path.Combine(register.Dir, "bonuri")).FullName;
                register.Settings("Rezident=1", "Bonuri=" + bonuri, "Ext=txt");
                ProcessStartInfo info = new ProcessStartInfo(Path.Combine(RegisterStandIn.Folder, "Aclas")) { RedirectStandardOutput = true };
                using (Process aclas = Process.Start(info))
                {
                    try
                    {
                        // Waiting for the "Watching" line ensures the folder is being watched
                        // before the file is written.
                        Assert.StartsWith("Watching", aclas.StandardOutput.ReadLine());
                        // Payment type 2 is CARD, and with no amount it pays the remaining 4.00.
                        File.WriteAllLines(Path.Combine(bonuri, "bon1.txt"), new[] { "S;Soap;1.000;4.00;1;1", "P;2" });
                        register.Expect("Soap 1.000 x 4.00 = 4.00\nCARD 4.00\nTOTAL 4.00");
                        Assert.Equal(Path.Combine(bonuri, "bon1.txt") + ": ErrNoError", aclas.StandardOutput.ReadLine());
                    }
                    finally
                    {
                        // The program has to be killed because the resident loop never ends.
                        aclas.Kill();
                    }
                }
            }
        }

        [Fact]
        public void QueueHandsOutOnlySettledFiles()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // These shared settings are set directly instead of through the settings file, and
            // Start succeeds with them.
            Program.Settings.Resident = true;
            Program.Settings.Bonuri = dir;
            Program.Settings.Ext = "txt";
            RezidentMode rezident = new RezidentMode();
            Assert.True(rezident.Start());
            try
            {
                File.WriteAllText(Path.Combine(dir, "a.txt"), "S");
                File.WriteAllText(Path.Combine(dir, "b.dat"), "S");
                Thread.Sleep(500);
                // The .dat file does not match the extension, so only a.txt is queued.
                QueueFile queued = Assert.Single(rezident.Queue);
                Assert.Null(rezident.GetNext());
                int left = queued.Timeout;
                File.AppendAllText(Path.Combine(dir, "a.txt"), "T");
                Thread.Sleep(500);
                // A change to the queued file raises its countdown again.
                Assert.True(queued.Timeout > left);
                // The test requires GetNext to give null Timeout − 1 more times and then hand out
                // the file. For example, with Timeout 3 there are two nulls, then a.txt.
                for (int i = queued.Timeout; i > 1; i--)
                    Assert.Null(rezident.GetNext());
                Assert.Equal(Path.Combine(dir, "a.txt"), rezident.GetNext().Path);
                Assert.Empty(rezident.Queue);
            }
            finally
            {
                rezident.Stop();
                Directory.Delete(dir, true);
            }
        }
    }
}
