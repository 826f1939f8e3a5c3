/*
 * Shows one achievement as a UI row. Refresh fills the text, progress bar, tier logos and claim
 * button from the stored achievement. Button claims the reward through the quest controller and
 * then redraws, while Update pulses the claim button whenever the notification is shown.
 * SetAchievement must run before Refresh or Button read the achievement.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanel : MonoBehaviour
{
	public Image progressionBar;

	public Text description;

	public Text progressionText;

	public CanvasGroup claimButton;

	public Image logoBackground;

	public Image hardCoinLogo;

	public Image logoNumber;

	public Sprite[] logoBackgrounds;

	public Sprite[] logoNumbers;

	public Image notification;

	private QuestController.Achievement achievement;

	public void SetAchievement(QuestController.Achievement _achievement)
	{
		this.achievement = _achievement;
	}

	public void Button()
	{
		MelvovexAudio.WEvent("button", 0f, 1f, 1f);
		// A positive return is the reward granted; zero or less means nothing was claimed, so only
		// the redraw at the end runs.
		int reward = QuestController.instance.DoAchievement(this.achievement.id);
		if (reward > 0)
		{
			GameControl.instance.coinsController.StartAnim(1, this.claimButton.transform.position, reward, false);
			QuestController.instance.EvaluateAchievements();
			QuestController.instance.RefreshAchievementsPanel(false);
		}
		this.Refresh();
	}

	public void Refresh()
	{
		int tier = 0;
		for (int i = 0; i < this.achievement.qty.Length; i++)
		{
			if (this.achievement.progression.content >= this.achievement.qty[i])
			{
				tier++;
			}
		}
		// The tier shown comes from the claimed count, clamped to 0..2 so it stays a valid qty
		// index; for example claimedStatus 3 gives tier 2, the last target.
		tier = this.achievement.claimedStatus.content;
		tier = Mathf.Clamp(tier, 0, 2);
		this.progressionText.text = string.Concat(new object[]
		{
			Mathf.Clamp(this.achievement.progression.content, 0, this.achievement.qty[tier]),
			"/",
			this.achievement.qty[tier]
		});
		// Item1 selects the description text, and an Item2 of -1 means there is no objective text
		// to put in place of {y}.
		string text = Localization.GetText("quests_achievements_new", this.achievement.localizationIndex.Item1, false);
		if (this.achievement.localizationIndex.Item2 != -1)
		{
			text = text.Replace("{y}", Localization.GetText(QuestController.GetLocalizationIndex(this.achievement.objective), this.achievement.localizationIndex.Item2, false));
		}
		this.description.text = text.Replace("{x}", this.achievement.qty[tier] + string.Empty);
		// Statuses 0 to 2 are still in progress and index the sprite arrays directly; 3 or more
		// shows the finished look with every indicator hidden.
		if (this.achievement.claimedStatus.content < 3)
		{
			this.progressionBar.fillAmount = (float)Mathf.Clamp(this.achievement.progression.content, 0, this.achievement.qty[tier]) / (float)this.achievement.qty[tier];
			this.logoBackground.sprite = this.logoBackgrounds[this.achievement.claimedStatus.content];
			this.logoNumber.enabled = true;
			this.logoNumber.sprite = this.logoNumbers[this.achievement.claimedStatus.content];
			this.hardCoinLogo.enabled = true;
			if (this.achievement.progression.content >= this.achievement.qty[tier])
			{
				this.claimButton.alpha = 1f;
				this.notification.enabled = true;
			}
			else
			{
				this.claimButton.alpha = 0.5f;
				this.notification.enabled = false;
			}
		}
		else
		{
			this.progressionBar.fillAmount = 1f;
			this.logoBackground.sprite = this.logoBackgrounds[3];
			this.logoNumber.enabled = false;
			this.hardCoinLogo.enabled = false;
			this.claimButton.alpha = 0f;
			this.notification.enabled = false;
		}
	}

	private void Update()
	{
		// While the notification shows, the scale swings between 0.9 and 1.1; PingPong on doubled
		// time completes one full swing per second.
		this.claimButton.transform.localScale = Vector3.one * ((!this.notification.enabled) ? 1f : Mathf.Lerp(0.9f, 1.1f, Mathf.PingPong(Time.timeSinceLevelLoad * 2f, 1f)));
	}
}
