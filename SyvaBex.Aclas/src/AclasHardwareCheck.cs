/*
 * Holds the identity and status of a device as parsed from a comma-separated reply. It also
 * decides whether a license is required: fiscal mode, or any non-blank ID code or number, requires
 * one.
 */
namespace SyvaBex.Aclas
{
    using System;

    public class AclasHardwareCheck
    {
        // Methods
        public static AclasHardwareCheck GetDefault()
        {
            return new AclasHardwareCheck();
        }

        public AclasHardwareCheck()
        {
            IDCode = "";
            IDNumber = "";
            FiscalMode = false;
            SaleOpen = false;
            IsValid = false;
        }

        /// <summary>
        /// Fields are read in the order code, number, fiscal, sale-open, valid, with "1" meaning
        /// true; e.g. "AB,12,1,0,1" sets FiscalMode and IsValid. A short or null input stops at the
        /// failing field, keeping earlier values and the defaults for the rest.
        /// </summary>
        public AclasHardwareCheck(string s)
            : this()
        {
            try
            {
                string[] texts = s.Split(',');
                IDCode = texts[0];
                IDNumber = texts[1];
                FiscalMode = (texts[2] == "1");
                SaleOpen = (texts[3] == "1");
                IsValid = (texts[4] == "1");
            }
            catch
            {
            }
        }

        public override string ToString()
        {
            return "IDCode:" + IDCode + ",IDNumber:" + IDNumber + ",FiscalMode:" + (FiscalMode ? "yes" : "no");
        }

        // Properties
        public string IDCode { get; set; }

        public string IDNumber { get; set; }

        public bool FiscalMode { get; set; }

        public bool SaleOpen { get; set; }

        public bool IsValid { get; set; }

        public bool LicenseNeeded
        {
            get
            {
                // Trim needs both IDs to be non-null, which the constructors guarantee until a
                // setter assigns null.
                return (this.FiscalMode || (!string.IsNullOrEmpty(this.IDCode.Trim()) || !string.IsNullOrEmpty(this.IDNumber.Trim())));
            }
        }
    }
}
