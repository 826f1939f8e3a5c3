/*
 * Slides the curtain transform from startPos to endPos over endAnimTime seconds, eased by
 * startCurve, after StartAnim zeroes the timer; SetClosed and SetOpen snap to either end instead.
 */
using UnityEngine;

public class IngameCurtainController : MonoBehaviour
{
	private void Update()
	{
		if (this.endAnimTimer <= this.endAnimTime)
		{
			// The lerp is unclamped, so curve values outside 0 to 1 overshoot the two positions.
			this.curtain.localPosition = Vector3.LerpUnclamped(this.startPos.localPosition, this.endPos.localPosition, this.startCurve.Evaluate(this.endAnimTimer / this.endAnimTime));
			this.endAnimTimer += Time.deltaTime;
			// The last fraction evaluated stays below 1, so this snaps exactly onto endPos.
			if (this.endAnimTimer > this.endAnimTime)
			{
				this.curtain.localPosition = this.endPos.localPosition;
			}
		}
	}

	public void StartAnim()
	{
		this.endAnimTimer = 0f;
	}

	public void SetClosed()
	{
		this.curtain.localPosition = this.startPos.localPosition;
		// 100 is past any endAnimTime under 100, so Update stops moving the curtain.
		this.endAnimTimer = 100f;
	}

	public void SetOpen()
	{
		this.curtain.localPosition = this.endPos.localPosition;
		this.endAnimTimer = 100f;
	}

	public AnimationCurve startCurve;

	public float endAnimTime;

	public static Curtain instance;

	public Transform startPos;

	public Transform endPos;

	public Transform curtain;

	private float endAnimTimer = 100f;
}
