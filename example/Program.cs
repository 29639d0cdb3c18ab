// The example does Unity's part: it builds the two scenes in code (the objects, components and field
// values that Unity's scene files would hold), registers blank placeholder assets, and runs the
// stand-in player on the console.
// Usage: dotnet run --project example [-- --switch V]   (V: the switch server's answer; none: no server)
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using welvabex;

public static class Program
{
    /// <summary>
    /// Engine.MapUrl rewrites URLs that begin with this host so they go to the local switch server,
    /// through the UNITY_URL_MAP value that Main sets.
    /// </summary>
    public const string SwitchHost = "https://xyx.switch-service.example";

    public static void Main(string[] args)
    {
        // The port comes from SWITCH_PORT, or 8780 when it is unset; a value that is not an
        // integer makes int.Parse throw before anything starts.
        int port = int.Parse(Environment.GetEnvironmentVariable("SWITCH_PORT") ?? "8780");
        // An existing UNITY_URL_MAP is kept as it is. Only when it is unset is the host mapped to
        // the local port, e.g. 8780. A URL made of SwitchHost plus a path then keeps its path on
        // the local server.
        if (Environment.GetEnvironmentVariable("UNITY_URL_MAP") == null)
        {
            Environment.SetEnvironmentVariable("UNITY_URL_MAP", $"{SwitchHost}=http://127.0.0.1:{port}");
        }
        // The word after --switch is the answer; with --switch as the last argument, args[at + 1]
        // throws IndexOutOfRangeException.
        int at = Array.IndexOf(args, "--switch");
        if (at >= 0)
        {
            // The server is given one entry, keyed by the project id from LyGames.getPrjectId(),
            // with the answer as its value.
            SwitchServer.Serve(port, new Dictionary<string, string> { [LyGames.getPrjectId()] = args[at + 1] });
        }
        // Registration has to come first: RunConsole loads GameLoder at once through
        // Engine.scenes, and the scripts load the registered assets from Resources.
        Register();
        Engine.RunConsole("GameLoder");
    }

    /// <summary>The scenes by name and the assets that the scripts load from Resources.</summary>
    public static void Register()
    {
        Engine.scenes["GameLoder"] = () => new GameObject("GameLoder").AddComponent<GameLoder>();
        Engine.scenes["GameScence"] = BuildGameScence;
        foreach (string icon in new[] { "man", "woman", "diyi", "dier", "disan" }) Blank("Prefabs/UI/UIIcon/" + icon);
        foreach (string gun in GameData.gunFile) Blank("Prefabs/UI/UIIcon/GunSkin/" + gun);
        foreach (string scence in GameData.scenceFile)
        {
            Blank("Prefabs/UI/UIIcon/ScenceSkin/" + scence);
            // Each scene skin gets a prefab tagged scence, so that an instance made by
            // ObjectPool.GetObj from Prefabs/ plus its name is what
            // SkinItemCol.ChooseCurrentSceneSkin later finds by tag.
            var prefab = new GameObject(scence) { tag = "scence" };
            // Taking the new object out of Engine.roots keeps the prefab out of the world: it is
            // never activated, shown by the screen command or destroyed by a scene load, and lives
            // only as an asset.
            Engine.roots.Remove(prefab);
            Resources.assets["Prefabs/" + scence] = prefab;
        }
        // Each clip is registered under Music/ plus its enum name, which is the path
        // MusicMgr.LoadClip asks for.
        foreach (string clip in Enum.GetNames(typeof(MusicType.BgMusic)).Concat(Enum.GetNames(typeof(MusicType.UI))))
        {
            Resources.assets["Music/" + clip] = new AudioClip { name = clip };
        }
    }

    static void Blank(string path)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        Resources.assets[path] = Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Every UI node gets a RectTransform; with a parent it is attached keeping its local values,
    /// and without one it stays a root.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Node(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent) => Add<Text>(name, parent);

    /// <summary>
    /// The Image gives the button a graphic; a listener is added only when onClick is passed.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>RedPacketTypes with one child per RedTypes, in its order.</summary>
    static Transform PacketTypes(Transform parent)
    {
        // The children are named after RedTypes in declaration order, so child i stands for the
        // RedTypes value i.
        Transform types = Node("RedPacketTypes", parent).transform;
        foreach (string type in Enum.GetNames(typeof(RedTypes))) Add<Image>(type, types);
        return types;
    }

