using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace App {
    /// <summary>
    /// Fades element in and out continuously or just once, depending on <see cref="fadeOnEnable"/>
    /// </summary>
    public class Fade : MonoBehaviour {

        /// <summary>
        /// If true: fade in, pause, fade out, repeat while enabled
        /// If false: fades only when <see cref="FadeOnce"/> is called
        /// </summary>
        public bool fadeOnEnable;

        /// <summary>
        /// Component the script is attached to. It must inherit from "Graphic"
        /// </summary>
        private Graphic graphic;

        /// <summary>
        /// Duration of fade in/fade out
        /// </summary>
        public float oneDirectionFadeTime = 0.1f;

        /// <summary>
        /// How long it should stay faded in during the fading process
        /// </summary>
        public float fadedInDelay = 0.5f;

        /// <summary>
        /// Requires a Graphic on the same object; without one, every colour assignment below
        /// throws.
        /// </summary>
        private void Awake () {
            graphic = GetComponent<Graphic> ();
        }
        private void OnEnable () {
            if (fadeOnEnable) {
                // Stops any running loop before restarting, so re-enabling never runs two loops
                // that fight over alpha.
                StopCoroutine ("FadeContinousCoroutine");
                // Starts fully transparent so the fade in begins from invisible even if it was
                // disabled mid-fade.
                graphic.color = new Color (1, 1, 1, 0);
                StartCoroutine ("FadeContinousCoroutine");
            }
        }
        private void OnDisable () {
            if (fadeOnEnable) {
                StopCoroutine ("FadeContinousCoroutine");
            }
        }

        /// <summary>
        /// Fades in, faded in time remains, fades out
        /// </summary>
        public void FadeOnce () {
            StopCoroutine ("FadeOnceCoroutine");
            // Restarting resets alpha to 0, so calling again mid-fade restarts from invisible
            // rather than stacking.
            graphic.color = new Color (1, 1, 1, 0);
            StartCoroutine ("FadeOnceCoroutine");
        }

        /// <summary>
        /// Coroutine for fade once mode
        /// </summary>
        IEnumerator FadeOnceCoroutine () {
            float startedLerpingTime = Time.time;
            float percentageComplete = 0;

            while (percentageComplete < 1) {
                float timeSinceStarted = Time.time - startedLerpingTime;
                // The ratio exceeds 1 on the last frame, and Color.Lerp clamps it, so the end
                // colour is exact. A fade time of zero divides to infinity or NaN, then ends on
                // the first frame or loops forever.
                percentageComplete = timeSinceStarted / oneDirectionFadeTime;

                // Always forces white; any tint set on the Graphic is replaced.
                graphic.color = Color.Lerp (new Color (1, 1, 1, 0), new Color (1, 1, 1, 1), percentageComplete);
                yield return null;
            }
            yield return new WaitForSeconds (fadedInDelay);

            startedLerpingTime = Time.time;
            percentageComplete = 0;

            while (percentageComplete < 1) {
                float timeSinceStarted = Time.time - startedLerpingTime;
                percentageComplete = timeSinceStarted / oneDirectionFadeTime;

                graphic.color = Color.Lerp (new Color (1, 1, 1, 1), new Color (1, 1, 1, 0), percentageComplete);

                yield return null;
            }
        }
        /// <summary>
        /// Coroutine for continuous fade mode
        /// </summary>
        IEnumerator FadeContinousCoroutine () {
            float startedLerpingTime = Time.time;
            float percentageComplete = 0;

            while (percentageComplete < 1) {
                float timeSinceStarted = Time.time - startedLerpingTime;
                percentageComplete = timeSinceStarted / oneDirectionFadeTime;

                graphic.color = Color.Lerp (new Color (1, 1, 1, 0), new Color (1, 1, 1, 1), percentageComplete);
                yield return null;
            }
            yield return new WaitForSeconds (fadedInDelay);

            startedLerpingTime = Time.time;
            percentageComplete = 0;

            while (percentageComplete < 1) {
                float timeSinceStarted = Time.time - startedLerpingTime;
                percentageComplete = timeSinceStarted / oneDirectionFadeTime;

                graphic.color = Color.Lerp (new Color (1, 1, 1, 1), new Color (1, 1, 1, 0), percentageComplete);

                yield return null;
            }
            // Starts a fresh copy instead of looping in place; OnDisable stops it by name, and
            // Unity also stops coroutines when the object is disabled.
            StartCoroutine ("FadeContinousCoroutine");
        }
    }
}
