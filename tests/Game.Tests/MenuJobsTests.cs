using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 8, jobs 2, 3, 7, 14 and 16 (job 1 is HostTests' start), each through the host.
public class MenuJobsTests
{
    // Job 2: a tap on the chef left of the centre steps back from the first restaurant round to the
    // last; two swipes pass the first (its share button back on) and rest on the second. Only where
    // the carousel rests for its delay is loaded and saved, and the next start opens there (its
    // price, 15 gems).
    [Fact]
    public void BrowsingSavesTheRestaurantWhereTheCarouselRests()
    {
        string data = Host.NewDataFolder();

        string output = Host.RunIn(data, "click MainMenuController 260 1080", "wait 1",
            "drag MainMenuController -300 0", "drag MainMenuController -300 0", "wait 1", "quit");

        Assert.Contains("scenarios[9](Clone): on", Host.After(output, "click"));
        string swipes = output.Substring(output.IndexOf("> drag"));
        Assert.DoesNotContain("scenarios[0](Clone): on", swipes);
        Assert.Contains("scenarios[1](Clone): on", swipes);
        Assert.Contains("MainMenuController/shareButton: on", Host.Each(output, "drag")[0]);
        Assert.Equal(1, Host.Saved(data, "actualScenaario"));
        Assert.Contains("MainMenuController/unlockButtonText: 15", Host.RunIn(data, "quit"));
    }

    // Job 3: with 20 gems, play on the locked second restaurant (15) buys it; on the third (25)
    // the 5 left are not enough and the store opens.
    [Fact]
    public void PlayOnALockedRestaurantBuysItWithGemsOrOpensTheStore()
    {
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "hardCoins", 20 } });

        string output = Host.RunIn(data, "drag MainMenuController -300 0", "wait 1", "GameControl.PlayButton",
            "drag MainMenuController -300 0", "wait 1", "GameControl.PlayButton", "quit");

        Assert.Contains("GameControl/coinsController/hardCoinsText: 5", Host.Each(output, "GameControl.PlayButton")[0]);
        Assert.Contains("StoreController: on", Host.After(output, "GameControl.PlayButton"));
        Assert.Equal(1, Host.Saved(data, "unlockedCharacters_1"));
        Assert.Equal(0, Host.Saved(data, "unlockedCharacters_2"));
        Assert.Equal(5, Host.Saved(data, "hardCoins"));
    }

    // Job 7: the first restaurant's second chef (unlocked, saved state 1) is chosen on its card and
    // takes the carousel's centre; the locked third one opens its preview with its progress.
    [Fact]
    public void ChoosingAChefEquipsItAndALockedOneIsPreviewed()
    {
        string data = Host.NewDataFolder();
        Host.Seed(data, new Dictionary<string, object> { { "chefsState_1", 1 } });

        string output = Host.RunIn(data, "ChefsUI[1].Click", "ChefsUI[2].Click", "quit");

        Assert.Contains("MainMenuController/chefsContainer/Chef 2(Clone): on", Host.After(output, "ChefsUI[1].Click"));
        Assert.Contains("GameControl/popupCanvas/ChefPopup/popup/progress: 0/300", Host.After(output, "ChefsUI[2].Click"));
        Assert.Equal(1, Host.Saved(data, "chefsEquipped_0"));
    }

    // Job 14: no remote-config provider is set up, so the server values shown are their defaults:
    // the second restaurant's price and the store's skin price (ServerInt), the gem upgrade's
    // chances (ServerString "0.5_1_..._6").
    [Fact]
    public void ServerValuesShowTheirDefaults()
    {
        string output = Host.Run("drag MainMenuController -300 0", "GameControl.Store", "quit");

        Assert.Contains("UpgradesPanelController/panels[2]/finalUpgradeInfo: 6%", output);
        Assert.Contains("MainMenuController/unlockButtonText: 15", Host.After(output, "drag"));
        Assert.Contains("StoreController/skinPrice: 20", Host.After(output, "GameControl.Store"));
    }
}

