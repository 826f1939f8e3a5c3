/*
 * Plays a chest-opening sequence. StartAnim stores a callback and enters Travel, where over one
 * second the chest moves and scales from chest_posA to chest_posB along travelCurve while both
 * backgrounds fade in. Charge then shakes and stretches the chest around chest_posB for 0.8 s
 * using the charge curves. Finish plays a sound, flashes, calls the callback and returns to
 * Prepare. Update advances time every frame and dispatches on phase, and the UI event system stays
 * off from Travel until Finish.
 */
using UnityEngine;

public class ChestAnim : MonoBehaviour
{

    public enum OpenChestPhase
    {
        Prepare, Grow, Travel, Charge, Explode

    }

    public static ChestAnim instance;
    public AnimationCurve travelCurve;
    public AnimationCurve chargePositionX;
    public AnimationCurve chargeScaleX;
    public AnimationCurve chargeScaleY;

    public AnimationCurve explodeScaleX;
    public AnimationCurve explodeScaleY;

    public Transform chest;
    public Transform chest_posA, chest_posB;

    public SpriteRenderer chestSR;
    public SpriteRenderer backgroundBackground;
    public Renderer backgroundFront;

    public Color backgroundFrontColor;

    private float preTime, time;
    public OpenChestPhase phase;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // preTime keeps the previous frame's time, so UpdateTravel can tell the single frame on
        // which 0.7 s is crossed.
        preTime = time;
        time += Time.deltaTime;
        switch (phase)
        {
            case OpenChestPhase.Prepare:
                UpdatePrepare();
                break;
            case OpenChestPhase.Travel:
                UpdateTravel();
                break;
            case OpenChestPhase.Charge:
                UpdateCharge();
                break;
        }
    }

    System.Action end;
    /// <summary>
    /// _end runs once, in Finish, and PreparePrepare then clears it, so each run needs its own
    /// callback. Calling this during a run restarts Travel and replaces the pending callback.
    /// </summary>
    public void StartAnim(System.Action _end)
    {
        end = _end;
        PrepareTravel();
    }

    void PreparePrepare()
    {
        phase = OpenChestPhase.Prepare;
        chest.position = chest_posA.position;
        chest.localScale = Vector3.one;
        chestSR.sortingLayerName = "InGameInterfaceSpriteRenderers";
        end = null;
    }

    void UpdatePrepare()
    {

    }

    /// <summary>
    /// Travel starts at time 0 with both backgrounds fully transparent, so UpdateTravel can fade
    /// them in from nothing.
    /// </summary>
    void PrepareTravel()
    {
        phase = OpenChestPhase.Travel;
        time = 0;
        chest.localScale = Vector3.one * 1f;
        chestSR.sortingLayerName = "StoreOptions";
        GameControl.instance.eventSystem.SetActive(false);

        backgroundBackground.gameObject.SetActive(true);

        backgroundBackground.color = new Color(backgroundBackground.color.r, backgroundBackground.color.g, backgroundBackground.color.b, 0);
        backgroundFront.material.SetColor("_Color", new Color(backgroundFrontColor.r, backgroundFrontColor.g, backgroundFrontColor.b, 0));
    }

    void UpdateTravel()
    {
        // t equals seconds elapsed, clamped to 0..1. x and y come from travelCurve at t through
        // LerpUnclamped, so the curve may overshoot past chest_posB. Only z keeps the plain linear
        // value.
        float t = Mathf.Clamp01(time / 1f);
        Vector3 pos = Vector3.Lerp(chest_posA.position, chest_posB.position, t);

        pos.y = Mathf.LerpUnclamped(chest_posA.position.y, chest_posB.position.y, travelCurve.Evaluate(t));
        pos.x = Mathf.LerpUnclamped(chest_posA.position.x, chest_posB.position.x, travelCurve.Evaluate(t));

        chest.position = pos;
        // The rest of this method still runs after PrepareCharge with t = 1, which gives full
        // alpha and chest_posB's scale.
        if (t >= 1f)
        {
            PrepareCharge();
        }

        // Alpha reaches 1 at t = 0.25. Mathf.Lerp clamps, so t * 4 above 1 stays at 1.
        backgroundBackground.color = new Color(backgroundBackground.color.r, backgroundBackground.color.g, backgroundBackground.color.b, Mathf.Lerp(0, 1, t * 4));
        backgroundFront.material.SetColor("_Color", new Color(backgroundFrontColor.r, backgroundFrontColor.g, backgroundFrontColor.b, Mathf.Lerp(0, 1, t * 4)));

        // True only on the frame time passes 0.7 s, so the sound fires once per travel.
        if (t >= .7f && preTime < .7f)
        {
            MelvovexAudio.WEvent("egg_before");
        }

        chest.localScale = Vector3.Lerp(chest_posA.localScale, chest_posB.localScale, t);
    }

    void PrepareCharge()
    {
        phase = OpenChestPhase.Charge;
        time = 0;
        chest.position = chest_posB.position;
        chest.localScale = chest_posB.localScale;
    }

    void UpdateCharge()
    {
        // t spans 0.8 s. The X offset and both scale multipliers come from the charge curves and
        // are applied relative to chest_posB. Z scale stays at 1.
        float t = Mathf.Clamp01(time / .8f);
        chest.position = chest_posB.position + Vector3.right * chargePositionX.Evaluate(t);
        chest.localScale = new Vector3(chest_posB.localScale.x * chargeScaleX.Evaluate(t), chest_posB.localScale.y * chargeScaleY.Evaluate(t), 1);
        if (t >= 1)
        {
            Finish();
        }
    }

    /// <summary>
    /// end runs before PreparePrepare, which moves the chest back to chest_posA and clears end.
    /// </summary>
    void Finish()
    {
        MelvovexAudio.WEvent("wee");
        GameControl.instance.eventSystem.SetActive(true);
        Flash.instance.FlashForTime(.75f);
        end();
        PreparePrepare();
    }

    /// <summary>
    /// Only the back background is hidden. The front renderer's material color keeps its last
    /// alpha.
    /// </summary>
    public void CloseBackground()
    {
        backgroundBackground.gameObject.SetActive(false);
    }
}
