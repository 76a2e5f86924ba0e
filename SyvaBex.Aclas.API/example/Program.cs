using System;
using SyvaBex.Aclas.API;

namespace AclasExample
{
    /// <summary>
    /// Sells one receipt through the library, then asks for an X report.
    /// Usage: AclasExample &lt;path of the Aclas program&gt; &lt;port&gt;
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Aclas aclas = new Aclas { AclasExePath = args[0], PortName = args[1] };
            Console.WriteLine("TestCommunication: " + aclas.TestCommunication());
            aclas.Sale("Milk", "5940000000017", 2, 3.5, 1, false);
            aclas.Sale("Bread", "5940000000024", 1, 4.25, 1, false);
            aclas.Discount(DiscountType.Percent, 10);
            aclas.Subtotal();
            aclas.PaymentEx(PaymentType.Cash, 20);
            Console.WriteLine("Process: " + aclas.Process());
            Console.WriteLine("SalesReport: " + aclas.SalesReport());
        }
    }
}
