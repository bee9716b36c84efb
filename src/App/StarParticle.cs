/*
 * Shows a star sprite at a random spot in one of the sector rects, then fades it in, holds it and
 * fades it out before handing itself back through UIParticles.instance.Free. FadeOnce reparents
 * and places the object and restarts the fade coroutine; StopFade cancels everything without
 * calling Free. Awake must run before either, since both write the cached graphic's colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
	public class StarParticle : MonoBehaviour
	{
		public string id;

		/// <summary>
		/// Cached in Awake; every fade step only changes this Graphic's alpha, and the RGB stays
		/// white.
		/// </summary>
		private Graphic graphic;
		public float oneDirectionFadeTime = 0.1f;
		public float fadedInDelay = 0.5f;

		public List<RectTransform> sectors = new List<RectTransform>();

		void Awake()
		{
			graphic = GetComponent<Graphic>();
		}

		/// <summary>
		/// Moves into a random sector, at a random point within half its size around the sector's
		/// centre. sectors must not be empty, and Random.Range with ints excludes the
		/// upper bound, so the index is valid.
		/// </summary>
		public void FadeOnce()
		{
			var randomIndex = Random.Range(0, sectors.Count);
			var width = sectors[randomIndex].sizeDelta.x / 2;
			var height = sectors[randomIndex].sizeDelta.y / 2;
			GetComponent<RectTransform>().SetParent(sectors[randomIndex]);
			GetComponent<RectTransform>().anchoredPosition = new Vector2(Random.Range(-width, width),Random.Range(-height, height));

			// Stopping by name before starting means a second FadeOnce restarts the fade from
			// transparent instead of running two fades at once.
			StopCoroutine("FadeOnceCoroutine");
			graphic.color = new Color(1f,1f,1f,0);
			StartCoroutine("FadeOnceCoroutine");
		}
		
		public void StopFade()
		{
			GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
			graphic.color = new Color(1f,1f,1f,0);
			StopAllCoroutines();
		}

		IEnumerator FadeOnceCoroutine()
		{
			float startedLerpingTime = Time.time;
			float percentageComplete = 0.0f;
			// Color.Lerp clamps t to 0..1, so an overshoot on the last frame still gives full
			// alpha. With the defaults 0.1 and 0.5, one cycle takes about 0.1 + 0.5 + 0.1 = 0.7
			// seconds.
			while(percentageComplete < 1.0f){
				float timeSinceStarted = Time.time - startedLerpingTime;
				percentageComplete = timeSinceStarted / oneDirectionFadeTime;

				graphic.color = Color.Lerp(new Color(1f,1f,1f,0), new Color(1f,1f,1f,1), percentageComplete);

				yield return null;
			}
			yield return new WaitForSeconds(fadedInDelay);

			startedLerpingTime = Time.time;
			percentageComplete = 0.0f;
			while(percentageComplete < 1.0f){
				float timeSinceStarted = Time.time - startedLerpingTime;
				percentageComplete = timeSinceStarted / oneDirectionFadeTime;

				graphic.color = Color.Lerp(new Color(1f,1f,1f,1), new Color(1f,1f,1f,0), percentageComplete);

				yield return null;
			}
			// Runs only after the fade completes; StopFade halts the coroutine first, so this call
			// is skipped.
			UIParticles.instance.Free(this);
		}
	}
}
