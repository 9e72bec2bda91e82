/*
 * Runs a game clock that advances once per real second, but only after LevelManager reports it is
 * initialized. From the time it derives a darkness level, which tints the ambient light, pauses or
 * resumes enemy spawners and switches day and night music. The clock and day count live in a
 * DayAndTime object that LoadDayAndTime reads and SerializeDayAndTime writes. The day count is
 * mirrored into the "Days" world variable. Init must run before any method that reads dayAndTime.
 */
using UnityEngine;
using System.Collections;

namespace ValvoVia
{
	public class DayAndTimeManager : Singleton<DayAndTimeManager>
	{
		public Light ambientLightSource;
        /// <summary>
        /// Added to the clock on each one-second tick; at 2, a 1440-unit day lasts 720 real
        /// seconds.
        /// </summary>
        public float timeMultiplier = 2.0f;
	
		DayAndTime dayAndTime;
		float darknessLevel;
        /// <summary>
        /// Darkness below this pauses spawners. Init also starts darkness at this value, which is
        /// neither 0 nor 1, so the first tick inside a dawn or dusk window plays no day or night
        /// sounds.
        /// </summary>
        float cutoffDarknessLevel = 0.5f;
		bool isInitialized;
		
        [System.Serializable]
		private class DayAndTime
		{
			public int DaysElapsed { get; set; }
			public float CurrentTime { get; set; }
		}
		
		protected override void Awake()
		{
			base.Awake();
			
			if(ambientLightSource != null)
			{
				// Kept off until the coroutine first runs after level setup; it then sets the
				// intensity and turns the light on.
				ambientLightSource.gameObject.SetActive(false);
			}
		}
	
		public void Init()
		{
			if(!isInitialized)
			{
				darknessLevel = cutoffDarknessLevel;
				dayAndTime = LoadDayAndTime();
				WorldVariableTracker.GetWorldVariable("Days").CurrentIntValue = dayAndTime.DaysElapsed;
				StartCoroutine(CoUpdateTimeDisplay());

				isInitialized = true;
			}
		}
		
		IEnumerator CoUpdateTimeDisplay()
		{	
			while(true)
			{				
				// Wait for game to load
				if(!Singleton<LevelManager>.Instance.GetIsInitialized())
				{
					yield return null;
					continue;
				}
				
	            if (!ambientLightSource.gameObject.activeSelf)
	            {
	                ambientLightSource.intensity = 0.8f;
	                ambientLightSource.gameObject.SetActive(true);
	            }
					
				IncrementTime();
				DetermineDarknessLevel();
				UpdateDayAndTimeDisplay();

				yield return new WaitForSeconds(1.0f);
			}
		}
		
		void UpdateDayAndTimeDisplay()
		{
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetDaysElapsed(dayAndTime.DaysElapsed);
			Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().SetCurrentTime(FormatTime(dayAndTime.CurrentTime));
		}
		
		// Called after a day and time event is used (i.e. someone sleeps in a bed).  Call this to
		// immediately update the days elapsed, time and darkness on the display.
		public void ApplyNewDayAndTime()
		{			
			DetermineDarknessLevel();
			UpdateDayAndTimeDisplay();
		}
		
		public void IncrementDaysElapsed(int incAmount = 1)
		{
			dayAndTime.DaysElapsed += incAmount;
			WorldVariableTracker.GetWorldVariable("Days").CurrentIntValue = dayAndTime.DaysElapsed;
		}
		
		void IncrementTime()
		{
			// Example: at 1439, adding 2 gives 1441, which wraps to 1 and raises the day count; a
			// value of exactly 1440 does not wrap.
			dayAndTime.CurrentTime += timeMultiplier;
			if(dayAndTime.CurrentTime > 1440.0f)
			{
				dayAndTime.CurrentTime -= 1440.0f;
				dayAndTime.DaysElapsed++;
				WorldVariableTracker.GetWorldVariable("Days").CurrentIntValue = dayAndTime.DaysElapsed;
			}
		}
		
		/// <summary>
		/// To be used by the HUD to display the time as the actual string it is meant to be.
		/// </summary>
		/// <param name="timeVal">Time value.</param>
		string FormatTime(float timeVal)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			// Under 60, or at 1440 and above, shows Midnight rather than 0 AM.
			if(timeVal < 60.0f || timeVal >= 1440.0f)
			{
				sb.Append("Midnight");
			}
			else if(timeVal >= 720.0f && timeVal < 780.0f)
			{
				sb.Append("Noon");
			}
			else if(timeVal < 720.0f)
			{
				sb.Append((int)timeVal / 60);
				sb.Append(" AM");
			}
			else
			{
				// From 780 to 1439, the hour mod 12 gives 1 to 11; for example, 1000 / 60 = 16 and
				// 16 % 12 = 4, so the display reads "4 PM". 12 never appears, because 720 to 779
				// reads Noon.
				sb.Append((int)timeVal / 60 % 12);
				sb.Append(" PM");
			}
			
			return sb.ToString();
		}
		
