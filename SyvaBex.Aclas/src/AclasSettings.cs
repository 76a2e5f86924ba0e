/*
 * Exposes typed configuration values over a key/value store that Load and Save keep in
 * configurare.ini beside the assembly. Each getter returns its default only when the key is
 * absent, so Load must run first for saved values to apply. Save writes only keys that were loaded
 * or set, not defaults that were merely read.
 */
namespace SyvaBex.Aclas
{
    internal class AclasSettings : PropertyDict
    {
        // Methods
        public AclasSettings()
        {
        }

        public void Load()
        {
            this.LoadFrom("configurare.ini");
        }

        public void Save()
        {
            this.SaveTo("configurare.ini");
        }

        // Properties
        public string Bonuri
        {
            get
            {
                return this.ReadString("Bonuri", @"c:\syvabex solutions\aclas\bonuri");
            }
            set
            {
                this.WriteString("Bonuri", value);
            }
        }

        public string CasierID
        {
            get
            {
                return this.ReadString("CasierID", "1");
            }
            set
            {
                this.WriteString("CasierID", value);
            }
        }

        public string CasierPassword
        {
            get
            {
                return this.ReadString("CasierPassword", "000");
            }
            set
            {
                this.WriteString("CasierPassword", value);
            }
        }

        /// <summary>
        /// A present but empty value is returned as is, not replaced by the default, so an empty
        /// Ext or Bonuri stops resident mode from starting.
        /// </summary>
        public string Ext
        {
            get
            {
                return this.ReadString("Ext", "txt");
            }
            set
            {
                this.WriteString("Ext", value);
            }
        }

        public string License
        {
            get
            {
                return this.ReadString("License", "");
            }
            set
            {
                this.WriteString("License", value);
            }
        }

        /// <summary>
        /// Stored under the key "Port", not under the property name.
        /// </summary>
        public string PortName
        {
            get
            {
                return this.ReadString("Port", "COM1");
            }
            set
            {
                this.WriteString("Port", value);
            }
        }

        public int RetryCount
        {
            get
            {
                return this.ReadInt32("RetryCount", 2);
            }
            set
            {
                this.WriteInt32("RetryCount", value);
            }
        }

        /// <summary>
        /// Stored as "Rezident" with 1 or 0; any other or unparsable stored value reads as false.
        /// </summary>
        public bool Resident
        {
            get
            {
                return (this.ReadInt32("Rezident", 0) == 1);
            }
            set
            {
                this.WriteInt32("Rezident", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Falls back to 4000 both when the key is missing and when its value is not an integer.
        /// </summary>
        public int Timeout
        {
            get
            {
                return this.ReadInt32("Timeout", 4000);
            }
            set
            {
                this.WriteInt32("Timeout", value);
            }
        }
    }
}
