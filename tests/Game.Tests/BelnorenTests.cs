using System;
using Belnoren;
using SecPlayerPrefs;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The rules of the Belnoren parts that the jobs rest on, in-process: the debug menu's ten taps,
// the pools, the clock and the rewarded video's callbacks.
[Collection("Game statics")]
public class BelnorenRulesTests
{
    static void NewData()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Host.NewDataFolder());
        PlayerPrefs.DeleteAll();
    }

    // Ten taps switch the menu on with its panel still hidden: the game's UI keeps its input.
    [Fact]
    public void TenTapsSwitchTheDebugMenuOnAndLeaveTheGameUIOn()
    {
        NewData();
        SecurePlayerPrefs.SetInt("belnoren_debugmenu_enabledAll", 1);
        EventSystem events = new GameObject("events").AddComponent<EventSystem>();
        EventSystem.current = events;

        for (int i = 0; i < 10; i++)
            DebugMenu.TickOpen();

        Assert.True(DebugMenu.active);
        Assert.True(events.enabled);
    }

    // A pool hands out a new item while every one it holds is in use, with a prefab or without.
    [Fact]
    public void PoolsHandOutAnItemInUseNoMore()
    {
        TPool plain = new TPool();
        Assert.NotSame(plain.Get(), plain.Get());

        GameObject prefab = new GameObject("pooled");
        prefab.AddComponent<PoolObject>();
        TPool fromPrefab = new TPool(prefab);
        PoolObject first = fromPrefab.Get();
        Assert.NotNull(first);
        Assert.NotSame(first, fromPrefab.Get());
    }

    // Before the first frame has ended (frameCount 0) the clock already reads now.
    [Fact]
    public void NowSecondsReadsTheClockInTheFirstFrame()
    {
        long now = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        Assert.Equal(0, Time.frameCount);
        Assert.InRange(Tools.NowSeconds(), now - 5, now + 5);
    }

    // A network that reports the close before the finish: the close action runs once, and the
    // finish still gives the reward.
    [Fact]
    public void VideoClosedBeforeItsFinishClosesOnceAndRewards()
    {
        NewData();
        Options.music = new PrefBool("options_music", Pref.MergeType.Local, true);
        Publi.Initialize(new PubliNetwork[0]);
        int rewards = 0, closes = 0;
        Publi.ShowRewardedAd(() => rewards++, null, () => closes++);

        Publi.RewardedVideoClose();
        Publi.RewardedVideoFinished();

        Assert.Equal(1, rewards);
        Assert.Equal(1, closes);
    }
}
