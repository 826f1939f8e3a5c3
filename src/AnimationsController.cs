/*
 * Holds a shared angry-hands curve, its height and two speeds, which ClientController reads
 * through the static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationsController : MonoBehaviour
{
    public static AnimationsController instance;
    public AnimationCurve angryHands;
    public float angryHandsScaler;
    public float angryHandsTimeScaler, veryAngryHandsTimeScaler;

    void Awake()
    {
        instance = this;
    }
}
