// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): values kept in a file under
// Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return values;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
            return values;
        }
        static void Write(string key, string value)
        {
            var values = Read();
            values[key] = value;
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) { return Read().ContainsKey(key); }
        public static void SetInt(string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Write(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0)
        { return Read().TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f)
        { return Read().TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
    }
}
