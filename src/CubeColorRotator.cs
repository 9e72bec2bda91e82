/*
 * Fades the renderer's material color from black to random bright or pastel targets forever,
 * waiting each fade's one-to-four-second duration before choosing the next.
 */
using UnityEngine;
using System.Collections;
using System;

public class CubeColorRotator : MonoBehaviour
{
	public Material material;

	IEnumerator Start()
	{
		material = renderer.material;
		renderer.material = material;

		Color color = Colors.Black;
		material.color = color;

		var current = color;
		while (true)
		{
			var time = UnityEngine.Random.Range (1f, 4f);
			var chance = UnityEngine.Random.value;
			var target = Colors.Black;
			// Roughly even odds: values of 0.5 and above pick a bright color.
			if(chance >= 0.5f) {
				target = ColorHelper.RandomBrightColor();
			} else {
				target = ColorHelper.RandomPastelColor();
			}

			ColorHelper.LerpOverTime(x => material.color = x, current, target, time);
			yield return new WaitForSeconds(time);
			current = target;
		}
	}

	void Update()
	{
	}
}
