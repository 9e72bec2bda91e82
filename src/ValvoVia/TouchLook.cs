/*
 * Turns this object's local rotation from one tracked touch that begins on the right half of the
 * screen. Update claims that finger, then turns each of its moves into a frame-rate-adjusted delta
 * through FixedTouchDelta. CalculateMovement scales and limits that delta into mouseHoriz and
 * mouseVert, which decay toward zero over the next frames. Each frame the result is applied as
 * pitch and yaw, and CorrectUpsideDownCamera keeps the pitch in range.
 */
using UnityEngine;

namespace ValvoVia
{
	public class TouchLook : MonoBehaviour 
	{
		public Transform TargetLookAt;
		public float Distance = 2.0f;
		public float DistanceMin = .2f;
		public float DistanceMax = 3f;
		public float DistanceSmooth = 0.05f;
		public float DistanceResumeSmooth = 0.15f;
		private float touchSensitivity = 1f;
		private float X_MouseSensitivity = 4f;
		private float Y_MouseSensitivity = 2f;
		public float MouseWheelSensitivity = 5f;
		public float X_Smooth = 0.1f; 
		public float Y_Smooth = 0.1f; 
		public float Y_MinLimit = -35f; 
		public float Y_MaxLimit = 25f;
		public float OcclusionDistanceStep = 0.25f;
		public int MaxOcclusionChecks = 5;
		public float camStartAngle = 180f;
		
		private Vector3 position = Vector3.zero; 
		private Vector3 targetPosition = Vector3.zero;
		
		private Vector3 targetEulerAngles = Vector3.zero;
		public UILabel labelYAxis;
		
		private float velX = 0.0f; 
		private float velY = 0.0f;
		private float lerpValue = 0f;
		
		private float mouseHoriz;
		private float mouseVert;
		private float mouseVelocity;
		private float mouseWheel = 0.0f;
		private float startDistance;
		private float targetDistance;
		public float velDistance = 0.0f;
		private float preOccludedDistance;		
		
		private struct ClipPlanePoints
		{
			public Vector3 UpperLeft;
			public Vector3 UpperRight;
			public Vector3 LowerLeft;
			public Vector3 LowerRight;
		}
		
		private Camera followCam;
		
		private bool isInvertX = false;
		private bool isInvertY = false;

		/// <summary>
		/// -1 means no finger is being tracked; Update sets it back to -1 when the tracked touch
		/// ends or is canceled.
		/// </summary>
		private int fingerId = -1;
		
		public bool isTouchLookEnabled = true;

		void Start()
		{
			targetEulerAngles = transform.localEulerAngles;
			isTouchLookEnabled = true;
		}

		/// <summary>
		/// Maps whole degrees to eight compass points, for example 45 to "NE" and 350 to "N";
		/// values outside 0 to 359 give an empty string.
		/// </summary>
		string GetCompassHeading (int val)
		{
			string result = string.Empty;
			if (val >= 0 && val <= 23) {
				result = "N";
			}
			if (val >= 24 && val <= 68) {
				result = "NE";
			}
			if (val >= 69 && val <= 113) {
				result = "E";
			}
			if (val >= 114 && val <= 158) {
				result = "SE";
			}
			if (val >= 159 && val <= 203) {
				result = "S";
			}
			if (val >= 204 && val <= 248) {
				result = "SW";
			}
			if (val >= 249 && val <= 293) {
				result = "W";
			}
			if (val >= 294 && val <= 338) {
				result = "NW";
			}
			if (val >= 339 && val <= 359) {
				result = "N";
			}
			return result;
		}
		
