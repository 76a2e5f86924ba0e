using System.IO;
using SyvaBex.Aclas.API;
using Xunit;

namespace AclasTests
{
    public class LibraryTests
    {
        static Aclas Library(RegisterStandIn register)
        {
            register.Settings();
            return new Aclas { AclasExePath = Path.Combine(RegisterStandIn.Folder, "Aclas"), PortName = register.Port, Timeout = 1000, RetryCount = 1 };
        }

        [Fact]
        public void ReceiptIsProcessed()
        {
            using (RegisterStandIn register = new RegisterStandIn())
            {
                Aclas aclas = Library(register);
                // The roll shows "TeaGreen 1.235 x 2.35 = 2.90". The quantity and price reach the
                // register rounded, and 1.235 × 2.35 = 2.90225 rounds to 2.90, whereas the
                // unrounded 1.2345 × 2.345 would round to 2.89. The semicolon in the name does not
                // survive.
                aclas.Sale("Tea;Green", "590", 1.2345, 2.345, 1, false);
                aclas.Sale("Cake", "591", 2, 1000.5, 2, false);
                aclas.Sale("Cake", "591", 1, 1000.5, 2, true);
                // The sales are 2.90 + 2001.00 − 1000.50 = 1003.40, so 10% takes off 100.34,
                // leaving 903.06. The card pays 500.00, and Payment(Cash) pays the remaining
                // 403.06 with 0.00 change.
                aclas.Discount(DiscountType.Percent, 10);
                aclas.Subtotal();
                aclas.PaymentEx(PaymentType.Card, 500);
                aclas.Payment(PaymentType.Cash);
                Assert.Equal(AclasError.ErrNoError, aclas.Process());
                register.Expect("TeaGreen 1.235 x 2.35 = 2.90\nCake 2.000 x 1000.50 = 2001.00\nVOID Cake 1.000 x 1000.50 = -1000.50\n"
                    + "DISCOUNT 10.00% -100.34\nSUBTOTAL 903.06\nCARD 500.00\nCASH 403.06\nTOTAL 903.06\nCHANGE 0.00");
            }
        }

        [Fact]
        public void CloseOpenedSaleClosesAnUnpaidReceipt()
        {
            using (RegisterStandIn register = new RegisterStandIn())
            {
                Aclas aclas = Library(register);
                aclas.Sale("Milk", "590", 1, 3.5, 1, false);
                // Process succeeds even though the receipt is left open without payment.
                Assert.Equal(AclasError.ErrNoError, aclas.Process());
                register.Expect("Milk 1.000 x 3.50 = 3.50");
                // The open receipt is paid in cash for its 3.50 total and closed.
                aclas.CloseOpenedSale(3.5);
                register.Expect("CASH 3.50\nTOTAL 3.50");
            }
        }

        [Fact]
        public void Reports()
        {
            using (RegisterStandIn register = new RegisterStandIn())
            {
                Aclas aclas = Library(register);
                Assert.Equal(AclasError.ErrNoError, aclas.SalesReport());
                register.Expect("X REPORT DAY 1");
                Assert.Equal(AclasError.ErrNoError, aclas.DailySalesReport());
                register.Expect("Z REPORT DAY 1");
            }
        }

        [Fact]
        public void TestCommunicationNeedsAnAnswer()
        {
            using (RegisterStandIn register = new RegisterStandIn())
                Assert.True(Library(register).TestCommunication());
            // With nothing answering, TestCommunication gives false rather than throwing.
            using (RegisterStandIn silent = new RegisterStandIn(true))
                Assert.False(Library(silent).TestCommunication());
        }

        [Fact]
        public void MissingProgramGivesErrAclasExe()
        {
            Aclas aclas = new Aclas { AclasExePath = Path.Combine(RegisterStandIn.Folder, "missing") };
            aclas.Sale("Milk", "590", 1, 3.5, 1, false);
            Assert.Equal(AclasError.ErrAclasExe, aclas.Process());
        }
    }
}
