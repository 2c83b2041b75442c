// Stand-in for the YPlugins ads wrapper's Extra: turns a Unity colour into the "#AARRGGBB" text the native banner takes.
using UnityEngine;

namespace YPlugins.Common
{
    public static class Extra
    {
        public static string GetColorConversion(Color color)
        {
            return "#" + Channel(color.a) + Channel(color.r) + Channel(color.g) + Channel(color.b);
        }

        private static string Channel(float value)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f).ToString("X2");
        }
    }
}
