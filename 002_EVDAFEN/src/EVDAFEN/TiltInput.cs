/*
 * Turns device input into a horizontal steering value clamped to -1..1, with keyboard axis input
 * added on top. TiltInput reads the accelerometer. TouchInput overrides it to steer by which half
 * of the screen holds the most recently placed finger that is still down.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EVDAFEN {
    public class TiltInput {
        public float StandupFudgeFactor = 0.3f;

        public virtual float HorizontalAxis {
            get {
                float tilt = Input.acceleration.x;
                
                // Standup fudge factor
                if (StandupFudgeFactor < 1) {
                    if (Input.acceleration.y < 0) {
                        // When the device leans back (y below zero), the x tilt is scaled up: with
                        // the factor at 0.3, x at 0.35 and y at -1, the result is 0.35 / 0.7 =
                        // 0.5. A factor of 1 or more turns this off.
                        tilt /= (1 - StandupFudgeFactor * -Input.acceleration.y);
                    }
                }

                // Keyboard shim
                return Mathf.Clamp(tilt + Input.GetAxis("Horizontal"), -1, 1);
            }
        }
    }

    public class TouchInput : TiltInput {
        /// <summary>
        /// Finger ids that are held, newest first; only the first entry steers.
        /// </summary>
        List<int> _fingerOrder = new List<int>();
		
		public float LatestTouchValue;
        
        private void RemoveFingerId(int pFingerId) {
            for (int i = _fingerOrder.Count - 1; i >= 0; --i) {
                if (_fingerOrder[i] == pFingerId) {
                    _fingerOrder.RemoveAt(i);
                }
            }
        }
        
        /// <summary>
        /// Reading this property updates the finger order, so it must be read every frame or touch
        /// begin and end phases are missed; removing before inserting keeps one entry per finger
        /// even if it is read twice.
        /// </summary>
        public override float HorizontalAxis {
            get {
                float axis = 0f;

                for (int i = 0; i < Input.touchCount; ++i) {
                    Touch touch = Input.GetTouch(i);

                    switch (touch.phase) {
						case TouchPhase.Began:
							RemoveFingerId (touch.fingerId);
							_fingerOrder.Insert (0, touch.fingerId);
						break;
						
						case TouchPhase.Canceled:
						case TouchPhase.Ended:
							RemoveFingerId (touch.fingerId);
						break;
                    }
                }
                
                axis = 0f;
				
				if (_fingerOrder.Count > 0) {
					for (int i = 0; i < Input.touchCount; ++i) {
						if (Input.GetTouch(i).fingerId == _fingerOrder [0]) {
							if (Input.GetTouch(i).position.x < Screen.width / 2)
								axis = -1f;
							else
								axis = 1f;
							
							break;
						}
					}
				}
				
				LatestTouchValue = axis;
				axis += Input.GetAxis ("Horizontal");
                return Mathf.Clamp(axis, -1, 1);
            }
        }
    }
}
