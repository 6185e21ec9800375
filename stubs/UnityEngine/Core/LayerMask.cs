// Stand-in for the Unity engine (UnityEngine.LayerMask): layer names come from the project's own
// settings table, ProjectSettings/TagManager.asset, copied beside the game's assembly.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static string[] names;
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }

        static string[] Names
        {
            get
            {
                if (names != null) return names;
                names = new string[32];
                string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
                // Without the file every name stays null, so even built-in layers such as Default
                // are unnamed here, unlike Unity: NameToLayer gives -1 and LayerToName gives an
                // empty string.
                if (!File.Exists(file)) return names;
                string[] lines = File.ReadAllLines(file);
                int start = Array.FindIndex(lines, l => l.Trim() == "layers:");
                for (int i = 0; start >= 0 && i < 32 && start + 1 + i < lines.Length && lines[start + 1 + i].TrimStart().StartsWith("-"); i++)
                    names[i] = lines[start + 1 + i].Trim().TrimStart('-').Trim();
                return names;
            }
        }

        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? Names[layer] ?? "" : ""; }
        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
        }
    }
}
