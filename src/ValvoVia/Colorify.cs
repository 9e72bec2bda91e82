/*
 * Tints the first material of a SkinnedMeshRenderer through the shader properties _PatCol,
 * _NewColor and _Range. Without isPulsating, each enable picks one random color and range; with
 * it, a coroutine swings _NewColor back and forth between two chosen colors.
 * ColorHelper.LerpOverTime reports interpolated colors into lerpTarget through UpdateLerpTarget,
 * and the coroutine copies lerpTarget into the material five times per half-cycle. OnDisable stops
 * the coroutine and clears the running flag so the next enable starts it again.
 */
using UnityEngine;
using System;
using System.Collections;

namespace ValvoVia {
	public class Colorify : MonoBehaviour {
		// (public) state
		public bool isPulsating = false;
		public float pulsateTime = 0.5f;
		public Color lerpTarget;

		// (private) state
		private bool isOkToRun = true;
		private Color origColor;
		private Color newColor;
		private SkinnedMeshRenderer meshRenderer;
		private IEnumerator coPulsate;
		private bool isRunning_CoPulsate;

		void Awake()
		{
			// The iterator is built only once, so starting it again after a stop resumes it from
			// its last yield rather than choosing new colors.
			coPulsate = CoPulsate();
			meshRenderer = GetComponent<SkinnedMeshRenderer>();
			origColor = meshRenderer.materials[0].GetColor("_PatCol");
		}

		void Start () 
		{
		}

		void OnEnable() 
		{
			if(isPulsating)
			{
				if(!isRunning_CoPulsate)
					StartCoroutine(coPulsate);
			} else {
				// Example: Random.value 0.5 is below 0.8, so a dark color is chosen; about one
				// enable in five gets a pastel one.
				if(UnityEngine.Random.value < 0.8f)
				{
					newColor = ColorHelper.RandomDarkColor();
				} else {
					newColor = ColorHelper.RandomPastelColor();
				}
				meshRenderer.materials[0].SetFloat("_Range", UnityEngine.Random.Range(0.01f, 0.25f));
				meshRenderer.materials[0].SetColor("_NewColor", newColor);
			}
		}

		void OnDisable()
		{
			StopCoroutine(coPulsate);
			isRunning_CoPulsate = false;
		}

		IEnumerator CoPulsate() 
		{
			isRunning_CoPulsate = true;
			if(UnityEngine.Random.value < 0.5f)
			{
				if(UnityEngine.Random.value < 0.3f)
				{
					origColor = new Color(1f,0.3f,0.3f,0.1f);
				}
				newColor = new Color(0.5f,0.1f,0.75f,1f);// main new target.
			} else {
				if(UnityEngine.Random.value < 0.7f)
				{
					origColor = ColorHelper.RandomPastelColor();
				}
				newColor = ColorHelper.RandomBrightColor();
			}
			meshRenderer.materials[0].SetFloat("_Range", 0.22f);
			meshRenderer.materials[0].SetColor("_NewColor", origColor);

			bool isNegativeCycle = false;
			Color from = origColor;
			while (isOkToRun)
			{
				if(meshRenderer.materials[0].HasProperty("_NewColor"))
				{
					from = meshRenderer.materials[0].GetColor("_NewColor");
				} else {
					Debug.LogWarning(meshRenderer.name);
				}

				Color to = newColor;
				// Even passes head toward origColor and odd passes toward newColor; the first pass
				// starts at origColor, which was set just above, so it only holds the color.
				if(!isNegativeCycle)
				{
					to = origColor;
				}

				int cyclesPerTime = 5;
				ColorHelper.LerpOverTime(UpdateLerpTarget, from, to, pulsateTime);
				// Example: pulsateTime 0.5 gives five scaled-time waits of 0.1 s, each followed by
				// copying the latest lerpTarget into the material.
				for(int i=0;i<cyclesPerTime;i++)
				{
				    yield return new WaitForSeconds(pulsateTime / cyclesPerTime);
					meshRenderer.materials[0].SetColor("_NewColor", lerpTarget);
				}
				yield return new WaitForSeconds(0.02f);
				isNegativeCycle = !isNegativeCycle;
			}
			isRunning_CoPulsate = false;
		}

		/// <summary>
		/// Callback for ColorHelper.LerpOverTime; it only stores the color, and the coroutine loop
		/// applies it.
		/// </summary>
		void UpdateLerpTarget(Color c)
		{
			lerpTarget = c;
		}
	}
}
