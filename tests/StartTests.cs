/*
 * Covers the first scene: the default save, the remote switch that turns red packets on, the scene
 * change, and GameLoder.Init. The failed signature check keeps Init from running, so Game.Init
 * invokes it by hand. The native dispatch counter from the welvabex library shows whether a call
 * went through the SDK loader.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using LitJson;
using UnityEngine;
using welvabex;
using Xunit;

public class StartTests
{
    [DllImport("welvabex")]
    static extern int Welvabex_SdkLoader_dispatchCount();

    [Fact]
    public void FirstSceneOpensMainMenuAndWritesDefaultSave()
    {
        Game.NewSave();
        Game.Launch("1");

        Assert.True(Game.Shown("Canvas/MainPanel"));
        foreach (string panel in new[] { "LevelPanel", "SetPanel", "RankPanel", "SkinPanel" })
            Assert.False(Game.Shown("Canvas/" + panel));
        Assert.Equal("总星数:0", Game.Text("Canvas/MainPanel/txtScore"));
        // A new save holds exactly the defaults of Data.
        Assert.Equal(JsonMapper.ToJson(new Data()), File.ReadAllText(Game.SaveFile));
        Assert.DoesNotContain("Error:", Game.Out.ToString());
    }

    [Theory]
    [InlineData("1", true)]
    [InlineData("0", false)]
    [InlineData("2", false)]
    [InlineData(null, false)]
    public void SwitchAnswerSetsRedPacketsAndSceneOpensAfter(string answer, bool open)
    {
        Game.NewSave();
        Game.StartFirstScene(answer);
        // The wait starts at the first entry in Engine.invokes. The scene is still the loader 0.65
        // s later and has changed by 0.75 s.
        Game.Until(() => Engine.invokes.Count > 0);
        Game.Run(0.65f);
        Assert.Equal("GameLoder", Engine.sceneName);
        Game.Run(0.1f);
        Assert.Equal("GameScence", Engine.sceneName);

        Assert.Contains("[toast] 签名无效", Game.Out.ToString());
        Assert.Contains(LyGames.getPrjectId(), Game.Out.ToString());
        Assert.Equal(open, GameLoder.isOpenRedPacket);
        Game.Run(0.1f);
        Assert.Equal(open, Game.Shown("Canvas/MainPanel/btnTX"));
        Assert.Equal(open, Game.Shown("Canvas/MainPanel/btnLingHB"));
    }

    [Fact]
    public void SwitchBodyThatIsNotJsonLeavesRedPacketsOffAndSceneStillOpens()
    {
        Game.NewSave();
        Directory.CreateDirectory(Path.Combine(Game.DataPath, "lwgame"));
        File.WriteAllText(Path.Combine(Game.DataPath, "lwgame", "get_game_switch"), "<html>502 Bad Gateway</html>");
        // The URL map is swapped after the first scene is built, so the switch reads a file whose
        // body is HTML rather than JSON.
        Game.Launch("1", () => Environment.SetEnvironmentVariable("UNITY_URL_MAP", Program.SwitchHost + "=file://" + Game.DataPath));
        Assert.False(GameLoder.isOpenRedPacket);
        Assert.True(Game.Shown("Canvas/MainPanel"));
    }

    [Fact]
    public void InitBehindSignatureCheckStartsSdkAdsAndRank()
    {
        Game.NewSave();
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 30;
        int dispatches = 0;
        Game.Launch("1", () =>
        {
            // Calling Init by hand adds no dispatch, while the launch adds exactly one afterwards.
            dispatches = Welvabex_SdkLoader_dispatchCount();
            Game.Init();
            Assert.Equal(dispatches, Welvabex_SdkLoader_dispatchCount());
        });

        Assert.Equal(dispatches + 1, Welvabex_SdkLoader_dispatchCount());
        Assert.True(LyCrash.on);
        string output = Game.Out.ToString();
        Assert.Contains("[event] game_start", output);
        Assert.Contains("[ad] sysplash playing", output);
        Assert.Contains("[event] count_splash", output);
        // Init turns vSync off and removes the frame-rate limit, replacing the values set above.
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Equal(-1, Application.targetFrameRate);
        UserInfo me = GameRank.getSelfInfo("kxps");
        // With no stored info, the player becomes a guest whose name ends in four digits.
        Assert.Matches("^游客\\d{4}$", me.userName);
        Assert.Equal("0", me.score_all);
        Assert.NotNull(DataManager.GetInstance().WeekRankItemList);

        LyGames.awakenListener();
        Assert.Contains("[ad] sysawaken playing", Game.Out.ToString());
        Assert.Contains("[event] count_awaken", Game.Out.ToString());
    }

    [Fact]
    public void RankRefreshRetriesEverySixtySecondsUntilTheStoreReads()
    {
        Game.NewSave();
        string store = Path.Combine(Game.DataPath, "rank_store.json");
        File.WriteAllText(store, "{ not json");
        Game.Launch("1", Game.Init);
        // The refresh runs at start and then every 60 s, so 61 s of an unreadable store gives two
        // failures.
        Game.Run(61);
        Assert.Equal(2, Game.Count("UpdateRankInfo retCode: 1"));
        Assert.Null(DataManager.GetInstance().WeekRankItemList);

        File.WriteAllText(store, "{}");
        Game.Run(60);
        Assert.Equal(1, Game.Count("UpdateRankInfo retCode: 0"));
        Assert.NotNull(DataManager.GetInstance().WeekRankItemList);
        // Once a read succeeds, the retries stop, and no further success appears in the next 61 s.
        Game.Run(61);
        Assert.Equal(1, Game.Count("UpdateRankInfo retCode: 0"));
    }

    [Fact]
    public void UserInfoReadsTheStoredInfoAndSubmitsOnSet()
    {
        Game.NewSave();
        Game.Launch("0");
        DataManager data = DataManager.GetInstance();
        // Setting UserInfo submits it, and reading it back returns the new values.
        data.UserInfo = new UserInfo { userName = "小明", sex = 1, headImgUrl = "1", score_all = "7", score_week = "2" };
        Assert.Contains("submit USER INFO SUCCESS", Game.Out.ToString());
        Assert.Equal("小明", data.UserInfo.userName);
        Assert.Equal("7", data.UserInfo.score_all);

        // Pointing the rank-store variable at the data folder makes the submit fail with the
        // network-error toast.
        Environment.SetEnvironmentVariable("WELVABEX_RANK_STORE", Game.DataPath);
        data.UserInfo = new UserInfo { userName = "小红" };
        Assert.Contains("[toast] 网络错误，请检查网络", Game.Out.ToString());
    }
}
