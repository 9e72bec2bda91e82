/*
 * Starts the level load stored in LevelLoader at once when this scene starts.
 */
using UnityEngine;

namespace ValvoVia
{
    public class LoadingScreen : MonoBehaviour
    {
        void Start()
        {
            Singleton<LevelLoader>.Instance.LoadLevelWithLoadingScreen(0.0f);
        }
    }
}
