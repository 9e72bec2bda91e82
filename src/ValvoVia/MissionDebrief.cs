/*
 * Shows the outcome of the mission just played and keeps the player's shooting record. Start loads
 * the current mission through MissionManager and reads the last result, shot counts and career
 * totals from SIS.DBManager player data. It fills the labels and paints the mission and
 * last-mission labels red on anything but "SUCCESS". CalculateMarksmanshipRating runs inside Start
 * and writes the career hit ratio and rating back to player data. ReturnToMenu relies on the
 * fields Start set: it records a checkpoint, prepends this mission to the stored last-five
 * history, clears singletons and loads the menu scene.
 */
using SIS;
using UnityEngine;

namespace ValvoVia
{
public class MissionDebrief : MonoBehaviour {

	public UILabel labelMissionType;
	public UILabel labelTerrain;	
	public UILabel labelReputationGain;
	public UILabel labelResistance;
	public UILabel labelMissionDuration;
	public UILabel labelReward;
	public UILabel labelSuccess;
	public UILabel labelFailure;

	public UILabel labelLastShots;
	public UILabel labelLastHits;
	public UILabel labelLastPercent;
	public UILabel labelLastKills;
	public UILabel labelLastHeadShots;

	public UILabel labelCareerShots;
	public UILabel labelCareerHits;
	public UILabel labelCareerPercent;
	public UILabel labelCareerKills;
	public UILabel labelCareerHeadShots;

	public UILabel labelMarksmanship;
	public UILabel labelTotalCareerMission;
	public UILabel labelTotalCareerSuccess;
	public UILabel labelTotalCareerFailure;
	public UILabel labelCurrentReputation;

	public GameObject last5GameObject;
	public UILabel labelLast5Results;
	public UILabel labelLast5Shots;
	public UILabel labelLast5Hits;
	public UILabel labelLast5Percent;
	public UILabel labelLast5Kills;
	public UILabel labelLast5HeadShots;

	string lastResult;
	int lastShots;
	int lastHits;
	int lastKills;
	int lastHeadShots;
	string lastFormattedPercent;

	int careerShots;
	int careerHits;
	float careerPercent;
	string careerFormattedPercent;
	MarksmanshipRating careerMarksmanshipRating;

	string savedLast5Results;
	string savedLast5Shots;
	string savedLast5Hits;
	string savedLast5FormattedPercent;
	string savedLast5Kills;
	string savedLast5HeadShots;

	/// <summary>
	/// When no history is saved, Start reloads none of the other series, so they stay the empty
	/// strings set here.
	/// </summary>
	void Awake ()
	{
		savedLast5Results = string.Empty;
		savedLast5Shots = string.Empty;
		savedLast5Hits = string.Empty;
		savedLast5FormattedPercent = string.Empty;
		savedLast5Kills = string.Empty;
		savedLast5HeadShots = string.Empty;
	}