		void TriggerDayNightSounds(bool isDay)
		{
            if (Singleton<LevelManager>.Instance.IsUnderground)
            {
                return;
            }
            
            if (isDay)
			{
                if(!Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Mission"))
                {
                    Singleton<MusicManager>.Instance.StartPlaylist("Daybreak");
                }
				AudioManager.PlaySound("birdChirps");
			}
			else
			{
                if(!Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Mission"))
                {
                    Singleton<MusicManager>.Instance.StartPlaylist("Nighttime");
                }
				AudioManager.PlaySound("crickets");
			}
		}
        
        public bool IsNightTime()
        {
            // Night covers above 1140 and 0 to 360, while IsDayTime covers 420 to 1080, so the
            // dawn and dusk windows count as neither.
            return (dayAndTime.CurrentTime > 1140.0f || 
			        (dayAndTime.CurrentTime >= 0.0f && dayAndTime.CurrentTime <= 360.0f));
        }
        
        public bool IsDayTime()
        {
            return dayAndTime.CurrentTime > 420.0f && dayAndTime.CurrentTime <= 1080.0f;
        }
		
		void DetermineDarknessLevel()
		{
			if(Singleton<LevelManager>.Instance.IsUnderground)
			{
				darknessLevel = 1.0f;
				CheckToPauseSpawners();
				SetLightHue();
				return;
			}
			
			// Fully Bright
			if(dayAndTime.CurrentTime > 420.0f && dayAndTime.CurrentTime <= 1080.0f && darknessLevel > 0.0f)
			{
				darknessLevel = 0.0f;
				CheckToPauseSpawners();
			}
			
			// Fully Dark
			if((dayAndTime.CurrentTime > 1140.0f || 
			   (dayAndTime.CurrentTime >= 0.0f && dayAndTime.CurrentTime <= 360.0f)) && darknessLevel < 1.0f)
			{
				darknessLevel = 1.0f;
			}
			
			// Morning Transition
			if(dayAndTime.CurrentTime > 360.0f && dayAndTime.CurrentTime <= 420.0f && darknessLevel > 0.0f)
			{
				if(darknessLevel == 1.0f)
				{
					TriggerDayNightSounds(true);
				}

				// Lerp starts from the current darkness rather than from 1, so each tick closes a
				// share of the remaining gap. For example, at 362 from 1 the result is 1 - 2/60 ≈
				// 0.967, and t reaches 1 at 420.
				darknessLevel = Mathf.Lerp(darknessLevel, 0.0f, (dayAndTime.CurrentTime - 360.0f) / 60.0f);
				CheckToPauseSpawners();
			}
			// Evening Transition
			else if(dayAndTime.CurrentTime > 1080.0f && dayAndTime.CurrentTime <= 1140.0f && darknessLevel < 1.0f)
			{
				if(darknessLevel == 0.0f)
				{
					TriggerDayNightSounds(false);
				}

				darknessLevel = Mathf.Lerp(darknessLevel, 1.0f, (dayAndTime.CurrentTime - 1080.0f) / 60.0f);
				CheckToPauseSpawners();
			}
			
			SetLightHue();
		}
		
		void CheckToPauseSpawners()
		{
			// Spawners run only while darkness is at least 0.5; underground, where darkness is 1,
			// they are always asked to resume.
			if(darknessLevel < cutoffDarknessLevel)
			{
				Singleton<LevelManager>.Instance.PauseSpawners();
			}
			else
			{
				Singleton<LevelManager>.Instance.UnpauseSpawners();
			}
		}
		
		void SetLightHue()
		{
            // Hue runs from 420 % 360 = 60 at darkness 0 to 220 at darkness 1, and saturation runs
            // from 0 to 0.8, so full daylight is unsaturated.
            int hue = (420 - (int)(darknessLevel * 200.0f)) % 360;
			float saturation = darknessLevel * 0.8f;
			ambientLightSource.color = Helper.ColorFromHSV(hue, saturation, 1.0f, 1.0f);
		}
	
		public float GetCurrentTime()
		{
			return dayAndTime.CurrentTime;	
		}
		
		public void SetCurrentTime(float time)
		{
			dayAndTime.CurrentTime = time;
		}
		
		public int GetDaysElapsed()
		{
			return dayAndTime.DaysElapsed;
		}
		
		public void SetDaysElapsed(int days)
		{
			// Unlike IncrementDaysElapsed, this does not update the "Days" world variable.
			dayAndTime.DaysElapsed = days;
		}
		
		public float GetDarknessLevel()
		{
			return darknessLevel;
		}

		
		DayAndTime LoadDayAndTime()
        {
            DayAndTime loadedData = (DayAndTime)DataManager.Load("DayAndTime");
            if(loadedData == null)
            {
                loadedData = new DayAndTime();
                loadedData.DaysElapsed = 0;
				// With no save data, a new game starts on day 0 at 724, which displays as Noon and
				// falls in the fully bright band.
				loadedData.CurrentTime = 724.0f;
            }
            
            return loadedData;
        }
		
		void SerializeDayAndTime()
		{
			if(dayAndTime != null)
			{
				DataManager.Save("DayAndTime", dayAndTime);
			}
		}
		
        public void Save()
        {
			SerializeDayAndTime();
        }

        public void Load()
        {
         	// Replaces the clock without refreshing the HUD or the darkness; ApplyNewDayAndTime
         	// does that.
         	dayAndTime = LoadDayAndTime();
        }
	}
}
