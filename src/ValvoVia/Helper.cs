/*
 * Shared helpers: an unbiased in-place array shuffle, a copy of a colour with a new alpha, and an
 * HSV-to-RGB conversion.
 */
using UnityEngine;

namespace ValvoVia {
	public static class Helper {
		/// <summary>
		/// Shuffles the array in place (Fisher-Yates).
		/// </summary>
		public static void Shuffle<T>(T[] array) {
			for (int i = array.Length - 1; i > 0; i--) {
				// The int Random.Range excludes its maximum, so j runs from 0 to i.
				int j = Random.Range(0, i + 1);
				T temp = array[i];
				array[i] = array[j];
				array[j] = temp;
			}
		}

		public static Color ChangeAlpha(Color color, float alpha) {
			return new Color(color.r, color.g, color.b, alpha);
		}

		/// <summary>
		/// Hue in degrees (0-360), saturation and value 0-1.
		/// </summary>
		public static Color ColorFromHSV(float hue, float saturation, float value, float alpha) {
			// Wraps any hue into 0 to 360, so -30 becomes 330.
			hue = ((hue % 360f) + 360f) % 360f;
			float c = value * saturation;
			// For example, hue 90 with s = v = 1 gives c = 1 and x = 0.5, so the second band
			// yields (0.5, 1, 0).
			float x = c * (1f - Mathf.Abs((hue / 60f) % 2f - 1f));
			float m = value - c;
			float r, g, b;
			if (hue < 60f) {
				r = c; g = x; b = 0;
			} else if (hue < 120f) {
				r = x; g = c; b = 0;
			} else if (hue < 180f) {
				r = 0; g = c; b = x;
			} else if (hue < 240f) {
				r = 0; g = x; b = c;
			} else if (hue < 300f) {
				r = x; g = 0; b = c;
			} else {
				r = c; g = 0; b = x;
			}
			return new Color(r + m, g + m, b + m, alpha);
		}
	}
}
