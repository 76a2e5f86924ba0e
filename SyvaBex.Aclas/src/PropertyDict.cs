/*
 * Keeps string settings in an in-memory dictionary and persists them as key=value lines in a file
 * in this assembly's folder. Typed reads fall back to a given default when a key is missing or,
 * for integers, unparsable. LoadFrom replaces the whole dictionary, so unsaved writes are lost on
 * reload.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace SyvaBex.Aclas
{
    class PropertyDict
    {
        public Dictionary<string, string> Dict { get; private set; }
        /// <summary>
        /// Converts the assembly's code-base URI to a local path and takes its directory, so files
        /// resolve beside the DLL rather than in the working directory.
        /// </summary>
        public static string GetProcessFolder()
        {
           return Path.GetDirectoryName((new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase)).LocalPath);
        }

        public PropertyDict()
        {
            Dict = new Dictionary<string, string>();
        }

        public string ReadString(string key, string def)
        {
            string output = "";
            if (!Dict.TryGetValue(key, out output))
                return def;
            return output;
        }
 
        public void WriteString(string key, string value)
        {
            Dict[key] = value;
        }
     
        /// <summary>
        /// A missing key yields def as text, which parses back to def; a stored value such as "abc"
        /// also yields def.
        /// </summary>
        public int ReadInt32(string key, int def)
        {
            string sValue = ReadString(key, def.ToString());
            int value = 0;
            if (!int.TryParse(sValue, out value))
                return def;
            return value;
        }

        public void WriteInt32(string key, int value)
        {
            WriteString(key, value.ToString());
        }

        /// <summary>
        /// Overwrites the file, one line per entry in dictionary order; a key containing '=' or any
        /// entry with a line break does not read back unchanged.
        /// </summary>
        public void SaveTo(string fileName)
        {
            string path = Path.Combine(GetProcessFolder(), fileName);
            List<string> list = new List<string>();
            foreach (var item in Dict)
            {
                list.Add(item.Key + "=" + item.Value);
            }
            File.WriteAllLines(path, list.ToArray());
        }

        public void LoadFrom(string fileName)
        {
            // Clearing first means a missing file leaves no keys, so every read returns its
            // default.
            Dict.Clear();
            string path = Path.Combine(GetProcessFolder(), fileName);
            if (File.Exists(path))
            {
                foreach (var item in File.ReadAllLines(path))
                {
                    // Split at the first '=' only, so the value keeps any further '='. A line
                    // without '=' stores the whole line as a key with an empty value; a
                    // duplicate key keeps the last line.
                    var spl = item.Split(new[] { '=' }, 2);
                    if (spl.Length > 0)
                    {
                        if (spl.Length > 1)
                            Dict[spl[0]] = spl[1];
                        else
                            Dict[spl[0]] = "";
                    }
                }
            }
        }
    }
}
