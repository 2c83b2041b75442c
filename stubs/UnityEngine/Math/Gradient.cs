// Stand-in for Unity's UnityEngine.Gradient: real maths, no engine.
using System;
using System.Linq;

namespace UnityEngine
{
    // Blend mode only: colour and alpha are interpolated linearly between their own keys and held
    // at the end keys' values outside them.
    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys;
        GradientAlphaKey[] m_AlphaKeys;

        // Opaque white, as a new Unity gradient.
        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = SortAlphaKeys(value); }
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            // Colour keys are only ever the two white ones set in the constructor, so this stub's
            // colour is always white, unlike Unity, whose colorKeys can be set.
            Color c = EvaluateColor(time);
            c.a = EvaluateAlpha(time);
            return c;
        }

        Color EvaluateColor(float time)
        {
            GradientColorKey[] k = m_ColorKeys;
            if (k.Length == 0)
            {
                return Color.white;
            }
            if (time <= k[0].time)
            {
                return k[0].color;
            }
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
                    return Color.Lerp(k[i - 1].color, k[i].color, t);
                }
            }
            return k[k.Length - 1].color;
        }

        float EvaluateAlpha(float time)
        {
            GradientAlphaKey[] k = m_AlphaKeys;
            if (k.Length == 0)
            {
                return 1f;
            }
            if (time <= k[0].time)
            {
                return k[0].alpha;
            }
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
                    return Mathf.Lerp(k[i - 1].alpha, k[i].alpha, t);
                }
            }
            return k[k.Length - 1].alpha;
        }

        // Stable, so keys at the same time keep their order.
        static GradientAlphaKey[] SortAlphaKeys(GradientAlphaKey[] keys)
        {
            if (keys == null)
            {
                return new GradientAlphaKey[0];
            }
            return keys.OrderBy(k => k.time).ToArray();
        }
    }
}
