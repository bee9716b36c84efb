/*
 * Plays the splash: two coroutines started together drive it. One fades this Image in over 1.15 s,
 * plays the sound, and fades it out over another 1.15 s. The other waits 2 s, fades img1 out over
 * 1 s, then fades loadingBg to opaque black over 0.5 s and loads the MainMenu scene. Leaving out
 * frame rounding, the logo is gone at about 2.3 s and the scene loads at about 3.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashLogoAnimation : MonoBehaviour
{
    public Sprite[] sprites;
    public Image img1;
    public Image loadingBg;

    public AudioClip diamondSfx;

    private Image img;

    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
        // Starts transparent so the splash stays visible until the final fade to black.
        loadingBg.color = new Color(0,0,0,0);
        StartCoroutine("SplashCoroutine");
        // Both run at once; their timing overlaps, with no hand-off between them.
        StartCoroutine("SplashCoroutine2");
    }

    IEnumerator SplashCoroutine() {
        float startedLerpingTime = Time.time;
        float percentageComplete = 0.0f;
        while(percentageComplete < 1.0f){
            float timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 1.15f;

            img.color = Color.Lerp(new Color(1f,1f,1f,0), new Color(1f,1f,1f,1), percentageComplete);

            yield return null;
        }

        // Needs an AudioSource on this same object; the sound plays at the peak, when the image is
        // fully opaque.
        GetComponent<AudioSource>().PlayOneShot(diamondSfx);
        startedLerpingTime = Time.time;
        percentageComplete = 0.0f;
        while(percentageComplete < 1.0f){
            float timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 1.15f;

            img.color = Color.Lerp(new Color(1f,1f,1f,1),new Color(1f,1f,1f,0), percentageComplete);

            yield return null;
        }
    }

    IEnumerator SplashCoroutine2() {
        // Starts at 2 s, while the first coroutine is still fading out until about 2.3 s.
        yield return new WaitForSeconds(2f);

        float startedLerpingTime = Time.time;
        float percentageComplete = 0.0f;
        while(percentageComplete < 1.0f){
            float timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 1f;

            img1.color = Color.Lerp(new Color(1f,1f,1f,1),new Color(1f,1f,1f,0), percentageComplete);

            yield return null;
        }

        startedLerpingTime = Time.time;
        percentageComplete = 0.0f;
        while(percentageComplete < 1.0f){
            float timeSinceStarted = Time.time - startedLerpingTime;
            percentageComplete = timeSinceStarted / 0.5f;

            loadingBg.color = Color.Lerp(new Color(0,0,0,0), new Color(0,0,0,1), percentageComplete);

            yield return null;
        }

        // Loads only after loadingBg is fully black, so the cut happens on a black screen.
        SceneManager.LoadScene("MainMenu");
    }
}
