/*
 * Runs one job against the cash register on a serial port, chosen by the shape of the arguments:
 * resident mode, /info, a one-letter report or close, or a command file. Every path except
 * resident mode ends in Execute, which opens the port, asks the register for its check with "I",
 * and then either prints the check or sends a login line followed by each command in turn. Each
 * command must be answered exactly "OK". The AclasError value becomes the exit code. Resident mode
 * never returns; it feeds each settled file through ProcessFile with the port, timeout, retry
 * count and licence taken from Settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SyvaBex.Aclas.API;

namespace SyvaBex.Aclas
{
    /// <summary>
    /// Aclas.exe: runs a command file, a report, a close or /info against the register, or with no
    /// arguments the resident mode; the exit code is the AclasError.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Shared by every path below. Main loads it at the start of each call, so settings written
        /// between two calls to Main take effect on the second.
        /// </summary>
        internal static AclasSettings Settings = new AclasSettings();

        public static int Main(string[] args)
        {
            Settings.Load();
            return (int)Run(args);
        }

        static AclasError Run(string[] args)
        {
            if (args.Length == 0)
                return Resident();
            if (args.Length == 1 && args[0] == "/info")
                return Execute(Settings.PortName, Settings.Timeout, Settings.RetryCount, null, null);
            // The letter is sent without its slash as the only command, and the second argument is
            // the port. For example "/X COM1" sends "X" to COM1 after the login. The licence comes
            // from Settings.
            if (args.Length == 2 && (args[0] == "/Z" || args[0] == "/X" || args[0] == "/C"))
                return Execute(args[1], Settings.Timeout, Settings.RetryCount, Settings.License, new[] { args[0].Substring(1) });
            int timeout, retryCount;
            // A non-numeric timeout or retry count falls through to ErrBadArgs, and so does any
            // count other than 4 or 5. The optional fifth argument overrides the licence from
            // Settings.
            if ((args.Length == 4 || args.Length == 5) && int.TryParse(args[2], out timeout) && int.TryParse(args[3], out retryCount))
                return ProcessFile(args[0], args[1], timeout, retryCount, args.Length == 5 ? args[4] : Settings.License);
            return AclasError.ErrBadArgs;
        }

        static AclasError ProcessFile(string fileName, string portName, int timeout, int retryCount, string license)
        {
            string[] lines;
            try
            {
                // Any failure to read the file, such as a missing file, is reported as ErrFile
                // before the port is touched.
                lines = File.ReadAllLines(fileName);
            }
            catch
            {
                return AclasError.ErrFile;
            }
            // Lines that are empty or only whitespace are dropped. All other lines are sent
            // exactly as written, without trimming.
            return Execute(portName, timeout, retryCount, license, lines.Where(l => l.Trim() != ""));
        }

        /// <summary>
        /// Asks the register for its check, then, unless commands is null (/info), passes the
        /// licence, logs the cashier in and sends each command.
        /// </summary>
        static AclasError Execute(string portName, int timeout, int retryCount, string license, IEnumerable<string> commands)
        {
            try
            {
                // The using block disposes the port on every return below, including the early
                // error returns.
                using (AclasRegister register = new AclasRegister(portName, timeout, retryCount))
                {
                    if (!register.Open())
                        return AclasError.ErrOpenPort;
                    // The "I" query runs before any licence check or login. A register that never
                    // answers, even after the retries, gives ErrPort here.
                    string answer = register.Send("I");
                    if (answer == null)
                        return AclasError.ErrPort;
                    AclasHardwareCheck check = new AclasHardwareCheck(answer);
                    if (commands == null)
                    {
                        Console.WriteLine("info:" + check);
                        return AclasError.ErrNoError;
                    }
                    // The licence is checked only when the register's check asks for one.
                    if (check.LicenseNeeded && !AclasLicense.Verify(license, check))
                        return AclasError.ErrLicense;
                    // The login line goes first, so a wrong cashier password stops the run with
                    // ErrProcessFile before any command is sent. Commands before a failing one
                    // stay applied on the register; for example, a sale can leave a receipt open.
                    foreach (string line in commands.Prepend("L;" + Settings.CasierID + ";" + Settings.CasierPassword))
                    {
                        answer = register.Send(line);
                        if (answer == null)
                            return AclasError.ErrPort;
                        if (answer != "OK")
                            return AclasError.ErrProcessFile;
                    }
                    return AclasError.ErrNoError;
                }
            }
            catch
            {
                // Any other exception thrown inside, whether from the port or from building the
                // check, becomes ErrUnknown.
                return AclasError.ErrUnknown;
            }
        }

        /// <summary>
        /// Polls the Bonuri folder about once a second and sends each settled file to the register.
        /// </summary>
        static AclasError Resident()
        {
            RezidentMode rezident = new RezidentMode();
            if (!rezident.Start())
            {
                Console.WriteLine("Resident mode can't start: set Rezident=1, an existing Bonuri folder and Ext in configurare.ini");
                return AclasError.ErrBadArgs;
            }
            Console.WriteLine("Watching " + Settings.Bonuri + " for *." + Settings.Ext);
            while (true)
            {
                Thread.Sleep(1000);
                // GetNext gives null while no file is ready, so at most one file is processed per
                // second.
                QueueFile next = rezident.GetNext();
                if (next != null)
                    Console.WriteLine(next.Path + ": " + ProcessFile(next.Path, Settings.PortName, Settings.Timeout, Settings.RetryCount, Settings.License));
            }
        }
    }
}
