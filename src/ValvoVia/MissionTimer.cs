using UnityEngine;
using System.Collections;

namespace ValvoVia
{
	/// <summary>
	/// Counts mission time down in whole seconds and reports to the objectives manager when it runs
	/// out.
	/// </summary>
	public class MissionTimer : Singleton<MissionTimer>
	{
		#region Fields

		private bool isRunning_CoTimer;
		private float timer;
		
		#endregion
		
		#region Methods
		
		public void StartTimer(float timeLength)
		{
			// Later calls are ignored while a countdown is running, so it cannot run twice in
			// parallel.
			if(!isRunning_CoTimer)
			{
				StartCoroutine(CoTimer(timeLength));
			}
		}
		
		private IEnumerator CoTimer(float timeLength)
		{
			isRunning_CoTimer = true;
			timer = timeLength;
			while(timer > 0)
			{
				// The countdown pauses while the game is over or the player is dead, but it keeps
				// polling once per second.
				if(!Singleton<ScenarioManager>.Instance.IsGameOver() && Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive())
				{
					timer = timer - 1;
					
					// Update the GUI
					Singleton<ScenarioManager>.Instance.UpdateTimerDisplay();
				}
				
				// Wait for 1 sec update timer
				yield return new WaitForSeconds(1) ;
			}
			
			// Execute when Mission Time is UP!
			if(!Singleton<ScenarioManager>.Instance.IsGameOver() && Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive())
			{
				// Only called if the timer ran out while the player was still alive and the game
				// was not over.
				Singleton<ObjectivesManager>.Instance.OnTimeUp();
			}
			isRunning_CoTimer = false;
		}
		
		public float GetTimeRemaining()
		{
			return timer;
		}
		
		public string GetFormattedTimeRemaining()
		{
			return GetFormattedTimeRemaining(timer);
		}
		
		/// <summary>
		/// Formats seconds as m:ss, e.g. 125 becomes "2:05"; fractions are truncated.
		/// </summary>
		public string GetFormattedTimeRemaining(float newTimer)
		{
			string formattedTime = ((int)(newTimer / 60)).ToString(); 		// convert s to m
			int seconds = ((int)newTimer % 60); 							// get excess seconds to create colon
			string secondsStr = seconds.ToString(); 				// toString format for excess seconds
			if(seconds < 10) secondsStr = "0" + secondsStr; 				// add a 0 for formatting if below 10 s
			return formattedTime + ":" + secondsStr; 	// put it all together
		}
		
		#endregion
	}
}
