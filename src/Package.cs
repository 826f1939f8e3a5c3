/*
 * Holds inspector-set animation curves for a package's travel, charge offset and scale, and
 * explode scale.
 */
using UnityEngine;

public class Package : MonoBehaviour {
    public AnimationCurve travelCurve;
    public AnimationCurve chargePositionX;
    public AnimationCurve chargeScaleX;
    public AnimationCurve chargeScaleY;
    public AnimationCurve explodeScaleX;
    public AnimationCurve explodeScaleY;
}
