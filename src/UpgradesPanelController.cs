using System.Globalization;
using UnityEngine;

/// <summary>
/// The upgrades panel: row 0 adds round time, row 1 tips and row 2 the chance of a gem. Level 0 is
/// the start of each table, so the next level costs the price at level + 1.
/// </summary>
public class UpgradesPanelController : MonoBehaviour
{
    public static UpgradesPanelController instance;

    public NewUpgradePanel[] panels;

    void Awake()
    {
        instance = this;

        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].SetIndex(i);
        }
    }

    PrefInt Level(int _index)
    {
        switch (_index)
        {
            case 0: return GeneralStats.timeUpgradeLvl;
            case 1: return GeneralStats.tipsUpgradeLvl;
            default: return GeneralStats.gemsUpgradeLvl;
        }
    }

    ServerInt[] Prices(int _index)
    {
        switch (_index)
        {
            case 0: return GeneralStats.timeUpgradesPrice;
            case 1: return GeneralStats.tipsUpgradesPrice;
            default: return GeneralStats.gemsUpgradesPrice;
        }
    }

    /// <summary>
    /// What one level gives: "+2s" of time, "+5%" of tips, "1.5%" of gem chance.
    /// </summary>
    string ValueText(int _index, int _level)
    {
        switch (_index)
        {
            case 0: return "+" + GeneralStats.timeUpgrades[_level].content + "s";
            case 1: return "+" + GeneralStats.tipsUpgrades[_level].content + "%";
            default: return GeneralStats.gemsUpgrades[_level].ToString(CultureInfo.InvariantCulture) + "%";
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            int level = Level(i).content;
            int last = Prices(i).Length - 1;
            bool completed = level >= last;

            panels[i].progress.fillAmount = (float)level / (float)last;
            panels[i].tick.enabled = completed;
            panels[i].completed.enabled = completed;
            if (panels[i].button.activeSelf == completed)
                panels[i].button.SetActive(!completed);
        }

        RefreshLocalizedTexts();
        RefreshTexts();
    }

    /// <summary>
    /// Level and price of each row; the price is red while the coins don't cover it.
    /// </summary>
    public void RefreshTexts()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            int level = Level(i).content;
            ServerInt[] prices = Prices(i);

            panels[i].lvl.text = string.Empty + (level + 1);
            if (level + 1 < prices.Length)
            {
                panels[i].price.text = string.Empty + prices[level + 1].content;
                panels[i].price.color = GeneralStats.coins.content < prices[level + 1].content ? Color.red : Color.white;
            }
            else
            {
                panels[i].price.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// What each row gives now, at its next level and at its last one.
    /// </summary>
    public void RefreshLocalizedTexts()
    {
        for (int i = 0; i < panels.Length; i++)
        {
            int level = Level(i).content;
            int last = Prices(i).Length - 1;

            panels[i].actualUpgradeInfo.text = ValueText(i, Mathf.Min(level, last));
            panels[i].nextUpgradeInfo.text = level < last ? ValueText(i, level + 1) : string.Empty;
            panels[i].finalUpgradeInfo.text = ValueText(i, last);
        }
    }

    /// <summary>
    /// Buys the next level of row _index when the coins cover its price; otherwise nothing
    /// happens.
    /// </summary>
    public void Button(int _index)
    {
        MelvovexAudio.WEvent("button");

        PrefInt level = Level(_index);
        ServerInt[] prices = Prices(_index);

        if (level.content + 1 < prices.Length && prices[level.content + 1].content <= GeneralStats.coins.content)
        {
            GeneralStats.coins.Add(-prices[level.content + 1].content);
            level.Add(1);

            Refresh();
            GameControl.instance.RefreshCoins();
            GameControl.instance.RefreshTexts();
            GameControl.instance.RefreshNotified();
        }
    }
}
