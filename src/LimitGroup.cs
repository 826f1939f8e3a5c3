/*
 * Holds four RectTransforms named for the top, bottom, left and right limits.
 */
using UnityEngine;

public class LimitGroup : MonoBehaviour {
	public RectTransform top;
	public RectTransform bottom;
	public RectTransform left;
	public RectTransform right;
}
