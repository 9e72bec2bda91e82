/*
 * Keeps the player's saved stats (hit points, maximum hit points, reputation and level names) and
 * applies them to the player's Killable and alive state. Init loads the stats from DataManager, or
 * uses defaults when none are saved. It then copies them onto the Killable and refreshes the
 * lifebar through PlayerManager. The hit point setters change only the stored stats, switch the
 * player between dead and alive, and stop attacks at zero. Save writes the stats back, and Load
 * replaces them with the saved copy.
 */
using UnityEngine;
using System;

namespace ValvoVia {
    public class PlayerStats : MonoBehaviour {
        public Killable playerKillable;

        /// <summary>
        /// Null until Init or Load runs; every accessor below reads it.
        /// </summary>
        private CharacterStats characterStats;

        public void Init() {
            // Load in player's stats
            characterStats = LoadCharacterStats();

            // Set up the character's hitpoints
            if (characterStats.CurrentHitpoints > 0) {
                // Saved hit points above zero are copied onto the Killable and mark the player
                // alive. Zero or less leaves the Killable's hit points as they were and marks the
                // player dead.
                playerKillable.CurrentHitPoints = characterStats.CurrentHitpoints;
                Singleton<PlayerManager>.Instance.GetPlayer().SetIsAlive(true);
            } else {
                Singleton<PlayerManager>.Instance.GetPlayer().SetIsAlive(false);
            }
            // The maximum is copied whether or not the player is alive, before the lifebar ratio
            // is drawn.
            playerKillable.maxHitPoints.Value = characterStats.MaxHitpoints;

            // Set the player's lifebar
            Singleton<PlayerManager>.Instance.RefreshUILifebar();
        }

        /// <summary>
        /// Maps reputation to a rank by the first bound it falls under: 0 or less, then below 10,
        /// 25, 50, 85 and 135. For example, 30 gives the fourth title, and 135 or more gives an
        /// empty string.
        /// </summary>
        public string GetPlayerReputationTitle() {
            // Give player a special title based on their reputation
            if (characterStats.PlayerReputation <= 0)
            {
                return "Zombie Meat";
            }
            else if (characterStats.PlayerReputation < 10)
            {
                return "Zombie Newbie";
            }
            else if (characterStats.PlayerReputation < 25)
            {
                return "Zombie Hunter";
            }
            else if (characterStats.PlayerReputation < 50)
            {
                return "Zombie Slayer";
            }
            else if (characterStats.PlayerReputation < 85)
            {
                return "Zombie Destroyer";
            }
            else if (characterStats.PlayerReputation < 135)
            {
                return "Zombie Assassin";
            }
            return String.Empty;
        }

        public virtual int GetPlayerReputation() {
            return characterStats.PlayerReputation;
        }

        public virtual void IncrementPlayerReputation() {
            characterStats.PlayerReputation++;
        }

        public virtual void IncrementPlayerReputation(int amount)
        {
            characterStats.PlayerReputation += amount;
        }

        public virtual void DecrementPlayerReputation(int amount) {
            // Reputation is floored at zero when lowered or set, but the increments above have no
            // upper bound.
            characterStats.PlayerReputation = Mathf.Max(0, characterStats.PlayerReputation - amount);
        }

        public virtual void SetPlayerReputation(int newRep) {
            characterStats.PlayerReputation = Mathf.Max(0, newRep);
        }

        public string GetLevelLastVisited() {
            return characterStats.LevelLastVisited;
        }

        public void SetLevelLastVisited(string levelName) {
            characterStats.LevelLastVisited = levelName;
        }

        public string GetLevelToLoad() {
            return characterStats.LevelToLoad;
        }

        public void SetLevelToLoad(string levelName) {
            characterStats.LevelToLoad = levelName;
        }

        public int GetCurrentHitpoints() {
            return characterStats.CurrentHitpoints;
        }
        
        public void SetCurrentHitpoints(int amount) {
			// Floors at zero. Zero marks the player dead and stops attacking, while a positive
			// amount revives only a player who was dead.
			characterStats.CurrentHitpoints = Mathf.Max(amount, 0);	

            if (characterStats.CurrentHitpoints <= 0) {
                Singleton<PlayerManager>.Instance.GetPlayer().SetIsAlive(false);
                Singleton<WeaponManager>.Instance.Attack(false);
            } else if (!Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() && amount > 0) {
            	Singleton<PlayerManager>.Instance.GetPlayer().SetIsAlive(true);
            }
        }

        public void DecrementHitpoints(int amount = 1)
        {
			// For example, 3 hit points minus 5 floors at 0, which marks the player dead.
			characterStats.CurrentHitpoints = Mathf.Max(characterStats.CurrentHitpoints - amount, 0);

			if (characterStats.CurrentHitpoints <= 0) {
				Singleton<PlayerManager>.Instance.GetPlayer().SetIsAlive(false);
                Singleton<WeaponManager>.Instance.Attack(false);
            }
        }

        public void IncrementHitpoints(int amount = 1)
        {
			// Caps at MaxHitpoints; for example, 190 plus 20 with a maximum of 200 gives 200. Any
			// positive amount revives a dead player.
			characterStats.CurrentHitpoints = Mathf.Min(characterStats.CurrentHitpoints + amount, characterStats.MaxHitpoints);

			if (!Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive() && amount > 0) {
				Singleton<PlayerManager>.Instance.GetPlayer().SetIsAlive(true);
			}
        }

        public int GetMaxHitpoints() {
            return characterStats.MaxHitpoints;
        }

        public void SetMaxHitpoints(int amount) {
            // The maximum is kept at 1 or more.
            characterStats.MaxHitpoints = Mathf.Max(amount, 1);
        }

        private CharacterStats LoadCharacterStats()
        {
            CharacterStats data = (CharacterStats)DataManager.Load("CharacterStats");
            // Without saved data the player starts at 100 of 200 hit points, with reputation 1 and
            // both level names set to the same default level.
            if (data == null)
            {
                data = new CharacterStats();
                data.CurrentHitpoints = 100;
                data.MaxHitpoints = 200;
                data.PlayerReputation = 1;
                data.LevelToLoad = "Badlands";
                data.LevelLastVisited = "Badlands";
            }

            return data;
        }

        private void Serialize() {
            // Skips saving until stats have been loaded, so nothing is written before Init or
            // Load.
            if (characterStats != null) {
                DataManager.Save("CharacterStats", characterStats);
            }
        }

        public void Save() {
            Serialize();
        }

        public void Load() {
            // Replaces the in-memory stats with the saved copy, dropping unsaved changes; the
            // Killable is not touched.
            characterStats = LoadCharacterStats();
        }

        [System.Serializable]
        private class CharacterStats {
            public CharacterStats() { 
            
            }

            public int CurrentHitpoints { get; set; }
            public int MaxHitpoints { get; set; }
            
            public int PlayerReputation { get; set; }
            public string LevelLastVisited{ get; set; }
            public string LevelToLoad { get; set; }
        }
    }
}
