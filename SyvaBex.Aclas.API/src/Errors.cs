/*
 * Defines the COM-visible result codes and the payment and discount selectors, which Aclas writes
 * as integers into its command lines.
 */
using System.Runtime.InteropServices;

namespace SyvaBex.Aclas.API
{
    [ComVisible(true)]
    public enum AclasError : int
    {
        /// <summary>
        /// Aclas casts Aclas.exe's raw exit code to this enum, so zero means success and an exit
        /// value may have no name here.
        /// </summary>
        ErrNoError = 0,
        ErrBadArgs = 1000,
        ErrOpenPort = 1001,
        ErrFile = 1002,
        ErrPort = 1003,
        ErrProcessFile = 1004,
        ErrUnknown = 1005,
        ErrLicense = 1006,
        ErrAclasExe = 1007

    }

    [ComVisible(true)]
    public enum PaymentType
    {
        Cash =0,
        Tichet = 1,
        Card=2
    }

    [ComVisible(true)]
    public enum DiscountType
    {
        Percent = 0,
        Value = 1
    }
}
