/*
 * Drives a chef character's sprites: pulsing fire, timed face expressions, eye blinking,
 * alternating arm taps, skins and a locked look. HappyFace and SadFace set a one-second timer, and
 * Update counts it down before calling ResetExpression to restore the neutral or on-fire face.
 * Blinking runs only while that timer is negative. ActivateFire stores the fire flag that
 * ResetExpression and HappyFace read to choose the mouth and which eye set is visible. Arm poses
 * come from two marker transforms converted into the arms' parent space, with arms[0] mirrored on
 * X.
 */
using UnityEngine;

public class ChefController : MonoBehaviour
{
    /// <summary>
    /// Compared with the active scenario in Blink and used as the array slot for unlock state and
    /// price in SetLocked, so it must be a valid slot before SetLocked(true) runs.
    /// </summary>
    public int index = -1;

    [Header("References")]
    public SpriteRenderer[] normalEyes;
    public SpriteRenderer normalMouth;
    public SpriteRenderer[] fireEyes;
    public SpriteRenderer[] lockedRenderers;
    public SpriteRenderer lockRenderer;
    public GameObject[] fire;
    public SpriteRenderer skinBack;
    public SpriteRenderer skinBody;
    public SpriteRenderer[] skinArms;
    public SpriteRenderer skinFront;
    public SpriteRenderer skinBehindEyes;
    public SpriteRenderer[] kigurumiHide;

    [Header("Sprites")]
    public Sprite normalMouthSprite;
    public Sprite openHappyMouthSprite;
    public Sprite openOnFireMouthSprite;

    public Sprite normalEyesSprite;
    public Sprite closedHappyEyesSprite;
    public Sprite closedArrowEyesSprite;

    public Sprite closedAngryMouth;

    public float fireSpeed;

    [Header("Arms")]
    public SpriteRenderer[] armsRend;
    public Transform[] arms;

    public Transform armIdlePosition;
    public Transform armUpPosition;
    /// <summary>
    /// Flips on every Tap so the two arms take turns being raised.
    /// </summary>
    private bool armAlternator;

    [Header("Others")]
    public SpriteRenderer notification;
    /// <summary>
    /// Lowest Y scale the flames shrink to from 1.08; the default 0.86 gives a swing of 0.22.
    /// </summary>
    public float fireEndScale = 0.86f;

    private bool onFire;
    public CharacterPart[] extraParts;

    /// <summary>
    /// Length of one blink in seconds; progBlink counts down from this to zero.
    /// </summary>
    const float maxProgBlink = 0.1f;
    float progBlink = 0f;
    bool blink = false;
    /// <summary>
    /// Set after a quick double blink so a second one can't follow straight away.
    /// </summary>
    bool lastDouble;

    /// <summary>
    /// Lets the chef blink even when its index is not the active scenario.
    /// </summary>
    bool forceScenario;

    #region Arms Position
    /// <summary>
    /// Both helpers convert the marker's world position through arms[0]'s parent, so both arms are
    /// treated as sharing that parent; mirroring negates X for the other side.
    /// </summary>
    Vector3 GetArmIdlePosition(bool _mirrored = false)
    {
        Vector3 global = armIdlePosition.position;
        Vector3 local = arms[0].parent.worldToLocalMatrix.MultiplyPoint(global);
        if (_mirrored)
        {
            local.x *= -1f;
        }
        return local;
    }
    Vector3 GetArmUpPosition(bool _mirrored = false)
    {
        Vector3 global = armUpPosition.position;
        Vector3 local = arms[0].parent.worldToLocalMatrix.MultiplyPoint(global);
        if (_mirrored)
        {
            local.x *= -1f;
        }
        return local;
    }
    #endregion
    /// <summary>
    /// Setting nextBlink to -1 makes Blink draw a fresh random delay on its next active frame.
    /// </summary>
    public void SetBlink(bool _active, bool _forceScenario = false)
    {
        blink = _active;
        nextBlink = -1f;
        forceScenario = _forceScenario;
    }

