/*
 * Loads scenes by name, either at once or after a delay run as a coroutine. SetLevelToLoad stores
 * a target that LoadLevelWithLoadingScreen loads later, so a loading scene can be shown in
 * between.
 */
using UnityEngine;
using System.Collections;

namespace ValvoVia
{

    public class LevelLoader : PersistentSingleton<LevelLoader>
    {
        string levelToLoad = string.Empty;

        public void SetLevelToLoad(string newLevelToLoad)
        {
            this.levelToLoad = newLevelToLoad;
        }

        public void LoadLevelWithLoadingScreen(float delayTime = 0.15f)
        {
            // If no target has been stored, nothing loads.
            if (this.levelToLoad != string.Empty)
            {
                // A zero or negative delay loads within the same call; the LoadingScreen scene
                // passes 0.
                if (delayTime <= 0)
                {
                    Application.LoadLevel(this.levelToLoad);
                }
                else
                {
                    StartCoroutine(CoLoadLevelWithDelay(this.levelToLoad, delayTime));
                }
            }
        }

        public void LoadLevelDirectly(string levelName, float delayTime = 0.15f)
        {
            if (delayTime <= 0)
            {
                Application.LoadLevel(levelName);
            }
            else
            {
                StartCoroutine(CoLoadLevelWithDelay(levelName, delayTime));
            }
        }

        IEnumerator CoLoadLevelWithDelay(string levelName, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            Application.LoadLevel(levelName);
        }
    }
}
