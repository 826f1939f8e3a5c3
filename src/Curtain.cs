/*
 * Runs a three-step loading curtain: Launch sets step 0, and Update dispatches on step, where -1
 * means idle. After two seconds the start phase snaps the curtain to the origin, makes its sprites
 * opaque, runs the middle action once and shows the text. The middle phase waits at least two
 * seconds and until the static finished flag is true, then hides the text. The end phase slides
 * the curtain up to 10.32 along startCurve, allows interaction once the animation completes, and
 * destroys the curtain and the loading canvas when its time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Curtain : MonoBehaviour
{
    const float startTime = 2f;
    const float minMiddleTime = 2f;
    const float endTime = 1f;
    float time;

    public static bool finished;

    public AnimationCurve startCurve;
    public AnimationCurve endCurve;
    public float startAnimTime;
    public float endAnimTime;
    public static Curtain instance;

    public Text tex;

    public Canvas loadingCanvas;

    int step = -1;

    public SpriteRenderer[] spriteRenderers;

    float startAnimTimer = -1.5f;
    System.Action middleAction;

    float endAnimTimer;
    bool interactionDone;

    public void Launch(System.Action _middleAction)
    {
        instance = this;
        step = 0;
        time = startTime;
        finished = false;
        middleAction = _middleAction;
    }


    private void Update()
    {
        switch (step)
        {
            case 0:
                StartPhase();
                break;
            case 1:
                MiddlePhase();
                break;
            case 2:
                EndPhase();
                break;
            default:
                break;
        }
    }

    void StartPhase()
    {
        time -= Time.deltaTime;
        startAnimTimer += Time.deltaTime;
        if(time < 0f)
        {
            transform.position = new Vector3(0, 0f, 0);
            step++;
            time = 0f;
            foreach (SpriteRenderer sp in spriteRenderers)
            {
                sp.color = new Color(1f, 1f, 1f, 1f);
            }
            if (middleAction != null)
            {
                middleAction();
            }
            tex.color = new Color(1f, 1f, 1f, .7f);
        }
    }

    void MiddlePhase()
    {
        time += Time.deltaTime;
        if(time > minMiddleTime && finished)
        {
            step++;
            tex.color = new Color(1f, 1f, 1f, 0f);
            // With no completed orders, the first-time flow starts as the curtain lifts.
            if (GeneralStats.ordersCompleted.content <= 0)
            {
                GameControl.instance.FirstTime();
            }
        }
        if(time < 0f)
        {
            step++;
            time = minMiddleTime;
            time = endAnimTime + .1f;
            tex.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    void EndPhase()
    {
        time -= Time.deltaTime;
        transform.position = new Vector3(
            0f,
            Mathf.Lerp(0f, 10.32f, startCurve.Evaluate(endAnimTimer / endAnimTime)),
            0);
        endAnimTimer += Time.deltaTime;


        // interactionDone makes AllowInteraction run only once, even though EndPhase keeps running
        // until time expires.
        if ((endAnimTimer / endAnimTime) > 1f && !interactionDone)
        {
            interactionDone = true;
            GameControl.instance.AllowInteraction();
        }
        if (time < 0f)
        {
            transform.position = new Vector3(0, 10.32f, 0);
            Destroy(gameObject);
            Destroy(loadingCanvas.gameObject);
        }
    }
}
