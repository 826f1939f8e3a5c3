/*
 * Flies pooled coins from an origin to targetTransform and fills lvlBar as each one lands.
 * StartAnim waits, asks CoinsPool for coins and adds them to coinsAnim. Update moves each coin
 * along a bent path, and when a coin arrives it adds the coin's value to offset and removes it
 * from the list. The bar eases toward startPercent plus offset. When the list empties, NextAnim is
 * invoked after 0.25 s to hand control back to ClienchefsGameOverController.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HeartsController : MonoBehaviour
{
    public float heartDelay = .05f, lerpSpeed = .5f;

    public Transform targetTransform;
    public Image lvlBar;

    System.Collections.Generic.List<Coin> coinsAnim;

    float startPercent = 0, offset = 0;

    int index;
    /// <summary>
    /// The bar baseline is captured only when no coins are in flight. Batches started while others
    /// are still flying therefore share one baseline, and their values add up.
    /// </summary>
    public IEnumerator StartAnim(Vector3 _origin, int _qty, float value, int _index, float delayTime = 0)
    {

        yield return new WaitForSeconds(delayTime);
        index = _index;

        if (coinsAnim == null) { coinsAnim = new System.Collections.Generic.List<Coin>(); }
        if (coinsAnim.Count == 0)
        {
            startPercent = lvlBar.fillAmount;
            offset = 0;
        }
        coinsAnim.AddRange(CoinsPool.instance.NewCoins(_qty, value, 2, _origin, true, heartDelay, "InGameInterfaceOverSpriteRenderers", 10, _index));
    }

    private void Update()
    {
        if (coinsAnim != null && coinsAnim.Count > 0)
        {
            Vector3 orthogonal = new Vector3();
            for (int i = 0; i < coinsAnim.Count; i++)
            {
                Coin coin = coinsAnim[i];

                // Wait
                if (coin.delay > 0)
                {
                    coin.delay -= Time.deltaTime;
                    // StartHappy fires once per coin, on the frame its delay first reaches zero.
                    // The coin starts moving on the next frame.
                    if (coin.delay <= 0)
                    {
                        ClienchefsGameOverController.instance.StartHappy(coin.extraInfo);
                    }
                }
                // Work
                else
                {
                    // The coin moves along the straight origin-to-target line, with progress taken
                    // from speedChange at the coin's time. If this object's y exceeds 10, the
                    // target is taken 20 units lower on both x and y.
                    coin.instance.transform.position = Vector3.Lerp(coin.origin, targetTransform.position - (transform.position.y > 10 ? new Vector3(20, 20, 0) : Vector3.zero), CoinsPool.instance.speedChange.Evaluate(coin.time));
                    // This is the perpendicular (dy, -dx) to the path in the xy plane. z is 1, so
                    // after normalizing, the sideways offset also moves the coin slightly in z.
                    // The offset size is orthogonalDeviation times randomizer, which arcs the
                    // path.
                    orthogonal = new Vector3(coin.origin.y - (targetTransform.position.y - (transform.position.y > 10 ? 20 : 0)), 0 - (coin.origin.x - (targetTransform.position.x - (transform.position.y > 10 ? 20 : 0))), 1);
                    coin.instance.transform.position += orthogonal.normalized * CoinsPool.instance.orthogonalDeviation.Evaluate(CoinsPool.instance.speedChange.Evaluate(coin.time)) * coin.randomizer;

                    coin.instance.transform.localScale = CoinsPool.instance.coinScale * Camera.main.orthographicSize / 5f * Vector3.one;

                    // A landed coin is credited and parked at (30, 30). Its removal waits until
                    // after the loop, because removing by index while iterating would skip the
                    // next coin.
                    if (coin.time > 1)
                    {
                        CoinsPool.instance.DeactivateCoin(coin);
                        coin.instance.transform.position = new Vector3(30, 30, 0);
                        offset += coin.value;
                        MelvovexAudio.WEvent("collect_mateial_shells");
                        toDeactivate.Add(coin);
                    }
                    coin.time += Time.deltaTime * CoinsPool.instance.speed;
                }
            }
        }

        // A lerpSpeed of 0.5 closes half the gap each frame. For example, a fill of 0.2 heading to
        // 0.6 becomes 0.4, then 0.5.
        lvlBar.fillAmount = Mathf.Lerp(lvlBar.fillAmount, startPercent + offset, lerpSpeed);

        if (toDeactivate.Count > 0)
        {
            foreach (Coin c in toDeactivate)
            {
                coinsAnim.Remove(c);
            }
            toDeactivate.Clear();
            // This runs only when the last coin of every batch has landed.
            if (coinsAnim.Count == 0)
                Invoke("NextAnim", .25f);
        }
    }

    System.Collections.Generic.List<Coin> toDeactivate = new System.Collections.Generic.List<Coin>();

    public void NextAnim()
    {
        ClienchefsGameOverController.instance.NextAnim();
    }

    /// <summary>
    /// Rebases the bar on its current fill and drops credited offset. Coins still in flight add to
    /// the new base.
    /// </summary>
    public void ResetBar()
    {
        startPercent = lvlBar.fillAmount;
        offset = 0;
    }
}