		/// <summary>
		/// Vertical motion is scaled by 2 and horizontal by 4, times touchSensitivity. With
		/// sensitivity 1, a horizontal delta of 10 gives 40, which is clamped to 12. A delta of 30
		/// gives 120, which exceeds 100 and is dropped to zero.
		/// </summary>
		private void CalculateMovement(Vector2 delta)
		{
			mouseVert = delta.y * Y_MouseSensitivity * touchSensitivity;
			mouseHoriz = delta.x * X_MouseSensitivity * touchSensitivity;
			float adjHoriz = mouseHoriz;
			
			float adjVert = mouseVert;
			
			if (float.IsNaN(adjVert)) {
				adjVert = 0f;
			}
			if (float.IsNaN(adjHoriz)) {
				adjHoriz = 0f;
			}
			
			float maxMinY = Mathf.Max((4f * touchSensitivity), 0.8f);
			float maxAbsY = 40f;
			float maxMinX = Mathf.Max((12f * touchSensitivity), 3f);
			float maxAbsX = 100f;
			if (Mathf.Abs(adjVert) > maxAbsY) {
				adjVert = 0.0f;
			}
			else if (Mathf.Abs(adjVert) > maxMinY) {
				adjVert = Mathf.Clamp(adjVert, -maxMinY, maxMinY);
			}
			if (Mathf.Abs(adjHoriz) > maxAbsX) {
				adjHoriz = 0.0f;
			}
			else if (Mathf.Abs(adjHoriz) > maxMinX) {
				adjHoriz = Mathf.Clamp(adjHoriz, -maxMinX, maxMinX);
			}
			
			mouseVert = adjVert;
			mouseHoriz = adjHoriz;
		}
		
		/// <summary>
		/// localEulerAngles.x runs from 0 to 360, so pitch is held to 320 to 360 or 0 to 60. A
		/// value of 250 becomes 320 and 100 becomes 60; roll is always reset to 0.
		/// </summary>
		void CorrectUpsideDownCamera()
		{
			float camX = transform.localEulerAngles.x;
			if (camX < 320 && camX > 180) {
				camX = 320f;
			} else if (camX > 60 && camX <= 180) {
				camX = 60f;
			}
			transform.localEulerAngles = new Vector3(camX, transform.localEulerAngles.y, 0f);

		}
		
		Vector2 FixedTouchDelta(Touch passedTouch) {
			// Rescales the touch's motion to this frame's length, so a touch sampled over 0.032 s
			// in a 0.016 s frame is halved. A zero touch deltaTime makes the ratio infinite or
			// NaN, so it falls back to 1.
			float deltaScale = Time.deltaTime / passedTouch.deltaTime;
			if(deltaScale == 0 || float.IsNaN(deltaScale) || float.IsInfinity(deltaScale)) deltaScale = 1f;
			return passedTouch.deltaPosition * deltaScale;
		}
		
		void Update()
		{
			if (!isTouchLookEnabled) {
				return;
			}
			if (Input.touches.Length > 0) {
				for (int t = 0; t < Input.touchCount; t++) {
					Touch touch = Input.GetTouch(t);
					
					// if we haven't set the appropriate finger for orbiting, check to see
					//  if this is the one (based on the fact that it is in the right half of the screen and this is the beginning of its touch)
					if (fingerId == -1) {
						// A finger is only claimed on its Began phase, so a touch already moving
						// when tracking is free is ignored.
						if ((touch.position.x > Screen.width / 2) && (touch.phase == TouchPhase.Began)) {
							fingerId = touch.fingerId;
							break;
						}
					}
					else { // yay, we are already watching a finger, so see if this is it...
						if (fingerId == touch.fingerId) {
							if (touch.phase == TouchPhase.Moved) {
								// Moving resets the decay so the new delta applies at nearly full
								// strength.
								CalculateMovement(FixedTouchDelta (touch));
								lerpValue = 0f;
							}
							// or if it has ended, mark the appopriate finger id to -1
							if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled)) {
								fingerId = -1;
							}
							break;
						}
						// just ignore it
					}
				}
			}
			
			// Decay step: lerpValue rises 0.1 per frame, so speed keeps 90%, then 72% of the first
			// frame's value, and so on, reaching zero on the tenth frame after the last move.
			lerpValue = Mathf.Min(1f,lerpValue + 0.1f);
			mouseHoriz = Mathf.Lerp(mouseHoriz,0f,lerpValue); 
			mouseVert = Mathf.Lerp(mouseVert,0f,lerpValue);

			// Vertical is negated so that an upward drag (positive y) lowers the x angle.
			transform.localEulerAngles += new Vector3 (-mouseVert, mouseHoriz, 0f);
			CorrectUpsideDownCamera ();
		}

		public void SetTouchSensitivity(float passedTouchSensitivity) {
			// Floors sensitivity at 0.1, so zero or negative input cannot freeze or invert the
			// look.
			touchSensitivity = Mathf.Max(0.1f, passedTouchSensitivity);
		}
	}
}
