// Stand-in for the register maker's licence verification, which can't be had here.
// It refuses every licence, so a register that needs one ends each command with ErrLicense.
namespace SyvaBex.Aclas
{
    static class AclasLicense
    {
        public static bool Verify(string license, AclasHardwareCheck check)
        {
            return false;
        }
    }
}
