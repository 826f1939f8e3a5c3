/*
 * Plain data holder for one coin's sprite, timing, origin, value and state, with no behaviour.
 */
using UnityEngine;

public class Coin
{

    public int type;
    public SpriteRenderer spriteRenderer;
    public float time;
    public bool active;
    public float randomizer;
    public GameObject instance;
    public Vector3 origin;

    public float delay;
    public float value;
    public int extraInfo;
}
