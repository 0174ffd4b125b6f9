/*
 * Makes a sprite flash between two colours while the public blink flag is set, using a coroutine
 * that OnEnable starts and OnDestroy stops. While blinking, the coroutine swaps the renderer
 * colour every blinkDuration seconds; otherwise it waits once per frame and leaves the colour
 * alone. Update separately makes the sprite fully transparent whenever hideAfterDisplay is on and
 * blinking is off. Other components control it only by changing blink.
 */
#nullable disable warnings

using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SelbeRio.MathUtil
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Blinker : MonoBehaviour
    {
        public Color fullColor = Color.white;
        public Color blinkColor = new Color(1f, 1f, 1f, 0.8f);
        public bool blink = false;
        public float blinkDuration = 0.3f;
        public bool hideAfterDisplay = false;

        /// <summary>
        /// Loop condition for the coroutine; only OnDestroy clears it.
        /// </summary>
        bool blinkerActive = true;
        /// <summary>
        /// Starts true so the first OnEnable resets the colour and starts the coroutine; OnDisable
        /// sets it again so the next enable restarts the loop.
        /// </summary>
        bool needsReactivation = true;
        public SpriteRenderer blinkerRenderer;
        Coroutine mainRoutine;

        void Start()
        {
            if (blinkerRenderer == null)
                blinkerRenderer = GetComponent<SpriteRenderer>();
        }
        IEnumerator DoBlinkLogic()
        {
            while (blinkerActive)
            {
                if (blink)
                {
                    // Any colour other than fullColor, such as the clear colour set by Update,
                    // switches to fullColor first.
                    if (blinkerRenderer.color == fullColor)
                    {
                        blinkerRenderer.color = blinkColor;
                    }
                    else
                    {
                        blinkerRenderer.color = fullColor;
                    }
                    yield return new WaitForSeconds(blinkDuration);

                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        public void Update()
        {
            // Runs every frame, so while blink is false this overrides whatever colour the
            // coroutine last left.
            if (hideAfterDisplay == true && blink == false && blinkerRenderer != null)
            {
                blinkerRenderer.color = Color.clear;
            }
        }
        void OnEnable()
        {
            // OnEnable runs before Start, so the renderer is looked up here too before being used
            // below.
            if (blinkerRenderer == null)
            {
                blinkerRenderer = GetComponent<SpriteRenderer>();
            }
            if (needsReactivation)
            {
                needsReactivation = false;
                // Stops the previous coroutine handle so a restart does not leave two loops
                // toggling the colour.
                if (mainRoutine != null)
                {
                    StopCoroutine(mainRoutine);
                }
                blinkerRenderer.color = fullColor;
                mainRoutine = StartCoroutine(DoBlinkLogic());
            }
        }
        void OnDisable()
        {
            needsReactivation = true;
        }
        void OnDestroy()
        {
            blinkerActive = false;
            if (mainRoutine != null)
            {
                StopCoroutine(mainRoutine);
            }
        }
    }
}
