// Stand-in for the Unity engine (not Unity's code): a colour gradient blending colour and alpha keys linearly.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keys always blend linearly here. This stub has no mode property, whereas Unity's Gradient
    /// also offers a fixed mode that steps from key to key.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys =
        {
            new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f)
        };

        private GradientAlphaKey[] m_AlphaKeys =
        {
            new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f)
        };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set => m_ColorKeys = (value ?? new GradientColorKey[0]).OrderBy(k => k.time).ToArray();
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set => m_AlphaKeys = (value ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToArray();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color rgb = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                int i = Segment(n, k => m_ColorKeys[k].time, time, out float t);
                rgb = Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[Math.Min(i + 1, n - 1)].color, t);
            }
            float alpha = 1f;
            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                int i = Segment(m, k => m_AlphaKeys[k].time, time, out float t);
                alpha = Mathf.Lerp(m_AlphaKeys[i].alpha, m_AlphaKeys[Math.Min(i + 1, m - 1)].alpha, t);
            }
            return new Color(rgb.r, rgb.g, rgb.b, alpha);
        }

        // Index of the key that starts the segment holding time, and the 0..1 position inside it (clamped at the ends).
        private static int Segment(int count, Func<int, float> keyTime, float time, out float t)
        {
            t = 0f;
            if (time <= keyTime(0))
                return 0;
            if (time >= keyTime(count - 1))
                return count - 1;
            int i = 0;
            while (keyTime(i + 1) < time)
                i++;
            float span = keyTime(i + 1) - keyTime(i);
            t = span > 0f ? (time - keyTime(i)) / span : 1f;
            return i;
        }
    }
}
