using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coins and gems counter. Pieces taken from CoinsPool fly from a point to the counter, and each
/// one adds its value to the shown amount when it lands; the shown amount is set to the saved one
/// again when the last piece lands.
/// </summary>
public class CoinsController : MonoBehaviour
{
    public Text coinsText;
    public Text hardCoinsText;

    /// <summary>
    /// Seconds between two pieces of one animation.
    /// </summary>
    public float coinsDelay = 0.05f;
    public int maxCoins = 10;

    string sortingLayer;
    int sortingOrder;

    float shownCoins;
    float shownHardCoins;

    List<Coin> flying = new List<Coin>();

    public void Initialize(string _sortingLayer, int _sortingOrder)
    {
        sortingLayer = _sortingLayer;
        sortingOrder = _sortingOrder;

        FinishAnimation();
    }

    /// <summary>
    /// Back on screen, it shows the saved amounts, as Initialize does; before Initialize nothing is
    /// loaded to show.
    /// </summary>
    void OnEnable()
    {
        if (sortingLayer != null)
            FinishAnimation();
    }

    public void SoftRefresh()
    {
        shownCoins = GeneralStats.coins.content;
        shownHardCoins = GeneralStats.hardCoins.content;

        RefreshTexts();
    }

    /// <summary>
    /// _type 0 is coins and 1 gems. The amount is split over at most maxCoins pieces.
    /// </summary>
    public void StartAnim(int _type, Vector3 _position, int _qty, bool _forceCenter)
    {
        int pieces = Mathf.Min(_qty, maxCoins);
        if (pieces <= 0)
            return;

        flying.AddRange(CoinsPool.instance.NewCoins(pieces, (float)_qty / pieces, _type, _position, _forceCenter, coinsDelay, sortingLayer, sortingOrder));
    }

    /// <summary>
    /// Parks every piece still flying and shows the saved amounts.
    /// </summary>
    public void FinishAnimation()
    {
        for (int i = 0; i < flying.Count; i++)
        {
            CoinsPool.instance.DeactivateCoin(flying[i]);
        }
        flying.Clear();

        SoftRefresh();
    }

    void RefreshTexts()
    {
        coinsText.text = string.Empty + Mathf.RoundToInt(shownCoins);
        hardCoinsText.text = string.Empty + Mathf.RoundToInt(shownHardCoins);
    }

    void Update()
    {
        if (flying.Count <= 0)
            return;

        for (int i = flying.Count - 1; i >= 0; i--)
        {
            Coin coin = flying[i];
            coin.time += Time.deltaTime;

            // Progress along the path; the piece waits for its delay first.
            float t = Mathf.Clamp01((coin.time - coin.delay) * CoinsPool.instance.speed);
            Vector3 target = coin.type == 0 ? coinsText.transform.position : hardCoinsText.transform.position;
            Vector3 path = target - coin.origin;
            Vector3 orthogonal = new Vector3(-path.y, path.x, 0f).normalized;

            coin.instance.transform.position = Vector3.LerpUnclamped(coin.origin, target, CoinsPool.instance.speedChange.Evaluate(t)) + orthogonal * CoinsPool.instance.orthogonalDeviation.Evaluate(t) * coin.randomizer;

            if (t >= 1f)
            {
                if (coin.type == 0)
                    shownCoins += coin.value;
                else
                    shownHardCoins += coin.value;

                CoinsPool.instance.DeactivateCoin(coin);
                flying.RemoveAt(i);
                RefreshTexts();
            }
        }

        if (flying.Count <= 0)
        {
            SoftRefresh();
        }
    }
}
