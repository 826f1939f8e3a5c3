/*
 * Adds a KITCHEN section to a debug menu whose buttons change saved game state directly: granting
 * both currencies, unlocking ingredients, skins and clients, editing the progress of each chef in
 * the current restaurant, resetting or completing quests, and lifting achievements to a tier. The
 * currency and ingredient buttons then re-evaluate achievements and redraw their panel so it
 * matches the new values.
 */
using UnityEngine;
using UnityEngine.UI;
using Belnoren;

public class DebugMenu_Kitchen : DebugSection
{
    public DebugMenu_Kitchen() : base("KITCHEN", "kitchen") { }

    public override void Draw(float _y = 0, float _x = 0)
    {
        // Local copies passed by ref to each Button call, so one call's changes carry into the
        // next.
        float x = _x;
        float y = _y;

        float w = Screen.width * 0.5f;
        // Buttons are about a third of the screen wide and a tenth of it tall.
        float w2 = Screen.width * 0.3334f;
        float h = Screen.height * 0.1f;

        if (Button(ref x, ref y, w2, h, "COINS\n10000"))
        {
            GeneralStats.AddCoins(10000);
            // Refreshes the coin display, then re-evaluates achievements and redraws their panel
            // against the new total.
            GameControl.instance.RefreshCoins();

            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
        }

        if (Button(ref x, ref y, w2, h, "HARD COINS\n10000"))
        {
            GeneralStats.AddHardCoins(10000);
            GameControl.instance.RefreshCoins();

            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
        }

        if (Button(ref x, ref y, w2, h, "UnlockIngredients"))
        {
            // Sets every stored flag for each zone's ingredients and for the shake state to 1.
            foreach (var ba in GeneralStats.unlockedZoneIngredients)
            {
                foreach (var pb in ba.prefs)
                {
                    pb.SetValue(1);
                }
            }

            foreach (var pb in GeneralStats.unlockedShakeState.prefs)
            {
                pb.SetValue(1);
            }

            QuestController.instance.EvaluateAchievements();
            QuestController.instance.RefreshAchievementsPanel(true);
        }

        if (Button(ref x, ref y, w2, h, "Share"))
        {
            AlternateShare.instance.PrepareForSkin(0);
        }

        if (Button(ref x, ref y, w2, h, "Unlock Skins"))
        {
            foreach (PrefBool p in GeneralStats.skinsUnlocked.prefs)
            {
                p.SetValue(true);
            }
        }

        if (Button(ref x, ref y, w2, h, "Unlock Clients"))
		{
			for (int i = 0; i < GeneralStats.chefs.Length; ++i)
			{
				// Covers every chef across all restaurants, not only the current one.
				GeneralStats.chefs[i].SetProgress(GeneralStats.chefs[i].MaxProgress());
			}
		}

        for (int i = 0; i < GeneralStats.chefsPerRestaurant; ++i)
        {
			if (Button(ref x, ref y, w2, h, "Chef " + i))
			{
				// Chefs sit in one flat array grouped by restaurant: with 4 chefs per restaurant,
				// button 2 in scenario 3 edits chef 3 × 4 + 2 = 14.
				int index = GeneralStats.actualScenario.content * GeneralStats.chefsPerRestaurant + i;
				// index is a new local in each loop pass, so the callback edits the chef chosen
				// when the button was pressed; the window starts from that chef's current
				// progress.
				DebugMenu.StartNumberWindow(0, int.MaxValue, GeneralStats.chefs[index].Progress(), delegate (int newProgress) { GeneralStats.chefs[index].SetProgress(newProgress); });
			}
        }
 
        if (Button(ref x, ref y, w2, h, "ResetQuests"))
        {
            QuestController.SetNewStartTimeAndCheckIfMustUpdateQuests(true);
        }

        if (Button(ref x, ref y, w2, h, "CompleteQuests"))
        {
            // Needs at least three active quests; the panel is redrawn after all three are set.
            QuestController.instance.activeQuests[0].progress.SetValue(9999);
            QuestController.instance.activeQuests[1].progress.SetValue(9999);
            QuestController.instance.activeQuests[2].progress.SetValue(9999);

            QuestController.instance.RefreshMissionsPanel();
        }

        if (Button(ref x, ref y, w2, h, "Complete Bronzes"))
        {
            for (int i = 0; i < QuestController.achievements.Count; ++i)
            {
                // claimedStatus 0, 1 or 2 selects which achievements each button moves and which
                // qty tier they are lifted to.
                if (QuestController.achievements[i].claimedStatus.content == 0)
                {
                    // Adds the gap so progression lands exactly on the tier: qty[0] 50 with
                    // progression 20 adds 30.
                    QuestController.achievements[i].progression.Add(QuestController.achievements[i].qty[0] - QuestController.achievements[i].progression.content);
                }
            }

            QuestController.instance.RefreshAchievementsPanel(true);
        }

        if (Button(ref x, ref y, w2, h, "Complete Silver"))
        {
            for (int i = 0; i < QuestController.achievements.Count; ++i)
            {
                if (QuestController.achievements[i].claimedStatus.content == 1)
                {
                    QuestController.achievements[i].progression.Add(QuestController.achievements[i].qty[1] - QuestController.achievements[i].progression.content);
                }
            }

            QuestController.instance.RefreshAchievementsPanel(true);
        }

        if (Button(ref x, ref y, w2, h, "Complete Gold"))
        {
            for (int i = 0; i < QuestController.achievements.Count; ++i)
            {
                if (QuestController.achievements[i].claimedStatus.content == 2)
                {
                    QuestController.achievements[i].progression.Add(QuestController.achievements[i].qty[2] - QuestController.achievements[i].progression.content);
                }
            }

            QuestController.instance.RefreshAchievementsPanel(true);
        }
    }
}
