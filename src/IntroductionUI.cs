/*
 * Fades two logos by their own curves from shared frame time. After fade2Start plus fade2Duration
 * seconds it starts the menu music and loads MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/**
 * Serves as the MonoBehaviour for the introduction and logo animation interfaces.
 */
public class IntroductionUI : MonoBehaviour
{
    public AnimationCurve fadeCurve1;
    public Image logo1;
    public float fade1Start;
    public AnimationCurve fadeCurve2;
    public Image logo2;

    public float fade1Duration = 2f;
    public float fade2Start = 2f;
    public float fade2Duration = 2f;

    private float fadeLogo1;
    private float fadeLogo2;

    void Start()
    {
        // logo2's timer starts at -fade2Start, so its curve reads negative input at first. With
        // the defaults, the ratio reaches 1 at four seconds, the same moment the coroutine loads
        // the menu.
        fadeLogo2 = -fade2Start;
        StartCoroutine("Introduction");
    }

    IEnumerator Introduction()
    {
        yield return new WaitForSeconds(fade2Start);
        yield return new WaitForSeconds(fade2Duration);

        // Start the main menu music.
        MusicManager.instance.Play(Music.MainMenu);

        Application.LoadLevel("MainMenu");
    }

    void Update()
    {
        Fade();
    }

    void Fade()
    {
        fadeLogo1 += Time.deltaTime;
        fadeLogo2 += Time.deltaTime;

        float a = fadeCurve1.Evaluate(fadeLogo1 / fade1Duration);
        float b = fadeCurve2.Evaluate(fadeLogo2 / fade2Duration);

        logo1.color = new Color(1f, 1f, 1f, a);
        logo2.color = new Color(1f, 1f, 1f, b);
    }
}
