/*
 * Shows a muzzle flash briefly: each call randomizes scale and spin, turns the renderer on and
 * resets a 0.05-second timer that one coroutine counts down before hiding the flash.
 */
using UnityEngine;
using System.Collections;
namespace ValvoVia {
    public class MuzzleFlash : MonoBehaviour
    {
        bool isRunning_coMuzzleFlash = false;
        float timer = 0.0f;

        public void ShowMuzzleFlash()
        {
            gameObject.transform.localScale = Vector3.one * Random.Range(3.0f, 5.2f);
            gameObject.transform.Rotate(0.0f, 0.0f, Random.Range(0.0f, 90.0f));
            gameObject.renderer.enabled = true;
            timer = 0.05f;
            // While a countdown runs, repeated shots only reset the timer, so rapid fire keeps the
            // flash visible without starting extra coroutines.
            if (!isRunning_coMuzzleFlash)
            {
                StartCoroutine(coMuzzleFlash());
            }
        }

        // A disable stops the coroutine, so the flag is cleared for the next flash.
        void OnDisable()
        {
            isRunning_coMuzzleFlash = false;
        }

        public void HideMuzzleFlash()
        {
            gameObject.renderer.enabled = false;
        }

        IEnumerator coMuzzleFlash()
        {
            isRunning_coMuzzleFlash = true;
            while (timer > 0.0f)
            {
                yield return null;
                timer -= Time.deltaTime;
            }

            HideMuzzleFlash();
            isRunning_coMuzzleFlash = false;
        }
    }
}
