/*
 * Plays a fixed named sound through AudioManager on SoundChime.
 */
using UnityEngine;

namespace ValvoVia
{
	public class UIAudio : MonoBehaviour 
	{
		public UIAudio()
		{
		}
		
		public void SoundChime()
		{
			AudioManager.PlaySound("GlassHitScroll6");
		}
	}
}
