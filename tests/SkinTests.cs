/*
 * Checks the skin library: the gun and scene tabs, the lock fill, unlocking by stars or levels,
 * trials earned by watching a video, and expiry of those trials. Items are cloned under Grids and
 * reached by the engine path SkinItem(Clone), then #1, #2 and so on for later copies. An item's
 * child 3 is its lock and child 4 its in-use mark. Choices go to the in-memory GameData and to the
 * save file, and trial deadlines go to PlayerPrefs under the skin's name, where LimitTimeMgr reads
 * them back at launch and whenever the library opens.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

public class SkinTests
{
    const string Grids = "Canvas/SkinPanel/Grids";

    /// <summary>
    /// Index 0 has no suffix, while index 2 gives SkinItem(Clone)#2.
    /// </summary>
    static string Item(int index) => Grids + "/SkinItem(Clone)" + (index > 0 ? "#" + index : "");
    static bool Part(int index, int child) => Game.Get(Item(index)).transform.GetChild(child).gameObject.activeSelf;

    static void OpenSkins()
    {
        Game.Click("Canvas/MainPanel/skinBtn");
        Game.Run(0.1f);
    }

    static void AssertTab(string[] names, string[] files, int inUse)
    {
        // Only active items are counted, so a tab must show exactly as many items as it has names.
        Assert.Equal(names.Length, Game.Get(Grids).transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        for (int i = 0; i < names.Length; i++)
        {
            Assert.Equal(names[i], Game.Text(Item(i) + "/txtName"));
            Assert.Equal(files[i], Game.Image(Item(i) + "/icon").sprite.name);
            Assert.Equal(i == inUse, Part(i, 4));
        }
    }

    [Fact]
    public void SkinLibraryShowsBothTabsWithLocksAndTheSkinInUse()
    {
        // 12 stars and a max level of 4 give known lock fills below, and owning chengshi with
        // defaultScence 1 makes it the scene in use.
        Game.NewSave(d => { d.starArray[1] = 12; d.maxPassLv = 4; d.defaultScence = 1; d.ScenceSkinDic["chengshi"] = true; });
        Game.Launch("0");
        OpenSkins();
        AssertTab(GameData.gunName, GameData.gunFile, 0);
        Assert.False(Part(0, 3));
        Assert.True(Part(2, 3));
        // The lock fill is the share still missing: with 12 of 50 stars it is 38 / 50 = 0.76.
        Assert.Equal((50 - 12) / 50f, Game.Image(Item(2) + "/lock").fillAmount, 4);

        Game.Click("Canvas/SkinPanel/scenceSkinBtn");
        AssertTab(GameData.scenceName, GameData.scenceFile, 1);
        Assert.False(Part(1, 3));
        // For the third scene, 4 of 15 levels leaves 11 / 15, about 0.7333.
        Assert.Equal((15 - 4) / 15f, Game.Image(Item(2) + "/lock").fillAmount, 4);

        Game.Click("Canvas/SkinPanel/CloseBtn");
        // Reopening the library returns to the gun tab.
        OpenSkins();
        AssertTab(GameData.gunName, GameData.gunFile, 0);
    }

    [Fact]
    public void ChoosingAnOwnedSkinAppliesAndSavesIt()
    {
        Game.NewSave(d => { d.GunSkinDic["gunSkin3"] = true; d.ScenceSkinDic["chengshi"] = true; });
        Game.Launch("0");
        OpenSkins();
        // Item 2 is gunSkin3, which is saved as defaultGunSkin 2, one less than its number.
        Game.Click(Item(2));
        Assert.True(Game.Shown("Player/gunSkin3"));
        Assert.False(Game.Shown("Player/gunSkin1"));
        Assert.True(Part(2, 4) && !Part(0, 4));
        Assert.Equal(2, Game.Saved.defaultGunSkin);

        Game.Click("Canvas/SkinPanel/scenceSkinBtn");
        Game.Click(Item(1));
        Assert.True(Game.Shown("chengshi"));
        Assert.False(Game.Shown("haidao"));
        Assert.Equal(1, Game.Saved.defaultScence);

        Game.Launch("0");
        Assert.True(Game.Shown("Player/gunSkin3"));
        Assert.True(Game.Shown("chengshi"));
        OpenSkins();
        Assert.True(Part(2, 4));
    }

    [Fact]
    public void LockedSkinOpensTheTipUnlessItsConditionIsMet()
    {
        Game.NewSave(d => { d.starArray[1] = 12; d.maxPassLv = 4; });
        Game.Launch("0");
        OpenSkins();
        Game.Click(Item(2));
        Game.Run(0.1f);
        Assert.True(Game.Shown("Canvas/SkinTipPanel"));
        // The tip shows the condition and the progress toward it, here 12 of 50 stars.
        Assert.Equal("获得星星数达到50", Game.Text("Canvas/SkinTipPanel/txtInfo"));
        Assert.Equal("12/50", Game.Text("Canvas/SkinTipPanel/txtTiaoJian"));
        Assert.Equal("gunSkin3", Game.Image("Canvas/SkinTipPanel/skinImg").sprite.name);
        Game.Click("Canvas/SkinTipPanel/closeBtn");
        Assert.False(Game.Shown("Canvas/SkinTipPanel"));

        Game.Click("Canvas/SkinPanel/scenceSkinBtn");
        Game.Click(Item(2));
        Assert.Equal("达到15关", Game.Text("Canvas/SkinTipPanel/txtInfo"));
        Assert.Equal("4/15", Game.Text("Canvas/SkinTipPanel/txtTiaoJian"));
        Game.Click("Canvas/SkinTipPanel/closeBtn");

        // Raising the in-memory max level to 5 meets chengshi's condition, so clicking it unlocks,
        // saves and applies the skin without opening the tip.
        DataManager.GetInstance().GameData.maxPassLv = 5;
        Game.Click(Item(1));
        Assert.False(Game.Shown("Canvas/SkinTipPanel"));
        Assert.False(Part(1, 3));
        Assert.True(Game.Shown("chengshi"));
        Assert.True(Game.Saved.ScenceSkinDic["chengshi"]);
        Assert.Equal(1, Game.Saved.defaultScence);
    }

    [Fact]
    public void VideoTrialMakesTheSkinOwnedUntilItsDeadline()
    {
        Game.NewSave();
        Game.Launch("0");
        OpenSkins();
        Game.Click(Item(2));
        Game.Run(0.1f);
        // When the ad is not watched, no trial is given: the music comes back, the tip stays open
        // and the skin stays unowned.
        LyAds.watched = false;
        Game.Click("Canvas/SkinTipPanel/limitSkinBtn");
        Game.Run(0.05f);
        Assert.True(Game.Bg.isPlaying);
        Assert.True(Game.Shown("Canvas/SkinTipPanel"));
        Assert.False(DataManager.GetInstance().GameData.GunSkinDic["gunSkin3"]);

        LyAds.watched = true;
        Game.Click("Canvas/SkinTipPanel/limitSkinBtn");
        Assert.False(Game.Bg.isPlaying);
        Game.Run(0.05f);

        Assert.True(Game.Bg.isPlaying);
        Assert.False(Game.Shown("Canvas/SkinTipPanel"));
        Assert.True(Game.Shown("Player/gunSkin3"));
        Assert.True(Game.Saved.GunSkinDic["gunSkin3"]);
        Assert.Equal(2, Game.Saved.defaultGunSkin);
        DateTime deadline = DateTime.Parse(PlayerPrefs.GetString("gunSkin3"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        // The deadline lies within the last tenth of an hour before now plus VideoSkinHours, and
        // CheckVideoSkin reports false while the deadline has not yet passed.
        Assert.InRange(deadline, DateTime.Now.AddHours(LimitTimeMgr.VideoSkinHours - 0.1), DateTime.Now.AddHours(LimitTimeMgr.VideoSkinHours));
        Assert.False(LimitTimeMgr.Instance.CheckVideoSkin("gunSkin3"));
    }

    [Fact]
    public void ExpiredTrialsAreTakenBackAtStartAndWhenTheLibraryOpens()
    {
        Game.NewSave(d =>
        {
            d.GunSkinDic["gunSkin3"] = d.GunSkinDic["gunSkin4"] = d.ScenceSkinDic["chengshi"] = true;
            d.defaultGunSkin = 2;
        });
        string past = DateTime.Now.AddMinutes(-1).ToString("o", CultureInfo.InvariantCulture);
        // Deadlines one minute in the past are written before launch, so startup finds all three
        // trials expired.
        foreach (string skin in new[] { "gunSkin3", "gunSkin4", "chengshi" }) LimitTimeMgr.Instance.SetVideoSkinDeadline(skin, past);
        Game.Launch("0");

        Data saved = Game.Saved;
        Assert.False(saved.GunSkinDic["gunSkin3"] || saved.GunSkinDic["gunSkin4"] || saved.ScenceSkinDic["chengshi"]);
        // Taking back the skins in use also sets both defaults back to 0.
        Assert.Equal((0, 0), (saved.defaultGunSkin, saved.defaultScence));
        Assert.True(Game.Shown("Player/gunSkin1"));
        Assert.False(Game.Shown("Player/gunSkin3"));

        OpenSkins();
        Game.Click("Canvas/SkinPanel/scenceSkinBtn");
        Game.Click(Item(2));
        Game.Click("Canvas/SkinTipPanel/limitSkinBtn");
        Game.Run(0.05f);
        Assert.True(Game.Shown("xueshan"));
        // This trial expires while the library is open. It is taken back only when the library
        // opens again, which also returns the scene to haidao.
        LimitTimeMgr.Instance.SetVideoSkinDeadline("xueshan", past);
        Game.Click("Canvas/SkinPanel/CloseBtn");
        OpenSkins();
        Assert.False(Game.Saved.ScenceSkinDic["xueshan"]);
        Assert.Equal(0, Game.Saved.defaultScence);
        Assert.True(Game.Shown("haidao"));
        Assert.False(Game.Shown("xueshan"));
    }
}
