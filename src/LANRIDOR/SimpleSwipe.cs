/*
 * Reports how far the pointer moved during each frame of a held press, as dx and dy multiplied by
 * the frame time. A press starts sampling, and each frame records the change in position. A
 * release switches the component off and zeroes both values, so SetIsOn(true) is needed before it
 * reacts to the next press. While it is off, dx and dy stay zero.
 */
using UnityEngine;

namespace LANRIDOR
{
    public class SimpleSwipe : MonoBehaviour
    {
        public float dx;
        public float dy;
        public bool isOn = true;
        public bool isUnscaledDeltaTime = false;

        float mouseCurrX;
        float mousePrevX;
        float mouseCurrY;
        float mousePrevY;

        bool isSampling;
        float sampleTimeLeft;
        /// <summary>
        /// Turning off also clears the stored positions and deltas, so no stale movement is
        /// reported.
        /// </summary>
        public void SetIsOn(bool b)
        {
            isOn = b;
            if (!isOn)
            {
                mouseCurrX = 0;
                mousePrevX = 0;
                mouseCurrY = 0;
                mousePrevY = 0;
                dy = 0;
                dx = 0;
            }
        }
        // Update is called once per frame
        void Update()
        {
            if (isOn)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // A large countdown keeps sampling active for the whole press; sampling stops
                    // only once sampleTimeLeft goes below zero.
                    sampleTimeLeft = 1000f;
                    isSampling = true;
                    dy = 0;
                    mouseCurrX = Input.mousePosition.x;
                    // Setting previous equal to current makes the first sampled frame report zero
                    // movement.
                    mousePrevX = mouseCurrX;
                    mouseCurrY = Input.mousePosition.y;
                    mousePrevY = mouseCurrY;
                }
                if (Input.GetMouseButtonUp(0))
                {
                    isOn = false;
                    dy = 0;
                    dx = 0;
                }

                if (sampleTimeLeft < 0)
                {
                    sampleTimeLeft = 0;
                    isSampling = false;
                }
                else
                {
                    if (isUnscaledDeltaTime)
                        sampleTimeLeft -= Time.unscaledDeltaTime;
                    else
                        sampleTimeLeft -= Time.deltaTime;

                    if (isSampling)
                    {
                        mousePrevX = mouseCurrX;
                        mouseCurrX = Input.mousePosition.x;
                        dx = mouseCurrX - mousePrevX;
                        mousePrevY = mouseCurrY;
                        mouseCurrY = Input.mousePosition.y;
                        dy = mouseCurrY - mousePrevY;

                    }
                }
                // The pixel delta becomes pixels times seconds: a 10-pixel move in a 0.02 s frame
                // gives dx = 0.2.
                if (isUnscaledDeltaTime)
                {
                    dx *= Time.unscaledDeltaTime;
                    dy *= Time.unscaledDeltaTime;
                }
                else
                {
                    dx *= Time.deltaTime;
                    dy *= Time.deltaTime;
                }
            }
            else
            {
                dx = 0;
                dy = 0;
            }
        }
    }
}