	void Start ()
	{
		Singleton<MissionManager>.Instance.LoadCurrentMission();
		lastResult = (string)SIS.DBManager.GetPlayerData("LastResult");
		// Any value other than "SUCCESS" counts as a failure, here and in ReturnToMenu.
		if (lastResult.Equals("SUCCESS")) {
			NGUITools.SetActive(labelSuccess.gameObject, true);
			NGUITools.SetActive(labelFailure.gameObject, false);
		} else {
			NGUITools.SetActive(labelSuccess.gameObject, false);
			NGUITools.SetActive(labelFailure.gameObject, true);
			labelMissionType.color = Color.red;
			labelTerrain.color = Color.red;
			labelReputationGain.color = Color.red;
			labelResistance.color = Color.red;
			labelMissionDuration.color = Color.red;
			labelReward.color = Color.red;
			labelLastShots.color = Color.red;
			labelLastHits.color = Color.red;
			labelLastPercent.color = Color.red;
			labelLastKills.color = Color.red;
			labelLastHeadShots.color = Color.red;
		}
		labelMissionType.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionType.ToString();
		labelTerrain.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisTerrainType.ToString();
		labelReputationGain.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisReputationGain.ToString();
		labelResistance.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisResistance.ToString();
		// Duration is stored in seconds, and integer division shows whole minutes, e.g. 480 shows
		// "8 Min".
		labelMissionDuration.text = Singleton<MissionManager>.Instance.GetCurrentMission().thisMissionDuration / 60 + " Min";
		labelReward.text = "$" + Singleton<MissionManager>.Instance.GetCurrentMission().thisReward.ToString();

		lastShots = SIS.DBManager.GetPlayerData("LastShots").AsInt;
		lastHits = SIS.DBManager.GetPlayerData("LastHits").AsInt;
		lastKills = SIS.DBManager.GetPlayerData("LastKills").AsInt;
		lastHeadShots = SIS.DBManager.GetPlayerData("LastHeadShots").AsInt;
		lastFormattedPercent = (string)SIS.DBManager.GetPlayerData("LastFormattedPercent");
		labelLastShots.text = lastShots.ToString();
		labelLastHits.text = lastHits.ToString();
		labelLastKills.text = lastKills.ToString();
		labelLastHeadShots.text = lastHeadShots.ToString();
		labelLastPercent.text = lastFormattedPercent;

		// Must run before the career labels below, since it sets careerShots, careerHits and
		// careerFormattedPercent.
		CalculateMarksmanshipRating();

		labelCareerShots.text = careerShots.ToString();
		labelCareerHits.text = careerHits.ToString();
		labelCareerKills.text = (string)SIS.DBManager.GetPlayerData("CareerKills");
		labelCareerHeadShots.text = (string)SIS.DBManager.GetPlayerData("CareerHeadShots");
		labelCareerPercent.text = careerFormattedPercent;

		// An Unrated player, with 500 shots or fewer, keeps the label text set in the scene.
		if (careerMarksmanshipRating != MarksmanshipRating.Unrated) {
			labelMarksmanship.text = careerMarksmanshipRating.ToString();
		}
		int numSuccessfulMissions = SIS.DBManager.GetPlayerData("NumSuccessfulMissions").AsInt;
		labelTotalCareerSuccess.text = numSuccessfulMissions.ToString();
		int numFailedMissions = SIS.DBManager.GetPlayerData("NumFailedMissions").AsInt;
		labelTotalCareerFailure.text = numFailedMissions.ToString();
		labelTotalCareerMission.text = (numSuccessfulMissions + numFailedMissions).ToString();
		labelCurrentReputation.text = (string)SIS.DBManager.GetPlayerData("PlayerReputation");

		// load last5 results
		savedLast5Results = (string)SIS.DBManager.GetPlayerData("Last5Results");
		// A missing Last5Results hides the history panel and leaves the other series unread.
		if (savedLast5Results == null) {
			NGUITools.SetActive(last5GameObject, false);
		} else {
			savedLast5Shots = (string)SIS.DBManager.GetPlayerData("Last5Shots");
			savedLast5Hits = (string)SIS.DBManager.GetPlayerData("Last5Hits");
			savedLast5FormattedPercent = (string)SIS.DBManager.GetPlayerData("Last5Percent");
			savedLast5Kills = (string)SIS.DBManager.GetPlayerData("Last5Kills");
			savedLast5HeadShots = (string)SIS.DBManager.GetPlayerData("Last5HeadShots");
			// Entries are stored newest first and joined by ':', so replacing the colon stacks
			// them one per line.
			labelLast5Results.text = savedLast5Results.Replace(":", "\n");
			labelLast5Shots.text = savedLast5Shots.Replace(":", "\n");
			labelLast5Hits.text = savedLast5Hits.Replace(":", "\n");
			labelLast5Percent.text = savedLast5FormattedPercent.Replace(":", "\n");
			labelLast5Kills.text = savedLast5Kills.Replace(":", "\n");
			labelLast5HeadShots.text = savedLast5HeadShots.Replace(":", "\n");
		}
	}