// The rules that the menu's jobs rest on, in-process.
[Collection("Game statics")]
public class MenuRulesTests
{
    // Quests, prizes and skins are drawn with it: never an excluded number, each weight staying
    // with its own number, int.MinValue when nothing is left or the weights don't fit the range.
    [Fact]
    public void GiveMeANumberDrawsOnlyAllowedNumbersByTheirOwnWeights()
    {
        HashSet<int> drawn = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            drawn.Add(GameControl.GiveMeANumber(3, 6, new HashSet<int> { 4 }));
            Assert.Equal(2, GameControl.GiveMeANumber(0, 2, new HashSet<int> { 0 }, new float[] { 5f, 0f, 1f }));
        }
        Assert.Equal(new HashSet<int> { 3, 5, 6 }, drawn);
        Assert.Equal(int.MinValue, GameControl.GiveMeANumber(0, 1, new HashSet<int> { 0, 1 }));
        Assert.Equal(int.MinValue, GameControl.GiveMeANumber(0, 2, new HashSet<int>(), new float[] { 1f, 1f }));
    }

    // Job 16 (the host has one screen, 1080 x 1920, and prints no camera): at 9:16 the main camera
    // keeps the whole screen, so a canvas keeps its reference height, its scaler is switched on and
    // its safe content spans the screen. AspectRatioCorrector sizes the camera by where the aspect
    // lies between its two ratios; the canvas matches width below the inflex ratio, height above.
    [Fact]
    public void ScreenFitKeepsTheWholeScreenAndSizesTheCameraByAspect()
    {
        Camera cam = new GameObject("camera").AddComponent<Camera>();
        CameraController fitter = cam.gameObject.AddComponent<CameraController>();
        fitter.main = true;
        fitter.cam = cam;
        GameObject canvas = new GameObject("canvas");
        CanvasFix fix = canvas.AddComponent<CanvasFix>();
        fix.canvas = canvas.AddComponent<Canvas>();
        fix.canvasScaler = canvas.AddComponent<CanvasScaler>();
        fix.canvasScaler.referenceResolution = new Vector2(1080, 1920);
        fix.canvasScaler.enabled = false;
        RectTransform safe = new GameObject("safe").AddComponent<RectTransform>();
        fix.safeContent = new[] { safe };

        canvas.SendMessage("Awake");
        cam.gameObject.SendMessage("Awake");

        Assert.Equal(1f, cam.rect.width);
        Assert.Equal(1f, cam.rect.height);
        Assert.Equal(1920f, fix.canvasScaler.referenceResolution.y);
        Assert.True(fix.canvasScaler.enabled);
        Assert.True(safe.anchorMin == Vector2.zero && safe.anchorMax == Vector2.one);

        AspectRatioCorrector corrector = new GameObject("corrector").AddComponent<AspectRatioCorrector>();
        corrector.cam = cam;
        corrector.canvasScaler = fix.canvasScaler;
        corrector.referenceSize = 5f;
        corrector.inflexSize = 7f;
        // 9:16 lies a quarter of the way from 1:2 to 3:4.
        corrector.startingWidth = 1; corrector.startingLength = 2; corrector.inflexWidth = 3; corrector.inflexLength = 4;
        corrector.gameObject.SendMessage("Update");
        Assert.Equal(5.5f, cam.orthographicSize, 3);
        Assert.Equal(0f, fix.canvasScaler.matchWidthOrHeight);
        // 9:16 is wider than 1:4 to 1:2.
        corrector.startingWidth = 1; corrector.startingLength = 4; corrector.inflexWidth = 1; corrector.inflexLength = 2;
        corrector.gameObject.SendMessage("Update");
        Assert.Equal(7f, cam.orthographicSize, 3);
        Assert.Equal(1f, fix.canvasScaler.matchWidthOrHeight);
    }
}
