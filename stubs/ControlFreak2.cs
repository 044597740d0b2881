// Stand-in for the ControlFreak2 on-screen controls package: CF2Input reads the axes and keys that
// the on-screen controls have set. The host's part sets them with SetAxis and SetKey.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }
    }
}
