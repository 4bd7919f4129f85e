// Replacement of UEx.TransformX, ColorX/ColorSpace, Texture2DX, MonoBehaviourExtensions and SortedQueue
// (UEx helper library, see README).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UEx
{
    public static class TransformX
    {
        /// <summary>The first descendant (depth first) with this name, or null.</summary>
        public static Transform DeepSearch(this Transform root, string name)
        {
            for (int i = 0; i < root.childCount; i++)
            {
                var child = root.GetChild(i);
                if (child.name == name) return child;
                var found = DeepSearch(child, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public static class ColorSpace
    {
        /// <summary>Hue (0..1), saturation, value and alpha of a colour.</summary>
        public struct HSV
        {
            public float Hue, Saturation, Value, Alpha;

            public Color GetColor()
            {
                float v = Mathf.Clamp01(Value), s = Mathf.Clamp01(Saturation);
                float h = (Hue - Mathf.Floor(Hue)) * 6f;
                int sector = (int)h % 6;
                float f = h - Mathf.Floor(h), p = v * (1 - s), q = v * (1 - s * f), t = v * (1 - s * (1 - f));
                switch (sector)
                {
                    case 0: return new Color(v, t, p, Alpha);
                    case 1: return new Color(q, v, p, Alpha);
                    case 2: return new Color(p, v, t, Alpha);
                    case 3: return new Color(p, q, v, Alpha);
                    case 4: return new Color(t, p, v, Alpha);
                    default: return new Color(v, p, q, Alpha);
                }
            }
        }
    }

    public static class ColorX
    {
        public static ColorSpace.HSV GetHSV(Color c)
        {
            float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b)), min = Mathf.Min(c.r, Mathf.Min(c.g, c.b)), d = max - min;
            float h = 0f;
            if (d > 0f)
            {
                if (max == c.r) h = (c.g - c.b) / d;
                else if (max == c.g) h = 2f + (c.b - c.r) / d;
                else h = 4f + (c.r - c.g) / d;
                h /= 6f;
                if (h < 0f) h += 1f;
            }
            return new ColorSpace.HSV { Hue = h, Saturation = max > 0f ? d / max : 0f, Value = max, Alpha = c.a };
        }
    }

    public static class Texture2DX
    {
        /// <summary>Makes the outermost pixels transparent, so a clamped texture does not smear its edge colour.</summary>
        public static void ClearMipMapBorders(Texture2D texture)
        {
            int w = texture.width, h = texture.height;
            for (int x = 0; x < w; x++) { texture.SetPixel(x, 0, Color.clear); texture.SetPixel(x, h - 1, Color.clear); }
            for (int y = 0; y < h; y++) { texture.SetPixel(0, y, Color.clear); texture.SetPixel(w - 1, y, Color.clear); }
            texture.Apply();
        }
    }

    public static class MonoBehaviourExtensions
    {
        /// <summary>When the condition fails: logs the message and disables the behaviour.</summary>
        public static void Assert(this MonoBehaviour behaviour, bool condition, string message)
        {
            if (condition) return;
            Debug.LogError(behaviour.GetType().Name + " on " + behaviour.name + ": " + message, behaviour);
            behaviour.enabled = false;
        }
    }

    /// <summary>A queue kept in order: Peek and Dequeue give the item that compares greatest.</summary>
    public class SortedQueue<T>
    {
        readonly List<T> items = new List<T>();
        readonly Comparison<T> comparison;

        public SortedQueue(Comparison<T> comparison) { this.comparison = comparison; }

        public int Count { get { return items.Count; } }

        /// <summary>Puts the item in its place; unless sorted, it goes in at the back (the caller knows it is the least).</summary>
        public void Enqueue(T item, bool sorted)
        {
            int i = 0;
            if (sorted) while (i < items.Count && comparison(items[i], item) <= 0) i++;
            items.Insert(i, item);
        }

        public T Peek()
        {
            if (items.Count == 0) throw new InvalidOperationException("The queue is empty.");
            return items[items.Count - 1];
        }

        public T Dequeue()
        {
            var item = Peek();
            items.RemoveAt(items.Count - 1);
            return item;
        }

        public void Clear() { items.Clear(); }
    }
}
