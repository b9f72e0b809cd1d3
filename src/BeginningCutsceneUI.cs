/*
 * Runs an opening cutscene: fades out the main-menu overlay, steps from box1 to box2 to box3 on a
 * timer, shows tapToContinue, then fades to black and loads the next scene. A single timer,
 * fadeTimer, drives every stage, clicks jump it to the next threshold, and flags make each change
 * happen once.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeginningCutsceneUI : MonoBehaviour
{
    public AnimationCurve fadeCurve;
    public Image overlay;
    public Image mainMenuOverlay;

    public TutorialBox box1;
    public TutorialBox box2;
    public TutorialBox box3;
    public TutorialBox tapToContinue;

    public float fadeBox1 = 1.0f;
    public float fadeBox2 = 2.0f;
    public float fadeBox3 = 3.0f;
    public float forceNext = 4.0f;

    public float fadeNext = 4f;
    public float fadeDuration = 1f;

    private float fadeMainOverlay = 1f;
    private float fadeMainSpeed = 0.5f;

    private float fadeTimer;
    private float fadeAmount;

    private bool canContinue;
    private bool seenBox1;
    private bool seenBox2;
    private bool seenTapToContinue;

    private void Update()
    {
        // At fadeMainSpeed 0.5 the overlay alpha drops from 1 to 0 in two seconds, then stays
        // clamped at 0.
        fadeMainOverlay -= Time.deltaTime*fadeMainSpeed;
        fadeMainOverlay = Mathf.Clamp(fadeMainOverlay, 0f, 1f);
        mainMenuOverlay.color = new Color(mainMenuOverlay.color.r, mainMenuOverlay.color.g, mainMenuOverlay.color.b, fadeMainOverlay);

        fadeTimer += Time.deltaTime;
        
        // The box1-to-box2 switch fires only while the timer is between fadeBox2 and fadeBox3. A
        // click sets it to exactly fadeBox2, so the next frame's added time triggers the switch.
        if (fadeTimer > fadeBox2 && fadeTimer < fadeBox3 && !seenBox1)
        {
            seenBox1 = true;
            box1.Close();
            box2.Open();
        }
        else if (!seenBox1 && Input.GetMouseButtonDown(0))
        {
            fadeTimer = fadeBox2;
        }

        if (fadeTimer > fadeBox3 && !seenBox2)
        {
            seenBox2 = true;
            box2.Close();
            box3.Open();
        }
        else if (seenBox1 && !seenBox2 && Input.GetMouseButtonDown(0))
        {
            fadeTimer = fadeBox3;
        }

        if (fadeTimer > fadeNext && !seenTapToContinue) {
            seenTapToContinue = true;
            tapToContinue.Open();
        }

        // Fade runs every frame once the timer passes forceNext, or after fadeNext if canContinue
        // is set. canContinue is set only by a click after box3 has opened.
        if (fadeTimer > fadeNext && canContinue)
        {
            Fade();
        }
        else if (fadeTimer > forceNext)
        {
            Fade();
        }
        else if(seenBox2 && Input.GetMouseButtonDown(0))
        {
            canContinue = true;
        }
    }

    /// <summary>
    /// Maps fadeAmount/fadeDuration through fadeCurve to the black overlay's alpha, and after
    /// fadeDuration swaps the music and loads the next scene in build order.
    /// </summary>
    private void Fade()
    {
        fadeAmount += Time.deltaTime;
        float a = fadeCurve.Evaluate(fadeAmount / fadeDuration);
        overlay.color = new Color(0f, 0f, 0f, a);

        if (fadeAmount > fadeDuration)
        {
            MusicManager.instance.Stop(Music.MainMenu);
            MusicManager.instance.Play(Music.BackgroundNature);
			Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
