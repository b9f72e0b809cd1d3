/*
 * An empty component that adds no behaviour beyond being a MonoBehaviour.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour {
}
