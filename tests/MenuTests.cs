/*
 * Each test writes a save, launches to the main menu and checks what the menu builds from that
 * save: the music, the scene backdrop, the cannon skin, the level page and the safe-area inset of
 * the main panel. Game.Launch resets every game static first, so each launch reads only the save
 * on disk.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuPlaysMusicAndShowsSavedSkinsAndCannon()
    {
        // defaultScence 2 selects the xueshan backdrop, and defaultGunSkin 1 shows
        // Player/gunSkin2, one past its index, as the asserts below check.
        Game.NewSave(d => { d.defaultScence = 2; d.defaultGunSkin = 1; d.musicVolume = 0.25; });
        Game.Launch("0");

        Assert.Equal("总星数:0", Game.Text("Canvas/MainPanel/txtScore"));
        Assert.Equal("bgMusic", Game.Bg.clip.name);
        Assert.True(Game.Bg.loop);
        Assert.True(Game.Bg.isPlaying);
        Assert.Equal(0.25f, Game.Bg.volume, 3);
        Assert.True(Game.Shown("xueshan"));
        Assert.False(Game.Shown("haidao"));
        Assert.True(Game.Shown("Player/gunSkin2"));
        Assert.False(Game.Shown("Player/gunSkin1"));

        Transform cannon = Game.Get("Player").transform;
        // The cannon is moved and the menu is shown again, which checks that showing the menu puts
        // the cannon back at the origin.
        cannon.position = new Vector3(0, -3, 0);
        Game.ShowMenuAgain();
        Assert.True(cannon.position == Vector3.zero);
    }

    [Fact]
    public void LevelPanelOpensOnTheMaxLevelsPageAndTurnsPages()
    {
        Game.NewSave(d => d.maxPassLv = 15);
        Game.Launch("0");
        Game.Click("Canvas/MainPanel/levelBtn");
        Game.Run(0.1f);
        // A max level of 15 still opens on page 1, while 16 opens on page 2.
        Assert.Equal("1/10", Game.Text("Canvas/LevelPanel/txtPages"));

        Game.NewSave(d => d.maxPassLv = 16);
        Game.Launch("0");
        Game.Click("Canvas/MainPanel/levelBtn");
        Game.Run(1);
        Assert.Equal("2/10", Game.Text("Canvas/LevelPanel/txtPages"));
        Scrollbar bar = Game.Get("Canvas/LevelPanel/Scrollbar").GetComponent<Scrollbar>();
        // The scrollbar settles on (page - 1) / (pages - 1), which for page 2 of 10 is 1 / 9 =
        // 0.1111.
        Assert.Equal(0.1111f, bar.value, 4);

        Game.Click("Canvas/LevelPanel/btnLeft");
        Game.Click("Canvas/LevelPanel/btnLeft");
        Assert.Equal("1/10", Game.Text("Canvas/LevelPanel/txtPages"));
        // Twelve clicks go past the last page, so the count stops at 10/10, just as the two left
        // clicks stopped at 1/10.
        for (int i = 0; i < 12; i++) Game.Click("Canvas/LevelPanel/btnRight");
        Assert.Equal("10/10", Game.Text("Canvas/LevelPanel/txtPages"));
        Game.Run(1);
        Assert.Equal(1f, bar.value, 4);

        Engine.Command("drag Canvas/LevelPanel/ScrollView 0.06");
        Assert.Equal("2/10", Game.Text("Canvas/LevelPanel/txtPages"));
        Game.Run(1);
        Assert.Equal(0.111f, bar.value, 4);
    }

    [Fact]
    public void MainPanelIsInsetByTheScreensSafeArea()
    {
        Game.NewSave();
        // The four values become left 10, top 88, right 20 and bottom 34: offsetMin takes left and
        // bottom, and offsetMax takes the negated right and top.
        Environment.SetEnvironmentVariable("UNITY_SAFE_AREA", "10,88,20,34");
        Game.Launch("0");
        var rect = (RectTransform)Game.Get("Canvas/MainPanel").transform;
        Assert.Equal((10f, 34f, -20f, -88f), (rect.offsetMin.x, rect.offsetMin.y, rect.offsetMax.x, rect.offsetMax.y));

        Game.NewSave();
        Game.Launch("0");
        rect = (RectTransform)Game.Get("Canvas/MainPanel").transform;
        Assert.Equal((0f, 0f, 0f, 0f), (rect.offsetMin.x, rect.offsetMin.y, rect.offsetMax.x, rect.offsetMax.y));
    }
}
