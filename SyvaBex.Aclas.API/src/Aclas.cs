using System;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

namespace SyvaBex.Aclas.API
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual), ProgId("AclasAPI.Aclas")]
    public class Aclas
    {
        private List<string> lines = new List<string>();

        public Aclas()
        {
            this.PortName = "COM1";
            this.Timeout = 4000;
            this.RetryCount = 2;
            this.AclasExePath = @"c:\SyvaBex Solutions\Aclas\Aclas.exe";
            this.License = "";
        }

        /// <summary>
        /// COM portul 
        /// </summary>
        [DispId(1)]
        public string PortName { get; set; }

        /// <summary>
        /// timeout expresat in ms
        /// </summary>
        [DispId(2)]
        public int Timeout { get; set; }

        /// <summary>
        /// Numarul de reincercari in cazul in care imprimanta nu alocuieste
        /// </summary>
        [DispId(3)]
        public int RetryCount { get; set; }

        /// <summary>
        /// Calea absoluta a Aclas.exe
        /// </summary>
        [DispId(4)]
        public string AclasExePath { get; set; }

        /// <summary>
        /// Adauga o vanzare in factura
        /// </summary>
        /// <param name="productName">Denumirea produsului</param>
        /// <param name="barcode">Barcode-ul asociat produsului</param>
        /// <param name="qty">Cantitatea</param>
        /// <param name="unitPrice">Pretul unitar</param>
        /// <param name="dept">Numarul departamentului</param>
        /// <param name="saleVoid">true - Vanzare VOID</param>
        [DispId(5)]
        public void Sale(string productName, string barcode, double qty, double unitPrice, int dept,bool saleVoid)
        {

            // Rounding happens before formatting so the value sent matches the fixed decimals of
            // the line, e.g. 2.345 becomes 2.35 and qty 1.2345 becomes 1.235 (midpoint away from
            // zero).
            unitPrice = PriceRound(unitPrice);
            qty = QtyRound(qty);

            // Semicolons are stripped from the name because ';' separates the fields of each line
            // written to the command file; the line stays "S;name;qty;price;barcode;dept".
            string s = productName.Replace(";", "") + ";";
            // N3 with the invariant culture always gives '.' as decimal point and ',' as thousands
            // separator, e.g. 1234.5 becomes "1,234.500", whatever the machine locale.
            s += qty.ToString("N3", CultureInfo.InvariantCulture) + ";";
            s += unitPrice.ToString("N2", CultureInfo.InvariantCulture) + ";";
            s += barcode.Replace(";", "") + ";";
            s += dept.ToString();
            // The record tag goes in front last, so a voided sale is "V;..." and a normal one
            // "S;...".
            s = (saleVoid?"V":"S") + ";" + s;
            lines.Add(s);
        }

        /// <summary>
        /// Adauga un tip de plata si o suma in factura
        /// </summary>
        [DispId(6)]
        public void PaymentEx(PaymentType paymentType, double amount)
        {
            // Amount is not rounded here; N2 formatting rounds it for display only, e.g. 10.005 is
            // written with two decimals.
            string s = "P;" + ((int)paymentType).ToString() + ";" + amount.ToString("N2", CultureInfo.InvariantCulture);
            lines.Add(s);
        }

        /// <summary>
        /// Trimite comanda Z
        /// </summary>
        [DispId(7)]
        public AclasError DailySalesReport()
        {
            // Pending sale lines are dropped before the Z report, so a later Process() starts from
            // an empty list.
            Clear();
            string resOut = "";
            return (AclasError)WrapAclas("/Z " + PortName,out resOut);
        }

        /// <summary>
        /// Trimite comanda X
        /// </summary>
        [DispId(8)]
        public AclasError SalesReport()
        {
            Clear();
            string resOut = "";
            return (AclasError)WrapAclas("/X " + PortName, out resOut);
        }

        /// <summary>
        /// Inchidere bon deschis
        /// </summary>
        [DispId(9)]
        public void CloseOpenedSale(double amount)
        {
            string resOut = "";
            // Unlike the reports, this neither clears the pending lines nor returns the tool's
            // exit code, and the amount argument is not passed on.
            WrapAclas("/C " + PortName, out resOut);
        }

        /// <summary>
        /// Finalizeaza procesul de emitere a notei de vanzare si scrie comenzile primite prin Sale() si Payment()
        /// </summary>
        [DispId(10)]
        public AclasError Process()
        {
           

            try
            {

                // Checked first so a bad path gives ErrAclasExe instead of a failed process start
                // mapped to ErrUnknown.
                if (String.IsNullOrEmpty(this.AclasExePath) || !File.Exists(this.AclasExePath))
                    return AclasError.ErrAclasExe;

                string filename = Path.GetTempFileName();

                try
                {
                    File.WriteAllLines(filename, this.lines.ToArray());
                    // The file path is quoted because it may contain spaces; arguments are path,
                    // port, timeout in ms, retry count, then the license if set.
                    string args = "\"" + filename + "\" "+this.PortName+" "+this.Timeout.ToString()+" "+ this.RetryCount.ToString();
                    if (!String.IsNullOrEmpty(this.License))
                        args = args + " " + this.License;

                    string res = "";
                    // The tool's exit code is cast straight to AclasError, so codes outside the
                    // enum pass through as plain numbers.
                    return (AclasError)WrapAclas(args, out res);
                }
                finally
                {
                    try
                    {
                        // Delete errors are swallowed so they cannot replace the result already
                        // returned.
                        File.Delete(filename);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {

                return AclasError.ErrUnknown;
            }
            finally
            {
                // Lines are cleared on every outcome, including errors, so a failed receipt must
                // be rebuilt before retrying.
                this.Clear();
            }
        }

        /// <summary>
        /// sterge comenzile primite prin metodele Sale() sau Payment().
        /// </summary>
        [DispId(11)]
        public void Clear()
        {
            lines = new List<string>();
        }

        
        /// <summary>
        /// adauga un tip de plata in factura. (deprecated)
        /// </summary>
        [DispId(12)]
        public void Payment(PaymentType paymentType)
        {
            // Older form of PaymentEx that writes no amount, only "P;type".
            string s = "P;"+((int)paymentType).ToString();
            lines.Add(s);
        }


        private int WrapAclas(string args,out string result)
        {
            try
            {
                result = "";
                ProcessStartInfo proc = new ProcessStartInfo(this.AclasExePath, args);

                proc.RedirectStandardOutput = true;
                proc.UseShellExecute = false;

                using (Process p = new Process())
                {
                    p.StartInfo = proc;
                    
                    p.EnableRaisingEvents = true;

                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    

                    if (p.Start())
                    {
                        // A short pause after start before reading output.
                        Thread.Sleep(200);
                        
                        string line;
                        while ((line = p.StandardOutput.ReadLine()) != null)
                        {
                            // Only the first line starting with "info:" is kept, without that
                            // prefix; reading stops there.
                            if (line.StartsWith("info:"))
                            {
                                result = line.Substring(5);
                                break;
                            }
                        }


                        // Waiting before ExitCode is required, because reading it on a running
                        // process throws.
                        if (!p.HasExited)
                        {
                            p.WaitForExit();
                        }

                        int r = p.ExitCode;
                        p.Close();
                        return r;
                    }
                    // Start returning false is reported as an executable problem.
                    return (int)AclasError.ErrAclasExe;
                }
            }
            catch (Exception)
            {
                result = "";
                return (int)AclasError.ErrUnknown;
           
            }

        }

        /// <summary>
        /// Calea absoluta pentru certificatul doar pentru test.
        /// </summary>
        [DispId(13)]
        public string License { get; set; }

        [DispId(14)]
        public bool TestCommunication()
        {
            string resOut="";
            // Communication counts as working only when the tool exits with 0 and also printed a
            // non-empty "info:" line.
            return WrapAclas("/info",out resOut) == 0 ? !String.IsNullOrEmpty(resOut):false;

        }


        /// <summary>
        /// Adauga un discount la factura
        /// </summary>
        /// <param name="percentOrValue">in cazul discount-ului in valoare se da valoarea discountului</param>
        /// <param name="discountType">Pentru discount procentual ii trimitem valoarea 0. Pentru discount in valoare ii trimitem 1</param>
        [DispId(15)]
        public void Discount(DiscountType discountType, double percentOrValue)
        {
            // The line is "D;amount;type", value first, then 0 for percent or 1 for value.
            string s = "D;" + percentOrValue.ToString("N2", CultureInfo.InvariantCulture) + ";" + ((int)discountType).ToString();
            lines.Add(s);
        }


        /// <summary>
        /// Trimite comanda subtotal
        /// </summary>
        [DispId(16)]
        public void Subtotal()
        {
            // The trailing separator is kept so the line is "T;" with an empty field.
            string s = "T;";
            lines.Add(s);
        }

        private double PriceRound(double amount)
        {
            return Math.Round(amount, 2, MidpointRounding.AwayFromZero);

        }

        private double QtyRound(double amount)
        {
            return Math.Round(amount, 3, MidpointRounding.AwayFromZero);

        }
    }
}
