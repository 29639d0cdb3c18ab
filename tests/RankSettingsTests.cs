/*
 * Drives the rank and settings panels. The rank test writes rank_store.json into the data folder
 * and launches with Game.Init as the behind-check, because Init is what loads the store; a launch
 * without it shows an empty board. The settings test changes every control, checks which names the
 * close button rejects, and follows the accepted values into the save file, into GameRank's stored
 * self info and across a later launch.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

public class RankSettingsTests
{
    /// <summary>
    /// A row's children by index are 0 the medal image, 1 the holder of the rank number, 2 the name
    /// and 4 the score.
    /// </summary>
    static Transform Row(int index) => Game.Get("Canvas/RankPanel/grids").transform.GetChild(index);

    [Fact]
    public void RankPanelListsPlayersByScoreWithMedalsAndMyRank()
    {
        Game.NewSave();
        var players = new JsonArray();
        // The entries are written out of order, so the panel has to sort them by score_all,
        // highest first.
        foreach ((string name, string score) in new[] { ("阿二", "40"), ("阿一", "50"), ("阿四", "20"), ("阿三", "30"), ("阿五", "10") })
            players.Add(new JsonObject { ["userId"] = name, ["userName"] = name, ["sex"] = 0, ["headImgUrl"] = "0", ["score_all"] = score, ["score_week"] = "0" });
        File.WriteAllText(Path.Combine(Game.DataPath, "rank_store.json"), new JsonObject { ["kxps"] = players }.ToJsonString());
        Game.Launch("0", Game.Init);
        Game.Click("Canvas/MainPanel/rankBtn");
        Game.Run(0.1f);

        string me = GameRank.getSelfInfo("kxps").userName;
        // The player's own entry follows the five others; it scores 0 and so ranks sixth.
        string[] names = { "阿一", "阿二", "阿三", "阿四", "阿五", me };
        string[] scores = { "50", "40", "30", "20", "10", "0" };
        string[] medals = { "diyi", "dier", "disan" };
        Assert.Equal(6, Game.Get("Canvas/RankPanel/grids").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(names[i], Row(i).GetChild(2).GetComponent<Text>().text);
            Assert.Equal(scores[i], Row(i).GetChild(4).GetComponent<Text>().text);
            // Only the top three rows show a medal (diyi, dier, disan); from the fourth row on,
            // the number i + 1 is shown instead.
            Assert.Equal(i < 3, Row(i).GetChild(0).gameObject.activeSelf);
            Assert.Equal(i >= 3, Row(i).GetChild(1).gameObject.activeSelf);
            if (i < 3) Assert.Equal(medals[i], Row(i).GetChild(0).GetComponent<Image>().overrideSprite.name);
            else Assert.Equal((i + 1).ToString(), Row(i).GetChild(1).GetChild(0).GetComponent<Text>().text);
        }
        Assert.Equal(me, Game.Text("Canvas/RankPanel/txtMyName"));
        Assert.Equal("6", Game.Text("Canvas/RankPanel/txtMyRank"));
        Assert.Equal("0", Game.Text("Canvas/RankPanel/txtMyScore"));

        // Without Init no rank data is loaded, so my rank reads "..." and the first row stays
        // hidden.
        Game.NewSave();
        Game.Launch("0");
        Game.Click("Canvas/MainPanel/rankBtn");
        Game.Run(0.1f);
        Assert.Equal("...", Game.Text("Canvas/RankPanel/txtMyRank"));
        Assert.False(Row(0).gameObject.activeSelf);
    }

    [Fact]
    public void SettingsShowStoredInfoCheckTheNameAndSaveOnClose()
    {
        Game.NewSave(d => { d.musicVolume = 0.3; d.sfxVolume = 0.8; });
        Game.Launch("0", Game.Init);
        string guest = GameRank.getSelfInfo("kxps").userName;
        Game.Click("Canvas/MainPanel/setBtn");
        Game.Run(0.1f);
        Assert.Equal(guest, Game.Get("Canvas/SetPanel/nameField").GetComponent<InputField>().text);
        Assert.Equal(0.3f, Game.Get("Canvas/SetPanel/yinYueSld").GetComponent<Slider>().value, 3);
        Assert.Equal(0.8f, Game.Get("Canvas/SetPanel/yinXiaoSld").GetComponent<Slider>().value, 3);
        // The head image starts as man for the guest.
        Assert.Equal("man", Game.Image("Canvas/SetPanel/headImg").overrideSprite.name);

        Game.Click("Canvas/SetPanel/womanBtn");
        Assert.Equal("woman", Game.Image("Canvas/SetPanel/headImg").overrideSprite.name);
        Assert.Equal("<color=#8a5695>女</color>", Game.Text("Canvas/SetPanel/womanBtn/txtWoman"));
        Assert.Equal("<color=#323232FF>男</color>", Game.Text("Canvas/SetPanel/manBtn/txtMan"));
        // Moving a slider changes the MusicMgr volumes at once, before anything is saved.
        Engine.Command("slide Canvas/SetPanel/yinYueSld 0.7");
        Engine.Command("slide Canvas/SetPanel/yinXiaoSld 0.5");
        Game.Run(0.05f);
        Assert.Equal(0.7f, MusicMgr.Instance.BgVolume, 3);
        Assert.Equal(0.5f, MusicMgr.Instance.EffectVolmue, 3);

        // A rejected name and an empty name both keep the panel open and write nothing, so the
        // saved music volume is still the starting 0.3.
        Engine.Command("type Canvas/SetPanel/nameField 我是傻逼");
        Game.Click("Canvas/SetPanel/CloseBtn");
        Assert.Contains("[toast] 昵称包含非法字符", Game.Out.ToString());
        Engine.Command("type Canvas/SetPanel/nameField");
        Game.Click("Canvas/SetPanel/CloseBtn");
        Assert.Contains("[toast] 昵称不能为空", Game.Out.ToString());
        Assert.True(Game.Shown("Canvas/SetPanel"));
        Assert.Equal(0.3, Game.Saved.musicVolume, 3);

        Engine.Command("type Canvas/SetPanel/nameField 小红");
        Game.Click("Canvas/SetPanel/CloseBtn");
        Assert.Contains("[toast] 设置成功", Game.Out.ToString());
        Assert.False(Game.Shown("Canvas/SetPanel"));
        // Only an accepted name saves. The slider volumes reach the save file, and the woman
        // choice is stored as sex 1 with head image "1".
        Assert.Equal((0.7, 0.5), (System.Math.Round(Game.Saved.musicVolume, 3), System.Math.Round(Game.Saved.sfxVolume, 3)));
        UserInfo stored = GameRank.getSelfInfo("kxps");
        Assert.Equal(("小红", 1, "1"), (stored.userName, stored.sex, stored.headImgUrl));

        // The first pass checks the panel in the same run and the second after a relaunch, so the
        // name and head image must come from what was stored.
        for (int launch = 0; launch < 2; launch++)
        {
            Game.Click("Canvas/MainPanel/setBtn");
            Assert.Equal("小红", Game.Get("Canvas/SetPanel/nameField").GetComponent<InputField>().text);
            Assert.Equal("woman", Game.Image("Canvas/SetPanel/headImg").overrideSprite.name);
            Game.Launch("0");
        }
    }
}