    private void Update()
    {
        // PingPong yields 0 to 1 and back, so Y scale runs between 1.08 and fireEndScale; at 0.5
        // with the default, Y = 1.08 - 0.5 * 0.22 = 0.97.
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].transform.localScale = new Vector3(
                fire[i].transform.localScale.x, 
                1.08f - Mathf.PingPong(Time.timeSinceLevelLoad * fireSpeed, 1f) * (1.08f - fireEndScale),
                fire[i].transform.localScale.z);
        }

        // Only positive after HappyFace or SadFace; once it drops below zero the face resets once,
        // and it then stays negative, so no further reset happens.
        if(timer > 0f)
        {
            timer -= Time.deltaTime;
            if(timer < 0f)
            {
                ResetExpression();
            }
        }

        Blink();
    }

    /// <summary>
    /// A negative value means no timed expression is showing.
    /// </summary>
    float timer = -1f;
    float nextBlink = -1f;

    private void Blink()
    {
        // Blinks only when enabled, with no timed expression, when this chef is the active
        // scenario or forced, and while the main menu is not being dragged.
        bool currentBlink = blink && timer < 0f && (index == GeneralStats.actualScenario.content || forceScenario) && !MainMenuController.instance.dragging;

        if (currentBlink)
        {
            if(nextBlink < 0f)
            {
                // The first blink comes after 0.5 to 3 seconds.
                nextBlink = Random.Range(.5f, 3f);
            }

            nextBlink -= Time.deltaTime;
            if(nextBlink <= 0f)
            {
                // 30% chance of a quick second blink 0.2 seconds later, never two doubles in a
                // row.
                if(Random.value < .3f && !lastDouble)
                {
                    nextBlink = .2f;
                    lastDouble = true;
                }
                else
                {
                    lastDouble = false;
                    nextBlink = Random.Range(2f, 4f);
                }

                // Starts a new blink by refilling the countdown.
                progBlink = maxProgBlink;
            }
        }
        else
        {
            // Clearing both values means the next allowed period starts with a fresh delay and
            // open eyes.
            progBlink = 0f;
            nextBlink = -1f;
        }

        if(progBlink > 0f)
        {
            progBlink = Mathf.Clamp(progBlink - Time.deltaTime, 0f, float.MaxValue);
        }
        // Triangle curve from 0 at either end of the blink to 1 at its midpoint: progBlink 0.05
        // gives 1, 0.025 gives 0.5, and 0 gives 0.
        float mapped = 1f - (Mathf.Abs(progBlink - maxProgBlink * .5f) / (maxProgBlink * .5f));

        // Near the midpoint the eyes switch to the closed sprite at full height instead of being
        // squashed further.
        if(mapped > 0.7f)
        {
            // All closed
            if (currentBlink)
            {
                normalEyes[0].sprite = closedHappyEyesSprite;
                normalEyes[1].sprite = closedHappyEyesSprite;
            }
            normalEyes[0].transform.localScale = new Vector3(normalEyes[0].transform.localScale.x, 1f, 1f);
            normalEyes[1].transform.localScale = new Vector3(normalEyes[1].transform.localScale.x, 1f, 1f);
        }
        else if(currentBlink)
        {
            normalEyes[0].sprite = normalEyesSprite;
            normalEyes[1].sprite = normalEyesSprite;
            // Squashes the open eyes by mapped; for example, mapped 0.5 gives a Y scale of 0.5.
            normalEyes[0].transform.localScale = new Vector3(normalEyes[0].transform.localScale.x, 1f - mapped, 1f);
            normalEyes[1].transform.localScale = new Vector3(normalEyes[1].transform.localScale.x, 1f - mapped, 1f);
        }
        else
        {
            // When not blinking, only the height is restored, so sprites set by an expression are
            // kept.
            normalEyes[0].transform.localScale = new Vector3(normalEyes[0].transform.localScale.x, 1f, 1f);
            normalEyes[1].transform.localScale = new Vector3(normalEyes[1].transform.localScale.x, 1f, 1f);
        }
    }

    /// <summary>
    /// Raises one arm and lowers the other, then flips the alternator; arms[1]'s raised rotation
    /// negates the marker's Z angle to mirror arms[0].
    /// </summary>
    public void Tap()
    {
        if (armAlternator)
        {
            arms[0].transform.localPosition = GetArmUpPosition(true);
            arms[0].transform.localRotation = armUpPosition.localRotation;
            arms[1].transform.localPosition = GetArmIdlePosition();
            arms[1].transform.localRotation = armIdlePosition.localRotation;
        }
        else
        {
            arms[0].transform.localPosition = GetArmIdlePosition(true);
            arms[0].transform.localRotation = armIdlePosition.localRotation;
            arms[1].transform.localPosition = GetArmUpPosition();
            arms[1].transform.localRotation = Quaternion.Euler(0f, 0f, armUpPosition.localRotation.eulerAngles.z * -1f); ;
        }
        armAlternator = !armAlternator;
    }

    /// <summary>
    /// ResetExpression runs after the flag is stored so the eyes and mouth follow the new fire
    /// state; when lighting up, both arms are then raised over the idle pose it set.
    /// </summary>
    public void ActivateFire(bool active)
    {
        onFire = active;
        ResetExpression();
        if (active)
        {
            arms[0].transform.localPosition = GetArmUpPosition(true);
            arms[0].transform.localRotation = armUpPosition.localRotation;

            arms[1].transform.localPosition = GetArmUpPosition();
            arms[1].transform.localRotation = Quaternion.Euler(0f, 0f, armUpPosition.localRotation.eulerAngles.z * -1f);

            MelvovexAudio.WEvent("on_fire");
        }
    }

    #region Face
    /// <summary>
    /// Normal eyes show only when not on fire and fire eyes only when on fire; the enabled checks
    /// write only on a change. Both arms return to idle.
    /// </summary>
    public void ResetExpression()
    {
        foreach (SpriteRenderer rend in normalEyes)
        {
            if (rend.enabled == onFire)
            {
                rend.enabled = !onFire;
            }
            rend.sprite = normalEyesSprite;
        }
        if (!normalMouth.enabled)
        {
            normalMouth.enabled = true;
        }
        arms[0].transform.localPosition = GetArmIdlePosition(true);
        arms[0].transform.localRotation = armIdlePosition.localRotation;
        arms[1].transform.localPosition = GetArmIdlePosition();
        arms[1].transform.localRotation = armIdlePosition.localRotation;
        normalMouth.sprite = onFire ? openOnFireMouthSprite : normalMouthSprite;
        foreach (SpriteRenderer rend in fireEyes)
        {
            if (rend.enabled != onFire)
            {
                rend.enabled = onFire;
            }
        }
    }
    /// <summary>
    /// Closed happy eyes and both arms up for one second; the fire eyes are hidden even on fire,
    /// but the mouth still uses the on-fire sprite then.
    /// </summary>
    public void HappyFace()
    {
        timer = 1f;
        foreach (SpriteRenderer rend in normalEyes)
        {
            if (!rend.enabled)
            {
                rend.enabled = true;
            }
            rend.sprite = closedHappyEyesSprite;
        }
        if (!normalMouth.enabled)
        {
            normalMouth.enabled = true;
        }
        arms[0].transform.localPosition = GetArmUpPosition(true);
        arms[0].transform.localRotation = armUpPosition.localRotation;
        arms[1].transform.localPosition = GetArmUpPosition();
        arms[1].transform.localRotation = Quaternion.Euler(0f, 0f, armUpPosition.localRotation.eulerAngles.z * -1f);
        normalMouth.sprite = onFire ? openOnFireMouthSprite : openHappyMouthSprite;
        foreach (SpriteRenderer rend in fireEyes)
        {
            if (rend.enabled)
            {
                rend.enabled = false;
            }
        }
    }
    /// <summary>
    /// Arrow eyes, the angry mouth and idle arms for one second; fire eye visibility and mouth
    /// enabled state are left as they are.
    /// </summary>
    public void SadFace()
    {
        timer = 1f;
        normalMouth.sprite = closedAngryMouth;
        foreach (SpriteRenderer rend in normalEyes)
        {
            if (!rend.enabled)
            {
                rend.enabled = true;
            }
            rend.sprite = closedArrowEyesSprite;
        }
        arms[0].transform.localPosition = GetArmIdlePosition(true);
        arms[0].transform.localRotation = armIdlePosition.localRotation;
        arms[1].transform.localPosition = GetArmIdlePosition();
        arms[1].transform.localRotation = armIdlePosition.localRotation;
    }
    #endregion

    #region Skin
    /// <summary>
    /// Both arms share one sprite. Kigurumi skins hide the kigurumiHide renderers, and null entries
    /// are skipped.
    /// </summary>
    internal void SetSkin(Sprite _body, Sprite _arms, Sprite _back, Sprite _front, Sprite _behindEyes, bool _isKigurumi, int _index)
    {
        skinBody.sprite = _body;

        skinBack.sprite = _back;
        skinFront.sprite = _front;
        skinBehindEyes.sprite = _behindEyes;

        skinArms[0].sprite = _arms;
        skinArms[1].sprite = _arms;

        foreach (SpriteRenderer rend in kigurumiHide)
        {
            if(rend != null) rend.enabled = !_isKigurumi;
        }
        foreach (CharacterPart characterPart in extraParts)
        {
            if (characterPart == null) continue;
            // Starts visible, so a part hidden by an earlier skin shows again.
            bool active = true;
            // The part is hidden if _index appears anywhere in its hideInSkins list.
            for (int i = 0; i < characterPart.hideInSkins.Length; i++)
            {
                if(characterPart.hideInSkins[i] == _index)
                {
                    active = false;
                }
            }
            characterPart.rend.enabled = active;
        }
    }
    #endregion

    #region Locked
    /// <summary>
    /// Greys the lockable renderers and shows the padlock; the notification appears only when the
    /// chef is locked, its restaurant is not unlocked, and hard coins reach that restaurant's
    /// price.
    /// </summary>
    public void SetLocked(bool locked)
    {
        foreach (var rend in lockedRenderers)
        {
            if (rend != null)
            {
                rend.color = locked ? Color.grey : Color.white;
            }
        }
        lockRenderer.enabled = locked;
        notification.enabled = false;
        if (locked)
        {
            notification.enabled = !GeneralStats.unlockedRestaurants.prefs[index].content && GeneralStats.hardCoins.content >= GeneralStats.scenarioPrices[index].content;
        }
    }
    #endregion



    public void SetLayer(string layer)
    {
        foreach (var rend in lockedRenderers)
        {
            if (rend != null)
            {
                if (rend.sortingLayerName != layer)
                {
                    rend.sortingLayerName = layer;
                }
            }
        }
    }
    /// <summary>
    /// Checks only the first renderer and returns early if it already has the layer, taking the
    /// rest to match.
    /// </summary>
    public void SetLayerSoft(string layer)
    {
        if(lockedRenderers[0].sortingLayerName == layer)
        {
            return;
        }
        foreach (var rend in lockedRenderers)
        {
            if (rend != null)
            {
                rend.sortingLayerName = layer;
            }
        }
    }
}
