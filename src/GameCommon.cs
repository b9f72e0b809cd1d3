/*
 * Gathers the layer, tag and scene name strings as public constants in one place.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Const members are implicitly static, so they are read as GameCommon.LAYER_PIN without any
/// component instance.
/// </summary>
public class GameCommon : MonoBehaviour
{
    public const string LAYER_CUTTABLE = "Cuttable";
    public const string LAYER_UNCUTTABLE = "Uncuttable";
    public const string LAYER_PIN = "Pin";
    public const string TAG_PLAYER = "Player";
    public const string TAG_IGNORE_PLAYER_MOVEMENT = "IgnorePlayerMovement";
    public const string SCENE_CREDITS = "Credits";
    public const string SCENE_MAINMENU = "MainMenu";
    public const string SCENE_ENDING = "Ending";
}
