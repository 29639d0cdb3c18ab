/*
 * Covers the red-packet flow with the switch answering 1, which turns packets on. The "mouse 2"
 * command raises a cash packet and "mouse 1" raises the withdraw panel. Opening a packet plays an
 * ad, during which the background music stops. It then shows the opened panel and saves the new
 * balance, the table index and the first-packet flag. The tests check the payouts, the balance
 * cap, the delayed close button, the withdraw panel and the promo buttons.
 */
using UnityEngine;
using Xunit;

public class RedPacketTests
{
    /// <summary>
    /// Each caller sets isFirstRedPacket in its save, the state the first packet leaves behind, so
    /// the packet raised here is the cash type.
    /// </summary>
    static void OpenCashPacket()
    {
        Engine.Command("mouse 2");
        Game.Run(0.05f);
        Assert.True(Game.Shown("Canvas/RedPacketPanel/RedPacketTypes/xjRed"));
        Game.Click("Canvas/RedPacketPanel/btnOpen");
        Game.Run(0.05f);
    }

    [Fact]
    public void NewPlayerPacketShowsOnceAndPaysAfterTheAd()
    {
        Game.NewSave();
        Game.Launch("1");
        // A fresh save raises the new-player packet at launch, together with the redPacketComing
        // sound.
        Assert.True(Game.Shown("Canvas/RedPacketPanel/RedPacketTypes/newPeopleRed"));
        Assert.False(Game.Shown("Canvas/RedPacketPanel/RedPacketTypes/xjRed"));
        Assert.Equal(("redPacketComing", true), (Game.Effect.clip.name, Game.Effect.isPlaying));

        Game.Click("Canvas/RedPacketPanel/btnOpen");
        // The music stops while the ad plays and comes back a few frames later, when the reward is
        // paid.
        Assert.False(Game.Bg.isPlaying);
        Game.Run(0.05f);
        Assert.True(Game.Bg.isPlaying);
        Assert.False(Game.Shown("Canvas/RedPacketPanel"));
        Assert.True(Game.Shown("Canvas/OpendRedPacketPanel/RedPacketTypes/newPeopleRed"));
        Assert.Equal("3.08元", Game.Text("Canvas/OpendRedPacketPanel/txtMoney"));
        Assert.Equal("rewardRedPacket", Game.Effect.clip.name);
        Data saved = Game.Saved;
        Assert.Equal(3.08, saved.allMoney, 4);
        Assert.Equal(1, saved.redPacket_Index);
        Assert.True(saved.isFirstRedPacket);

        Game.Click("Canvas/OpendRedPacketPanel/btnClose");
        Assert.False(Game.Shown("Canvas/OpendRedPacketPanel"));
        // After a relaunch, the saved first-packet flag keeps the new-player packet from showing
        // again.
        Game.Launch("1");
        Assert.False(Game.Shown("Canvas/RedPacketPanel"));
    }

    [Theory]
    [InlineData(3.08, 1, "1.00")]
    [InlineData(12.5, 5, "0.05")]
    [InlineData(15.0, 5, "0.03")]
    [InlineData(17.0, 5, "0.02")]
    [InlineData(18.5, 5, "0.01")]
    public void CashPacketPaysFromTheTableThenByBalanceBand(double balance, int index, string pay)
    {
        Game.NewSave(d => { d.allMoney = balance; d.redPacket_Index = index; d.isFirstRedPacket = true; });
        Game.Launch("1");
        OpenCashPacket();
        Assert.Equal(pay + "元", Game.Text("Canvas/OpendRedPacketPanel/txtMoney"));
        Assert.Equal(balance + double.Parse(pay), Game.Saved.allMoney, 4);
        Assert.Equal(balance < 12 ? index + 1 : index, Game.Saved.redPacket_Index);
    }

    [Fact]
    public void PacketCrossingTheCapPaysAndSwitchesCashOff()
    {
        // This balance plus the 0.01 paid crosses the cap, so cash packets are switched off in the
        // save.
        Game.NewSave(d => { d.allMoney = 19.495; d.isFirstRedPacket = true; });
        Game.Launch("1");
        OpenCashPacket();
        Assert.Equal("0.01元", Game.Text("Canvas/OpendRedPacketPanel/txtMoney"));
        Assert.False(Game.Saved.isOpenRedPacket);
        // The withdraw button stays up right after the payout and goes away only once the menu is
        // shown again.
        Assert.True(Game.Shown("Canvas/MainPanel/btnTX"));

        Game.ShowMenuAgain();
        Assert.False(Game.Shown("Canvas/MainPanel/btnTX"));
        Assert.False(Game.Shown("Canvas/MainPanel/btnLingHB"));
        Assert.False(Game.Shown("Canvas/MainPanel/imgHB"));
    }

