/*
 * Plays the ending: switches to the menu music, drives a white overlay's alpha through fadeCurve,
 * and loads Credits once the fade is complete and the coroutine has allowed continuing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EndingUI : MonoBehaviour
{
    public AnimationCurve fadeCurve;
    public Image backgroundOverlay;
    public GameObject tapToContinue;

    public float fadeStart = 2f;
    public float fadeDuration = 2f;

    private float fadeAmount;
    private bool canContinue;
    private bool startFading;

	// Use this for initialization
	void Start ()
    {
        // A negative start delays the fade. With fadeStart 2, fadeAmount climbs from -2 and
        // reaches zero after two seconds.
        fadeAmount = -fadeStart;

        // Change music.
        MusicManager.instance.Stop(Music.BackgroundNature);
        MusicManager.instance.Play(Music.MainMenu);

        StartCoroutine("CreditsSequence");
	}

    IEnumerator CreditsSequence()
    {
        yield return new WaitForSeconds(fadeStart);
        yield return new WaitForSeconds(fadeDuration);
        canContinue = true;
        tapToContinue.GetComponent<TutorialBox>().Open();
    }
	
	// Update is called once per frame
	void Update ()
    {
        Fade();

        if (canContinue && fadeAmount >= fadeDuration) {
            Application.LoadLevel("Credits");
        }
	}

    void Fade()
    {
        fadeAmount += Time.deltaTime;

        // From zero on, fadeAmount is pinned at zero each frame until a click. After that it grows
        // every frame toward fadeDuration.
        if (fadeAmount >= 0f) {
            if (Input.GetMouseButtonDown(0)) {
                startFading = true;
            }

            if (!startFading) {
                fadeAmount = 0f;
            }
        }

        float a = fadeCurve.Evaluate(fadeAmount / fadeDuration);
        backgroundOverlay.color = new Color(1f, 1f, 1f, a);
    }
}
