/*
 * Empty component: Start and Update contain no code, so attaching it only marks a GameObject.
 */
#pragma warning disable 0219 // Discard "private variable not used" warnings
#pragma warning disable 0168 // Discard "variable not used" warnings
#pragma warning disable 0164 // Discard "label not used" warnings
#pragma warning disable 0162 // Discard "unreachable code" warnings

using UnityEngine;

#region View
//---------------------------------
// VIEW
//---------------------------------
public class PopStarsFX : MonoBehaviour
{
	/// <summary>
	/// Unity still invokes these empty methods each time, so they add a call without any effect.
	/// </summary>
	void Start () {
	}
	
	void Update () {
	}
}
#endregion
#pragma warning restore 0219 // Re-enable "private variable not used" warnings
#pragma warning restore 0168 // Re-enable "variable not used" warnings
#pragma warning restore 0164 // Re-enable "label not used" warnings
#pragma warning restore 0162 // Re-enable "unreachable code" warnings
