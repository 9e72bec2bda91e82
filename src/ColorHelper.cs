/*
 * Makes random colours by drawing a hue from 0 to 360 and ranges of saturation and value,
 * converted by Helper.ColorFromHSV. The fade runs as a coroutine on one runner object, which is
 * made on first use and kept across scene loads. The coroutine calls the setter once per frame
 * with a colour interpolated by elapsed game time.
 */
using UnityEngine;
using System;
using System.Collections;
using ValvoVia;

/// <summary>
/// Random colours, and a fade that runs by itself: LerpOverTime starts it on a hidden runner object
/// and returns at once.
/// </summary>
public static class ColorHelper
{
	public static Color RandomBrightColor()
	{
		return Helper.ColorFromHSV(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0.8f, 1f), 1f, 1f);
	}

	public static Color RandomPastelColor()
	{
		return Helper.ColorFromHSV(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0.2f, 0.4f), 1f, 1f);
	}

	public static Color RandomDarkColor()
	{
		return Helper.ColorFromHSV(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0.6f, 1f), UnityEngine.Random.Range(0.15f, 0.4f), 1f);
	}

	public static void LerpOverTime(Action<Color> setter, Color from, Color to, float seconds)
	{
		Runner.Instance.StartCoroutine(CoLerp(setter, from, to, seconds));
	}

	static IEnumerator CoLerp(Action<Color> setter, Color from, Color to, float seconds)
	{
		float elapsed = 0f;
		// When seconds is 0 or less, the loop never runs and the setter gets only the final
		// colour. For example, with seconds 1 and frames of 0.4, the setter gets t = 0, 0.4 and
		// 0.8, and then exactly to.
		while (elapsed < seconds)
		{
			setter(Color.Lerp(from, to, elapsed / seconds));
			yield return null;
			elapsed += Time.deltaTime;
		}
		setter(to);
	}

	class Runner : MonoBehaviour
	{
		static Runner runner;
		public static Runner Instance
		{
			get
			{
				// This test also holds once the runner object has been destroyed, so a new runner
				// replaces it.
				if (runner == null)
				{
					GameObject go = new GameObject("ColorHelper");
					DontDestroyOnLoad(go);
					runner = go.AddComponent<Runner>();
				}
				return runner;
			}
		}
	}
}
