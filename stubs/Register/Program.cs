// Stand-in for the cash register, a device this machine lacks. It reads one command a line from
// its end of a virtual serial port pair, answers "OK" or "ERR;<reason>" on one line and prints
// its paper roll to standard output. stubs/register.sh starts it with the port pair.
using System;
using System.Globalization;
using System.IO;

namespace SyvaBex.Aclas.Register
{
    class Program
    {
        static readonly string[] PaymentNames = { "CASH", "TICKET", "CARD" };
        static string code = "", number = "", password = "000";
        static bool loggedIn, open;
        static int day = 1, receipts;
        static decimal sales, discount, paid, daySales;
        static decimal[] payments = new decimal[3], dayPayments = new decimal[3];

        /// <summary>
        /// Register &lt;port&gt; [--fiscal &lt;code&gt; &lt;number&gt;] [--password &lt;password&gt;]
        /// </summary>
        static void Main(string[] args)
        {
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--fiscal")
                {
                    code = args[++i];
                    number = args[++i];
                }
                else if (args[i] == "--password")
                    password = args[++i];
            }
            using (StreamReader reader = new StreamReader(new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1)))
            using (StreamWriter writer = new StreamWriter(new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1)))
            {
                writer.AutoFlush = true;
                writer.NewLine = "\n";
                Console.WriteLine("register ready on " + args[0] + (code != "" ? ", fiscal " + code + " " + number : ""));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string answer;
                    try
                    {
                        answer = Answer(line.TrimEnd('\r').Split(';'));
                    }
                    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                    {
                        answer = "ERR;bad line";
                    }
                    writer.WriteLine(answer);
                }
            }
        }

        static decimal Total
        {
            get { return sales - discount; }
        }

        static string Answer(string[] f)
        {
            switch (f[0])
            {
                case "I":
                    return code + "," + number + "," + (code != "" ? 1 : 0) + "," + (open ? 1 : 0) + ",1";
                case "L":
                    if (f[2] != password)
                        return "ERR;wrong password";
                    loggedIn = true;
                    Console.WriteLine("CASHIER " + f[1]);
                    return "OK";
                case "S":
                case "V":
                    if (!loggedIn)
                        return "ERR;no cashier logged in";
                    decimal qty = Number(f[2]), price = Number(f[3]);
                    decimal amount = Math.Round(qty * price, 2, MidpointRounding.AwayFromZero) * (f[0] == "V" ? -1 : 1);
                    if (!open)
                    {
                        open = true;
                        sales = discount = paid = 0;
                        payments = new decimal[3];
                        Console.WriteLine("RECEIPT " + (receipts + 1));
                    }
                    sales += amount;
                    Console.WriteLine((f[0] == "V" ? "VOID " : "") + f[1] + " " + qty.ToString("0.000", CultureInfo.InvariantCulture) + " x " + Money(price) + " = " + Money(amount));
                    return "OK";
                case "X":
                case "Z":
                    if (open)
                        return "ERR;receipt open";
                    Console.WriteLine(f[0] + " REPORT DAY " + day);
                    Console.WriteLine("RECEIPTS " + receipts);
                    Console.WriteLine("SALES " + Money(daySales));
                    for (int i = 0; i < 3; i++)
                        Console.WriteLine(PaymentNames[i] + " " + Money(dayPayments[i]));
                    if (f[0] == "Z")
                    {
                        day++;
                        receipts = 0;
                        daySales = 0;
                        dayPayments = new decimal[3];
                    }
                    return "OK";
                case "D":
                case "T":
                case "P":
                case "C":
                    break;
                default:
                    return "ERR;unknown command";
            }
            if (!open)
                return "ERR;no receipt open";
            switch (f[0])
            {
                case "D":
                    decimal value = Number(f[1]);
                    if (f[2] != "0" && f[2] != "1")
                        return "ERR;bad discount type";
                    decimal off = f[2] == "0" ? Math.Round(Total * value / 100, 2, MidpointRounding.AwayFromZero) : value;
                    discount += off;
                    Console.WriteLine("DISCOUNT " + (f[2] == "0" ? Money(value) + "% " : "") + Money(-off));
                    return "OK";
                case "T":
                    Console.WriteLine("SUBTOTAL " + Money(Total));
                    return "OK";
                case "P":
                    int type = int.Parse(f[1], CultureInfo.InvariantCulture);
                    if (type < 0 || type > 2)
                        return "ERR;bad payment type";
                    return Pay(type, f.Length > 2 ? Number(f[2]) : Total - paid);
                default: // C pays the rest in cash
                    return Pay(0, Total - paid);
            }
        }

        /// <summary>
        /// Closes the receipt once the payments reach its total, giving the change in cash.
        /// </summary>
        static string Pay(int type, decimal amount)
        {
            paid += amount;
            payments[type] += amount;
            Console.WriteLine(PaymentNames[type] + " " + Money(amount));
            if (paid >= Total)
            {
                Console.WriteLine("TOTAL " + Money(Total));
                Console.WriteLine("CHANGE " + Money(paid - Total));
                payments[0] -= paid - Total;
                for (int i = 0; i < 3; i++)
                    dayPayments[i] += payments[i];
                daySales += Total;
                receipts++;
                open = false;
            }
            return "OK";
        }

        static decimal Number(string s)
        {
            return decimal.Parse(s, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        static string Money(decimal value)
        {
            return value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
