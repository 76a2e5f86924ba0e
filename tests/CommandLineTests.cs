using System;
using System.IO;
using SyvaBex.Aclas;
using SyvaBex.Aclas.API;
using Xunit;

namespace AclasTests
{
    public class CommandLineTests
    {
        static AclasError Run(params string[] args)
        {
            return (AclasError)Program.Main(args);
        }

        static string CommandFile(RegisterStandIn register, params string[] lines)
        {
            string path = Path.Combine(register.Dir, "bon.txt");
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void ReceiptIsAccepted()
        {
            using (RegisterStandIn register = new RegisterStandIn())
            {
                register.Settings();
                // Milk 2 × 3.50 = 7.00 plus Bread 4.25 makes 11.25. The fixed discount (type 1) of
                // 1.00 leaves 10.25, and paying 20.00 in cash gives 9.75 change. The empty line is
                // skipped by ProcessFile.
                string file = CommandFile(register, "S;Milk;2.000;3.50;1;1", "", "S;Bread;1.000;4.25;2;1", "D;1.00;1", "T;", "P;0;20.00");
                Assert.Equal(AclasError.ErrNoError, Run(file, register.Port, "1000", "1"));
                register.Expect("SUBTOTAL 10.25\nCASH 20.00\nTOTAL 10.25\nCHANGE 9.75");
            }
        }

        [Fact]
        public void ReportsXThenZ()
        {
            // The password contains '=', so the whole value after "CasierPassword=" must reach the
            // login line for the reports to succeed.
            using (RegisterStandIn register = new RegisterStandIn(false, "--password", "0=0"))
            {
                register.Settings("CasierPassword=0=0");
                Assert.Equal(AclasError.ErrNoError, Run("/X", register.Port));
                register.Expect("X REPORT DAY 1");
                // A Z report starts a new day, so the following X report shows day 2.
                Assert.Equal(AclasError.ErrNoError, Run("/Z", register.Port));
                register.Expect("Z REPORT DAY 1");
                Assert.Equal(AclasError.ErrNoError, Run("/X", register.Port));
                register.Expect("X REPORT DAY 2");
            }
        }

        [Fact]
        public void InfoPrintsTheCheck()
        {
            using (RegisterStandIn register = new RegisterStandIn(false, "--fiscal", "AB12", "345"))
            {
                register.Settings();
                StringWriter output = new StringWriter();
                TextWriter console = Console.Out;
                // Console output is captured to read the info line, and the original writer is
                // restored in finally even if Run throws.
                Console.SetOut(output);
                try
                {
                    Assert.Equal(AclasError.ErrNoError, Run("/info"));
                }
                finally
                {
                    Console.SetOut(console);
                }
                Assert.Equal("info:IDCode:AB12,IDNumber:345,FiscalMode:yes", output.ToString().Trim());
            }
        }

        [Fact]
        public void ErrorsGiveTheirCodes()
        {
            using (RegisterStandIn register = new RegisterStandIn())
            {
                // With Rezident=0, resident mode cannot start, so Run with no arguments gives
                // ErrBadArgs.
                register.Settings("Rezident=0");
                string file = CommandFile(register, "S;Milk;1.000;3.50;1;1", "Q;1");
                Assert.Equal(AclasError.ErrBadArgs, Run());
                Assert.Equal(AclasError.ErrBadArgs, Run("/Q", register.Port));
                // "fast" is not an integer timeout.
                Assert.Equal(AclasError.ErrBadArgs, Run(file, register.Port, "fast", "1"));
                Assert.Equal(AclasError.ErrBadArgs, Run(file, register.Port, "1000", "1", "lic", "more"));
                Assert.Equal(AclasError.ErrFile, Run(file + ".missing", register.Port, "1000", "1"));
                Assert.Equal(AclasError.ErrOpenPort, Run(file, register.Dir + "/missing", "1000", "1"));
                // "Q;1" is refused, but the Milk sale before it was already accepted, so the
                // register keeps a receipt open with 3.50 on it.
                Assert.Equal(AclasError.ErrProcessFile, Run(file, register.Port, "1000", "1"));
                register.Expect("Milk 1.000 x 3.50");
                Assert.Equal(AclasError.ErrProcessFile, Run("/Z", register.Port));
                // Closing pays the remaining 3.50 in cash and closes the receipt, so a second
                // close finds no receipt open.
                Assert.Equal(AclasError.ErrNoError, Run("/C", register.Port));
                register.Expect("TOTAL 3.50");
                Assert.Equal(AclasError.ErrProcessFile, Run("/C", register.Port));
                // Changing only the settings' password makes the login fail before the X command
                // is sent.
                register.Settings("CasierPassword=123");
                Assert.Equal(AclasError.ErrProcessFile, Run("/X", register.Port));
            }
            using (RegisterStandIn silent = new RegisterStandIn(true))
                Assert.Equal(AclasError.ErrPort, Run("/X", silent.Port));
            using (RegisterStandIn fiscal = new RegisterStandIn(false, "--fiscal", "AB12", "345"))
            {
                fiscal.Settings("License=/etc/aclas.cer");
                Assert.Equal(AclasError.ErrLicense, Run(CommandFile(fiscal, "S;Milk;1.000;3.50;1;1"), fiscal.Port, "1000", "1", "aclas.cer"));
                Assert.Equal(AclasError.ErrLicense, Run("/X", fiscal.Port));
                Assert.DoesNotContain("Milk", fiscal.Roll);
            }
        }
    }
}
