/*
 * Keeps one screen-covering image and fades it: FlashForTime shows it at full alpha, then Update
 * lowers the alpha each frame in proportion to the time left and hides the image when time runs
 * out.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// White screen flash that fades out over the given time.
/// </summary>
public class Flash : MonoBehaviour
{
    public static Flash instance;

    public Image image;

    private float time;
    private float totalTime;

    void Awake()
    {
        instance = this;
    }

    public void FlashForTime(float _time)
    {
        time = _time;
        totalTime = _time;
        image.enabled = true;
        image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
    }

    void Update()
    {
        if (time > 0f)
        {
            time -= Time.deltaTime;
            // Alpha is time left over total time: a 0.5 s flash after 0.2 s gives 0.3 / 0.5 = 0.6.
            image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Clamp01(time / totalTime));
            if (time <= 0f)
            {
                image.enabled = false;
            }
        }
    }
}