    static void BuildGameScence()
    {
        // Fields are assigned after AddComponent. This works because Engine.Load builds the scene
        // with activation held back, so GameCol.Awake reads player.position only once the whole
        // build has finished.
        var gameCol = new GameObject("GameCol").AddComponent<GameCol>();
        var player = new GameObject("Player");
        player.AddComponent<GunCol>();
        // One child per GameData.gunFile name, the names GunCol.ChangeSkin compares when it picks
        // the skin to show.
        foreach (string gun in GameData.gunFile) new GameObject(gun).transform.SetParent(player.transform, false);
        gameCol.player = player.transform;
        // The starting scene object is tagged scence. The first scene-skin choice finds it,
        // recycles it into ObjectPool under haidao and shows the chosen prefab instead.
        new GameObject("haidao") { tag = "scence" };
        new GameObject("MainManager").AddComponent<MainManager>();
        Transform canvas = Node("Canvas", null).transform;

        var main = Add<MainPanel>("MainPanel", canvas);
        main.gameObject.AddComponent<OutFitSafeArea>();
        Transform m = main.transform;
        main.levelBtn = Btn("levelBtn", m);
        main.setBtn = Btn("setBtn", m);
        main.rankBtn = Btn("rankBtn", m);
        main.skinBtn = Btn("skinBtn", m);
        main.txtScore = Label("txtScore", m);
        main.promoButton_1 = Btn("promoButton_1", m);
        main.promoButton_2 = Btn("promoButton_2", m);
        main.btnLingHB = Btn("btnLingHB", m);
        main.btnTX = Btn("btnTX", m);
        main.imgHB = Add<Image>("imgHB", m).gameObject;
        main.GamePage = Node("GamePage", canvas);

        var level = Add<LevelPanel>("LevelPanel", canvas);
        level.gameObject.AddComponent<CanvasGroup>();
        Transform l = level.transform;
        var slider = Add<SliderControl>("ScrollView", l);
        Node("Content", Node("Viewport", slider.transform).transform).AddComponent<Rigidbody>();
        slider.m_ScrollRect = slider.gameObject.AddComponent<ScrollRect>();
        // One scrollbar serves as both SliderControl's m_Scrollbar and the ScrollRect's horizontal
        // scrollbar; the console drag command sets that scrollbar's value between pointerDown and
        // pointerUp.
        slider.m_Scrollbar = slider.m_ScrollRect.horizontalScrollbar = Add<Scrollbar>("Scrollbar", l);
        var trigger = slider.gameObject.AddComponent<EventTrigger>();
        trigger.pointerDown.AddListener(slider.OnPointerDown);
        trigger.pointerUp.AddListener(slider.OnPointerUp);
        slider.txtPages = Label("txtPages", l);
        slider.lvPanel = level.gameObject;
        // Both arrows call OnLeftButtonClick: true for the left one, false for the right one.
        Btn("btnLeft", l, () => slider.OnLeftButtonClick(true));
        Btn("btnRight", l, () => slider.OnLeftButtonClick(false));
        Btn("btnClose", l, level.CloseLevelPanel);
        main.levelPanel = level.gameObject;

        var set = Add<SetPanel>("SetPanel", canvas);
        Transform s = set.transform;
        set.CloseBtn = Btn("CloseBtn", s);
        set.headImg = Add<Image>("headImg", s);
        set.manBtn = Btn("manBtn", s);
        set.manBtn.transform.localPosition = new Vector3(-120, 0);
        set.womanBtn = Btn("womanBtn", s);
        set.womanBtn.transform.localPosition = new Vector3(120, 0);
        set.txtMan = Label("txtMan", set.manBtn.transform);
        set.txtWoman = Label("txtWoman", set.womanBtn.transform);
        set.sexImg = Add<Image>("sexImg", s).transform;
        set.nameField = Add<InputField>("nameField", s);
        set.yinYueSld = Add<Slider>("yinYueSld", s);
        set.yinXiaoSld = Add<Slider>("yinXiaoSld", s);
        main.setPanel = set.gameObject;

        var rank = Add<RankPanel>("RankPanel", canvas);
        Transform r = rank.transform;
        rank.CloseBtn = Btn("CloseBtn", r);
        rank.grids = Add<InfinityGridLayoutGroupRank>("grids", r).transform;
        // The row is the grid's first child, the one InfinityGridLayoutGroupRank clones until
        // there are as many rows as entries.
        Transform row = Node("row", rank.grids).transform;
        Add<Image>("medal", row);
        Label("txtRank", Add<Image>("rankBox", row).transform);
        Label("txtName", row);
        Add<Image>("head", row);
        Label("txtScore", row);
        rank.txtMyName = Label("txtMyName", r);
        rank.txtMyRank = Label("txtMyRank", r);
        rank.txtMyScore = Label("txtMyScore", r);
        main.rankPanel = rank.gameObject;

        var skin = Add<SkinPanel>("SkinPanel", canvas);
        Transform k = skin.transform;
        skin.CloseBtn = Btn("CloseBtn", k);
        skin.paoSkinBtn = Btn("paoSkinBtn", k);
        skin.scenceSkinBtn = Btn("scenceSkinBtn", k);
        skin.Grids = Node("Grids", k).transform;
        // The skin item is an inactive template whose child order matters: SkinItemCol hides child
        // 3, lock, on unlock and shows child 4, inUse, on the chosen item.
        GameObject item = Node("SkinItem", k, false);
        string[] parts = { "bg", "frame", "icon", "lock", "inUse", "light", "shadow", "border", "txtName" };
        for (int i = 0; i < parts.Length; i++)
        {
            GameObject part = Node(parts[i], item.transform);
            // Only icon and lock get an Image and only txtName a Text; the others are bare nodes.
            if (i == 2 || i == 3) part.AddComponent<Image>();
            if (i == 8) part.AddComponent<Text>();
        }
        item.AddComponent<Image>();
        item.AddComponent<Button>();
        var itemCol = item.AddComponent<SkinItemCol>();
        skin.SkinItem = item;
        main.skinPanel = skin.gameObject;

        var tip = Add<SkinTipPanel>("SkinTipPanel", canvas);
        Transform t = tip.transform;
        // Hidden at first; SkinItemCol shows it when a locked skin's condition is not met.
        tip.gameObject.SetActive(false);
        tip.skinImg = Add<Image>("skinImg", t);
        tip.txtInfo = Label("txtInfo", t);
        tip.txtTiaoJian = Label("txtTiaoJian", t);
        tip.closeBtn = Btn("closeBtn", t);
        tip.limitSkinBtn = Btn("limitSkinBtn", t);
        tip.Grids = skin.Grids.gameObject;
        // Set on the template: as the tip panel lies outside it, Engine.Clone copies this
        // reference unchanged into every cloned item.
        itemCol.skinTipPanel = tip;

        var red = Add<RedPacketPanelCol>("RedPacketPanel", canvas);
        red.btnOpen = Btn("btnOpen", red.transform);
        red.btnClose = Btn("btnClose", red.transform);
        red.RedPacketTypes = PacketTypes(red.transform);

        var opened = Add<OpendRedPacketPanelCol>("OpendRedPacketPanel", canvas);
        opened.RedPacketTypes = PacketTypes(opened.transform);
        opened.txtMoney = Label("txtMoney", opened.transform);
        opened.btnClose = Btn("btnClose", opened.transform);

        var tx = Add<TiXianPanelCol>("TiXianPanel", canvas);
        Transform x = tx.transform;
        tx.txtHBMoney = Label("txtHBMoney", x);
        tx.txtCanTXMoney = Label("txtCanTXMoney", x);
        tx.TXJEBtns = Node("TXJEBtns", x).transform;
        for (int i = 0; i < 4; i++)
        {
            // A copy per pass: the lambdas capture index, so buttons 0 to 3 pass 0 to 3. Capturing
            // i, which is shared by the whole loop, would give 4 to all of them.
            int index = i;
            Label("txtMoney", Btn("btnMoney" + i, tx.TXJEBtns, () => tx.ChooseTXMoneyBtnClick(index)).transform);
        }
        tx.imgChoose = Add<Image>("imgChoose", x);
        tx.btnTX = Btn("btnTX", x);
        // The record panel starts hidden and is shown by btnTXJL.
        tx.TXJLPanel = Node("TXJLPanel", x, false);
        tx.btnTXJL = Btn("btnTXJL", x, () => tx.TXJLPanel.SetActive(true));
        Btn("btnClose", x, () => tx.gameObject.SetActive(false));

        GameObject lingHB = Node("LingHBPanel", canvas, false);
        Btn("btnClose", lingHB.transform, () => lingHB.SetActive(false));
        main.lingHBPanel = lingHB;
    }
}
