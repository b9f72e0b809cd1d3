/*
 * Drives the main menu. A black overlay's alpha goes from 1 to 0 at start and back to 1 before
 * leaving. The title and options panels swap. Sliders write volumes to Prefs and the audio
 * managers. Buttons load the next scene or Credits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/**
 * Serves as the MonoBehaviour for the main menu user interface. Started after
 * the game has completed logos and introductions.
 */
public class MainMenuUI : MonoBehaviour
{
    public GameObject blackOverlay;

    public GameObject titleScreen;
    public GameObject optionsScreen;
    public GameObject sfxSlider;
    public GameObject musicSlider;

    public float totalFadeTime = 1f;

    private float fadeTimer;
    private bool fadingIn;
    private bool fadingOut;

    void Start()
    {
        StartFadeIn();

        // The sliders start at the volumes saved in Prefs.
        sfxSlider.GetComponent<Slider>().value = Prefs.SFXVolume;        
        musicSlider.GetComponent<Slider>().value = Prefs.MusicVolume;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        Fade();
    }

    void StartFadeIn()
    {
        fadingIn = true;
        fadeTimer = totalFadeTime;
    }

    void StartFadeOut()
    {
        fadingOut = true;
        fadeTimer = 0f;
    }

    /// <summary>
    /// fadeTimer divided by totalFadeTime is the overlay alpha. Fading in counts it down to 0 and
    /// fading out counts it up to totalFadeTime, each clamped at the end, where it clears its flag.
    /// With totalFadeTime 1 and a 0.25 s frame, 1 becomes 0.75, giving alpha 0.75.
    /// </summary>
    void Fade()
    {
        if (!fadingIn && !fadingOut) {
            return;
        }

        if (fadingIn)
        {
            fadeTimer -= Time.deltaTime;

            if (fadeTimer <= 0f)
            {
                fadeTimer = 0f;
                fadingIn = false;
            }
        }
        else if (fadingOut)
        {
            fadeTimer += Time.deltaTime;

            if (fadeTimer >= totalFadeTime)
            {
                fadeTimer = totalFadeTime;
                fadingOut = false;
            }
        }

        float normTime = fadeTimer / totalFadeTime;
        float alpha = Mathf.Lerp(0f, 1f, normTime);
        Color color = blackOverlay.GetComponent<Image>().color;
        color.a = alpha;
        blackOverlay.GetComponent<Image>().color = color;
    }

    /// <summary>
    /// Waits the full fade time so the overlay reaches alpha 1, clears the saved flower total, then
    /// loads the scene after this one in build order.
    /// </summary>
    IEnumerator FadeOutAndTransition()
    {
        StartFadeOut();
        yield return new WaitForSeconds(totalFadeTime);
        Prefs.TotalFlowers = 0;

        // Load next level
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void NextStage()
    {
        SFXManager.instance.Play(SFX.StageComplete4);
        StartCoroutine("FadeOutAndTransition");
    }

    public void OpenOptions()
    {
        SFXManager.instance.Play(SFX.Move1);
        titleScreen.SetActive(false);
        optionsScreen.SetActive(true);
    }

    public void TitleOptions()
    {
        SFXManager.instance.Play(SFX.Move4);
        titleScreen.SetActive(true);
        optionsScreen.SetActive(false);
    }

    /// <summary>
    /// Each volume handler reads its slider, stores the value in Prefs and passes that same value
    /// to the matching manager.
    /// </summary>
    public void ChangeSFXVolume()
    {
        Prefs.SFXVolume = sfxSlider.GetComponent<Slider>().value;

        SFXManager.instance.UpdateVolume(Prefs.SFXVolume);
    }

    public void ChangeMusicVolume()
    {
        Prefs.MusicVolume = musicSlider.GetComponent<Slider>().value;

        MusicManager.instance.UpdateVolume(Prefs.MusicVolume);
    }

    public void GoToCredits()
    {
        Prefs.TotalFlowers = 0;
        SFXManager.instance.Play(SFX.Move1);
        Application.LoadLevel("Credits");
    }

    public void TestDing()
    {
        SFXManager.instance.Play(SFX.Move4);
    }
}
