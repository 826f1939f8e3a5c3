/*
 * Animates a customer character. It slides between initialPos and endPos driven by a tween value
 * from 0 to 1, and it changes its face and arm motion by mood state. Show schedules TweenIn after
 * 0.3 s, and Hide cancels that and tweens back out. iTween calls SetPosition on each update, which
 * also moves the arms between sorting layers when the Back easing overshoots. Update bobs the arms
 * with AnimationsController's shared curve while Angry or VeryAngry. ToNormal eases the arms back
 * for 0.3 s before StartNormal restores the face. armPos0 and armPos1, captured in Awake, are the
 * rest positions every state measures from.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClientController : MonoBehaviour
{
    public enum ClientState
    {
        Normal,
        Angry,
        VeryAngry,
        ToNormal
    }

    public ChefController character;

    float actualT = 0;
    public ClientState state;
    bool visible = false;

    Vector2 endPos, initialPos;

    /// <summary>
    /// The tween starts from the current actualT, so an interrupted slide continues from where the
    /// client stands. oncomplete takes a method name called on this object, so a null onEnd falls
    /// back to the empty Null method.
    /// </summary>
    void TweenPage(float to, iTween.EaseType easeType, string onEnd = null)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", actualT, "to", to, "easeType", easeType, "time", .4f,
            "onupdate", (System.Action<float>)((x) =>
            {
                SetPosition(x);
            }),
            "oncomplete", onEnd != null ? onEnd : "Null"));
    }

    public void Null()
    {

    }

    /// <summary>
    /// Slides out to 0, then oncomplete calls TweenIn to slide back to 1.
    /// </summary>
    public void TweenOutIn()
    {
        TweenPage(0, iTween.EaseType.easeInBack, "TweenIn");
    }

    public void TweenIn()
    {
        TweenPage(1, iTween.EaseType.easeOutBack);
    }

    public void TweenOut()
    {
        TweenPage(0, iTween.EaseType.easeInBack);
    }


    Vector3 armPos0, armPos1;

    void Awake()
    {
        character.ResetExpression();
        character.SetLayerSoft("Client");

        // Rest positions of both arms. Mood animations add offsets to these, and StartNormal
        // restores them.
        armPos0 = character.armsRend[0].transform.localPosition;
        armPos1 = character.armsRend[1].transform.localPosition;

        character.lockRenderer.enabled = false;
        character.notification.enabled = false;
    }

    public void SetEndAndInitial(Vector2 _initial, Vector2 _end)
    {
        endPos = _end;
        initialPos = _initial;
    }

    public void Show()
    {
        // Stopping the running tween lets the delayed TweenIn start from the current actualT.
        iTween.Stop(gameObject);
        Invoke("TweenIn", .3f);
        visible = true;
    }

    public void Hide()
    {
        if (visible)
        {
            iTween.Stop(gameObject);
            // A Show less than 0.3 s ago has its TweenIn still pending.
            CancelInvoke();
            TweenOut();
            visible = false;
        }
    }

    /// <summary>
    /// t is not clamped, because the Back easings overshoot past 1. Only above 1.05 do the arms
    /// change layer: to Default while visible, or back to Client once hidden. The layer-name checks
    /// make each switch happen once.
    /// </summary>
    public void SetPosition(float t)
    {
        actualT = t;
        if (t > 1.05f && character.arms.Length > 0)
        { // When it appears
            if (visible && character.armsRend[0].sortingLayerName != "Default")
            { // When it steps in
                character.armsRend[0].sortingLayerName = "Default";
                character.armsRend[1].sortingLayerName = "Default";
            }
            else if (!visible && character.armsRend[0].sortingLayerName != "Client")
            { // When it steps out
                character.armsRend[0].sortingLayerName = "Client";
                character.armsRend[1].sortingLayerName = "Client";
            }
        }
        // Overshoot places the client past endPos. For example, t = 1.1 puts it 10% of the path
        // beyond endPos.
        transform.position = Vector2.LerpUnclamped(initialPos, endPos, t);
    }

    /// <summary>
    /// Only the first two fire eyes follow _mode. Indices 2 to 5 are switched off together whenever
    /// index 2 is on, so the array needs six entries in that case.
    /// </summary>
    void ToggleAngryEyes(bool _mode)
    {
        character.fireEyes[0].enabled = _mode;
        character.fireEyes[1].enabled = _mode;
        if (character.fireEyes[2].enabled)
        {
            character.fireEyes[2].enabled = false;
            character.fireEyes[3].enabled = false;
            character.fireEyes[4].enabled = false;
            character.fireEyes[5].enabled = false;
        }
    }

    /// <summary>
    /// Unlike StartAngry, timer is not reset here, so the arm bob keeps its current phase.
    /// </summary>
    public void StartVeryAngry()
    {
        character.normalEyes[0].enabled = false;
        character.normalEyes[1].enabled = false;
        ToggleAngryEyes(true);

        if (character.normalMouth != null)
        {
            character.normalMouth.sprite = character.closedAngryMouth;
        }

        state = ClientState.VeryAngry;
    }

    /// <summary>
    /// Angry keeps the normal eyes. The mouth changes only if both the mouth renderer and the angry
    /// sprite exist.
    /// </summary>
    public void StartAngry()
    {
        timer = 0;
        character.normalEyes[0].enabled = true;
        character.normalEyes[1].enabled = true;
        ToggleAngryEyes(false);

        if (character.normalMouth != null && character.closedAngryMouth != null)
        {
            character.normalMouth.sprite = character.closedAngryMouth;
        }

        state = ClientState.Angry;
    }

    /// <summary>
    /// The face is not touched here. Expressions change only in StartNormal, once the 0.3 s arm
    /// return ends.
    /// </summary>
    public void ToNormal()
    {
        timer = 0;
        state = ClientState.ToNormal;
    }

    public void StartNormal()
    {
        timer = 0;
        character.normalEyes[0].enabled = true;
        character.normalEyes[1].enabled = true;
        ToggleAngryEyes(false);

        if (character.normalMouth != null)
        {
            character.normalMouth.sprite = character.normalMouthSprite;
        }

        state = ClientState.Normal;

        // Snaps the arms exactly to rest, covering whatever gap ToNormal's easing left.
        character.armsRend[0].transform.localPosition = armPos0;
        character.armsRend[1].transform.localPosition = armPos1;
    }

    float timer;
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            StartVeryAngry();
        }
        if (state == ClientState.Angry)
        {
            for (int i = 0; i < character.armsRend.Length; i++)
            {
                // timer % 1 loops the curve once per unit of timer, and the curve value scales an
                // upward offset of angryHandsScaler. For example, a curve value of 0.5 with a
                // scaler of 0.2 raises both arms by 0.1.
                Vector3 v = Vector3.LerpUnclamped(Vector3.zero, Vector3.up * AnimationsController.instance.angryHandsScaler, AnimationsController.instance.angryHands.Evaluate(timer % 1));

                character.armsRend[0].transform.localPosition = armPos0 + v;
                character.armsRend[1].transform.localPosition = armPos1 + v;
            }
            // Angry and VeryAngry share the curve and height and differ only in the speed
            // multiplier.
            timer += Time.deltaTime * AnimationsController.instance.angryHandsTimeScaler;
        }
        else if (state == ClientState.VeryAngry)
        {
            Vector3 v = Vector3.LerpUnclamped(Vector3.zero, Vector3.up * AnimationsController.instance.angryHandsScaler, AnimationsController.instance.angryHands.Evaluate(timer % 1));

            character.armsRend[0].transform.localPosition = armPos0 + v;
            character.armsRend[1].transform.localPosition = armPos1 + v;
            timer += Time.deltaTime * AnimationsController.instance.veryAngryHandsTimeScaler;
        }
        else if (state == ClientState.ToNormal)
        {
            // A lerp factor of deltaTime moves each arm that fraction of the remaining gap per
            // frame, so the arms ease without quite arriving. After 0.3 s, StartNormal snaps them
            // the rest of the way.
            Vector3 v0 = Vector3.LerpUnclamped(character.armsRend[0].transform.localPosition, armPos0, Time.deltaTime);
            Vector3 v1 = Vector3.LerpUnclamped(character.armsRend[1].transform.localPosition, armPos1, Time.deltaTime);

            character.armsRend[0].transform.localPosition = v0;
            character.armsRend[1].transform.localPosition = v1;
            timer += Time.deltaTime;
            if (timer > .3f)
            {
                StartNormal();
            }
        }
    }
}
