// Stand-in for UnityEngine.PlayerPrefs: kept in memory for the run; the host may load and save them to a file.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Holds the prefs in a string dictionary. Save does nothing here, unlike Unity, which writes
    /// them to disk, so only SaveFile keeps them past the run.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> sValues = new Dictionary<string, string>();

        public static int GetInt(string inKey) { return GetInt(inKey, 0); }

        public static int GetInt(string inKey, int inDefault)
        {
            string v;
            return sValues.TryGetValue(inKey, out v) ? int.Parse(v) : inDefault;
        }

        public static void SetInt(string inKey, int inValue) { sValues[inKey] = inValue.ToString(); }

        public static string GetString(string inKey) { return GetString(inKey, ""); }

        public static string GetString(string inKey, string inDefault)
        {
            string v;
            return sValues.TryGetValue(inKey, out v) ? v : inDefault;
        }

        public static void SetString(string inKey, string inValue) { sValues[inKey] = inValue; }

        public static void Save()
        {
        }

        // Host side: one "key<TAB>value" a line.
        public static void LoadFile(string inPath)
        {
            sValues.Clear();
            if (!File.Exists(inPath))
                return;
            foreach (string line in File.ReadAllLines(inPath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    sValues[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        public static void SaveFile(string inPath)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in sValues)
                lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(inPath, lines);
        }
    }
}
