/*
 * Holds the references for one special event day tile: normal and collected background sprites, a
 * selected highlight, a tick, two texts and the soft and hard coin sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialEventDayPanel : MonoBehaviour {

    public Image normalBackground;
    public Sprite normalBackgroundSprite;
    public Sprite collectedBackgroundSprite;
    public Image selectedBackground;
    public Image tick;
    public Text topText;
    public Text bottomText;
    public Image currency;
    public Sprite softCoin;
    public Sprite hardCoin;
}