    [Fact]
    public void CloseButtonGrowsOverTwoSecondsEvenWhenTimeIsPaused()
    {
        Game.NewSave(d => d.isFirstRedPacket = true);
        Game.Launch("1");
        // Time is stopped here, so the close button's growth has to run on unscaled time.
        Time.timeScale = 0;
        Engine.Command("mouse 2");
        Game.Run(1 / 60f);
        Transform close = Game.Get("Canvas/RedPacketPanel/btnClose").transform;
        Assert.True(close.localScale == Vector3.zero);
        Game.Run(1);
        // After one of the two seconds the scale is still between 0.02 and 0.05, so the growth
        // starts slowly.
        Assert.InRange(close.localScale.x, 0.02f, 0.05f);
        Game.Run(1.05f);
        Assert.True(close.localScale == Vector3.one);
    }

    [Fact]
    public void WithdrawPanelShowsBalanceAndHighlightsTheChosenAmount()
    {
        Game.NewSave(d => { d.allMoney = 3.5; d.isFirstRedPacket = true; });
        Game.Launch("1");
        Game.Click("Canvas/MainPanel/btnTX");
        const string panel = "Canvas/TiXianPanel";
        Assert.Equal("3.50元", Game.Text(panel + "/txtHBMoney"));
        Assert.Equal("3.50元", Game.Text(panel + "/txtCanTXMoney"));
        // The choice marker starts under the first amount button.
        Assert.Same(Game.Get(panel + "/TXJEBtns/btnMoney0").transform, Game.Get(panel + "/TXJEBtns/btnMoney0/imgChoose").transform.parent);
        Assert.Equal(" <color=#FFFFFFFF>20.0元</color>  ", Game.Text(panel + "/TXJEBtns/btnMoney0/txtMoney"));

        Game.Click(panel + "/TXJEBtns/btnMoney2");
        Assert.True(Game.Shown(panel + "/TXJEBtns/btnMoney2/imgChoose"));
        Assert.Equal(" <color=#FFFFFFFF>50.0元</color>  ", Game.Text(panel + "/TXJEBtns/btnMoney2/txtMoney"));
        Assert.Equal(" <color=#7686F3FF>20.0元</color>  ", Game.Text(panel + "/TXJEBtns/btnMoney0/txtMoney"));
        Game.Click(panel + "/btnTXJL");
        Assert.True(Game.Shown(panel + "/TXJLPanel"));
        Game.Click(panel + "/btnTX");
        // A balance of 3.50 is below the chosen 50.0, so withdrawing only shows the toast for too
        // little money.
        Assert.Contains("[toast] 提现金额不足", Game.Out.ToString());

        Game.Click(panel + "/btnClose");
        Assert.False(Game.Shown(panel));
        Engine.Command("mouse 1");
        Game.Run(0.05f);
        Assert.True(Game.Shown(panel));
    }

    [Fact]
    public void ReceiveButtonShowsTheReceivePanel()
    {
        Game.NewSave();
        Game.Launch("1");
        Game.Click("Canvas/MainPanel/btnLingHB");
        Assert.True(Game.Shown("Canvas/LingHBPanel"));
    }

    [Fact]
    public void PromoButtonsShowTheIconAndOpenTheAppOncePerClick()
    {
        Game.NewSave();
        Game.Launch("0");
        foreach (string button in new[] { "promoButton_1", "promoButton_2" })
        {
            var icon = Game.Image("Canvas/MainPanel/" + button);
            var size = ((RectTransform)icon.transform).sizeDelta;
            Assert.Equal(("promo.png", 96f, 96f), (icon.sprite.name, size.x, size.y));
        }
        Game.Click("Canvas/MainPanel/promoButton_1");
        Assert.Contains("[promo] opening the app promoted in slot 1", Game.Out.ToString());
        Assert.Equal(1, Game.Count("[event] count_cpht success=1"));

        // After the menu is shown again, each click still logs exactly one event, so the count
        // rises from 1 to 3 rather than two per click.
        Game.ShowMenuAgain();
        Game.Click("Canvas/MainPanel/promoButton_1");
        Game.Click("Canvas/MainPanel/promoButton_2");
        Assert.Equal(3, Game.Count("[event] count_cpht success=1"));
    }
}
