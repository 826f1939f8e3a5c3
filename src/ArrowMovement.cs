/*
 * Bobs the object vertically on a sine wave; local X and Z stay zero.
 */
using UnityEngine;

public class ArrowMovement : MonoBehaviour
{
    public float movementScale = 1f;
    public float movementSpeed = 1f;

    private void Update()
    {
        transform.localPosition = new Vector3(0f, Mathf.Sin(Time.time * movementSpeed) * movementScale, 0f);
    }
}