	/// <summary>
	/// Computes hits over shots, or 0 with no shots, and persists both the ratio and the rating as
	/// player data. A rating needs more than 500 shots: 600 shots with 180 hits gives 0.3, rated
	/// Sharpshooter and shown as "30.0%".
	/// </summary>
	private void CalculateMarksmanshipRating()
	{
		careerShots = SIS.DBManager.GetPlayerData("CareerShots").AsInt;
		careerHits = SIS.DBManager.GetPlayerData("CareerHits").AsInt;
		labelCareerPercent.text = (string)SIS.DBManager.GetPlayerData("CareerPercent");
		careerPercent = careerShots > 0 ? (float)careerHits / careerShots : 0.0f;
		SIS.DBManager.SetPlayerData("CareerPercent", new SimpleJSON.JSONData(careerPercent));
		if (careerShots > 500) {
			if (careerPercent >= .4f) {
				careerMarksmanshipRating = MarksmanshipRating.Expert;
			} else if (careerPercent >= .25f) {
				careerMarksmanshipRating = MarksmanshipRating.Sharpshooter;
			} else if (careerPercent >= .15f) {
				careerMarksmanshipRating = MarksmanshipRating.Marksman;
			} else {
				careerMarksmanshipRating = MarksmanshipRating.Unqualified;
			}
		} else {
			careerMarksmanshipRating = MarksmanshipRating.Unrated;
		}
		SIS.DBManager.SetPlayerData("MarksmanshipRating", new SimpleJSON.JSONData((int)careerMarksmanshipRating));
		careerFormattedPercent = string.Format("{0:0.0}", careerPercent*100) + "%";
	}

	/// <summary>
	/// Drops the oldest entry once the string holds five or more entries (four or more ':'
	/// separators), so prepending the new mission keeps five: "a:b:c:d:e" becomes "a:b:c:d". Null,
	/// empty and shorter strings come back unchanged.
	/// </summary>
	private string CutOffTail(string savedLast5String)
	{
		string cutOffString = savedLast5String;
		if (cutOffString != null && cutOffString.Length > 0) {
			string[] strings = cutOffString.Split(':');
			int separatorCount = strings.Length - 1;
			if (separatorCount >= 4) {
				int lastIndex = cutOffString.LastIndexOf(":");
				if (lastIndex > 0) {
					cutOffString = cutOffString.Substring(0, lastIndex);
				}
			}
		}
		return cutOffString;
	}

	private void SerializeLast5Missions()
	{
		savedLast5Results = CutOffTail(savedLast5Results);
		savedLast5Shots = CutOffTail(savedLast5Shots);
		savedLast5Hits = CutOffTail(savedLast5Hits);
		savedLast5Kills = CutOffTail(savedLast5Kills);
		savedLast5HeadShots = CutOffTail(savedLast5HeadShots);
		savedLast5FormattedPercent = CutOffTail(savedLast5FormattedPercent);
		string separatorString = ":";
		// Whether to join with ':' is decided from the results series alone and applied to all
		// six, so the series stay aligned entry for entry.
		if (savedLast5Results == null || savedLast5Results.Length <= 0) {
			separatorString = string.Empty;
		}
		SIS.DBManager.SetPlayerData("Last5Results", new SimpleJSON.JSONData(lastResult + separatorString + savedLast5Results));
		SIS.DBManager.SetPlayerData("Last5Shots", new SimpleJSON.JSONData(lastShots + separatorString + savedLast5Shots));
		SIS.DBManager.SetPlayerData("Last5Hits", new SimpleJSON.JSONData(lastHits + separatorString + savedLast5Hits));
		SIS.DBManager.SetPlayerData("Last5Kills", new SimpleJSON.JSONData(lastKills + separatorString + savedLast5Kills));
		SIS.DBManager.SetPlayerData("Last5HeadShots", new SimpleJSON.JSONData(lastHeadShots + separatorString + savedLast5HeadShots));
		SIS.DBManager.SetPlayerData("Last5Percent", new SimpleJSON.JSONData(lastFormattedPercent + separatorString + savedLast5FormattedPercent));
	}

	public void SoundChime()
	{
		AudioManager.PlaySound("GlassHitScroll6");
	}

	/// <summary>
	/// Needs Start to have set lastResult and the last-mission fields. History is written before
	/// singletons are cleared and the scene changes.
	/// </summary>
	public void ReturnToMenu()
	{
		SoundChime();
		if (lastResult.Equals("SUCCESS")) {
			SIS.DBManager.SetPlayerData("LastCheckpoint", new SimpleJSON.JSONData("MissionSuccess"));
		} else {
			SIS.DBManager.SetPlayerData("LastCheckpoint", new SimpleJSON.JSONData("MissionFailure"));
		}
		SerializeLast5Missions();
		LeavingSceneCleanup();
		Application.LoadLevel("LoadingMainMenu");
	}

	private void LeavingSceneCleanup()
	{
		// clear singletons
		SingletonClearer.ClearSingletons();
	}
}
}
