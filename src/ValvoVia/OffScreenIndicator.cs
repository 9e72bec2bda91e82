/*
 * Points an arrow image toward a world target while that target is off screen. SetTarget stores
 * the target and starts a single polling coroutine. Every 0.05 seconds the coroutine projects the
 * target through Camera.main. It hides the arrow when the target is in front of the camera and
 * inside the screen. Otherwise it places the arrow on a rectangle around the center and rotates it
 * toward the target. Setting the target to null hides the arrow and ends the coroutine on its next
 * tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    public class OffScreenIndicator : Singleton<OffScreenIndicator>
    {
        public Image imageOffScreenIndicator;

        private GameObject targetGameObject;

        private bool isRunning_CoUpdateIndicator;

        /// <summary>
        /// Starts hidden and with no target, so nothing shows until SetTarget is given an object.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            isRunning_CoUpdateIndicator = false;
            targetGameObject = null;
            imageOffScreenIndicator.gameObject.SetActive(false);
        }

        /// <summary>
        /// Deactivating the object stops its coroutines, so the flag is cleared to let SetTarget
        /// start a new one.
        /// </summary>
        private void OnDisable()
        {
            isRunning_CoUpdateIndicator = false;
        }

        private IEnumerator CoUpdateIndicator()
        {
            isRunning_CoUpdateIndicator = true;
            while (true)
            {
                if (targetGameObject != null)
                {
                    if (!imageOffScreenIndicator.gameObject.activeSelf) imageOffScreenIndicator.gameObject.SetActive(true);

                    Vector3 screenPos = Camera.main.WorldToScreenPoint(targetGameObject.transform.position);
                    if (screenPos.z > 0 && screenPos.x > 0 && screenPos.x < Screen.width && screenPos.y > 0 && screenPos.y < Screen.height)
                    {
                        imageOffScreenIndicator.gameObject.SetActive(false);
                    }
                    else
                    {
                        imageOffScreenIndicator.gameObject.SetActive(true);

                        // A point behind the camera has negative z, and the whole vector is
                        // negated before use.
                        if (screenPos.z < 0)
                        {
                            screenPos *= -1;
                        }

                        Vector3 screenCenter = new Vector3(Screen.width ,Screen.height, 0) / 2;

                        screenPos -= screenCenter;

                        float angle = Mathf.Atan2(screenPos.y, screenPos.x);
                        // The angle is shifted by -90 degrees so that 0 means straight up, and it
                        // is reused for the arrow's rotation.
                        angle -= 90 * Mathf.Deg2Rad;

                        float cos = Mathf.Cos(angle);
                        float sin = Mathf.Sin(angle);
                        screenPos = screenCenter + new Vector3(sin * 150, cos * 150, 0);

                        // m is the slope used to place the point on the rectangle. When sin is 0,
                        // float division gives infinity and the x terms below become 0.
                        float m = cos / sin;

                        // The rectangle spans half the screen: for 1920x1080, center is (960,540)
                        // and bounds are (480,270).
                        Vector3 screenBounds = screenCenter * 0.5f;

                        // The point is first put on the top or bottom edge, then moved to a side
                        // edge if its x lies beyond the bounds.
                        if (cos > 0)
                        {
                            screenPos = new Vector3(screenBounds.y / m, screenBounds.y, 0);
                        }
                        else
                        {
                            screenPos = new Vector3(-screenBounds.y / m, -screenBounds.y, 0);
                        }

                        if (screenPos.x > screenBounds.x)
                        {
                            screenPos = new Vector3(screenBounds.x, screenBounds.x * m, 0);
                        }
                        else if (screenPos.x < -screenBounds.x)
                        {
                            screenPos = new Vector3(-screenBounds.x, -screenBounds.x * m, 0);
                        }
                        
                        screenPos += screenCenter;

                        // Example for a target straight up on 1920x1080: angle 0, cos 1 and m
                        // infinite give the point (0,270), plus the center (960,810).
                        // localPosition becomes (0,330) and rotation 0.
                        imageOffScreenIndicator.transform.localPosition = new Vector3(Screen.width / 2 - screenPos.x, screenPos.y - Screen.width / 4, 0);
                        imageOffScreenIndicator.transform.localRotation = Quaternion.Euler(0, 0, angle * Mathf.Rad2Deg);
                    }
                }
                else
                {
                    imageOffScreenIndicator.gameObject.SetActive(false);
                    break;
                }

                yield return new WaitForSeconds(0.05f);
            }

            isRunning_CoUpdateIndicator = false;
        }

        public void SetTarget(GameObject target)
        {
            targetGameObject = target;

            // Starting only when no coroutine runs keeps a single poller, and a new target set
            // while it runs is used on its next tick.
            if (targetGameObject != null && !isRunning_CoUpdateIndicator)
            {
                StartCoroutine(CoUpdateIndicator());
            }
        }
    }
}
