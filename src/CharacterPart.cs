/*
 * Component data holding one sprite renderer reference and an integer array, with no behaviour of
 * its own.
 */
using UnityEngine;

public class CharacterPart : MonoBehaviour
{
    public SpriteRenderer rend;
    public int[] hideInSkins;
}
