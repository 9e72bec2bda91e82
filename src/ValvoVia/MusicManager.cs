using UnityEngine;

namespace ValvoVia {
	/// <summary>
	/// Starts the named Master Audio playlist ("MainMenu", "Mission", "Daytime", "Nighttime",
	/// "Daybreak") unless it is already playing.
	/// </summary>
	public class MusicManager : Singleton<MusicManager> {
		private string currentPlaylist;

		public void StartPlaylist(string playlistName) {
			if (playlistName == currentPlaylist) {
				return;
			}
			currentPlaylist = playlistName;
			MasterAudio.StartPlaylist(playlistName);
		}
	}
}
