/*
 * Runs the main menu. On each activation it hides the game page, shows the server's total star
 * count and rewires the two promo icons. After the first activation it also clears video-unlocked
 * skins that LimitTimeMgr flags, then puts the chosen scene back in place and refreshes the
 * red-packet flag and buttons. Start runs once: it applies saved volumes, links the four menu
 * buttons to their sub-panels, runs its own skin pass, closes every sub-panel and may offer a
 * new-user red packet. State lives in the DataManager singleton, which is saved to JSON after each
 * change. isFirstLoad is true from Awake until Start clears it, so OnEnable's skin pass skips the
 * first activation, when OnEnable runs before Start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using welvabex;
using UnityEngine;
using UnityEngine.UI;

public class MainPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components can reach this panel; if several instances exist, the last
    /// one to wake wins.
    /// </summary>
    public static MainPanel Instance;

    //设置界面
    public GameObject setPanel;

    //排行榜界面
    public GameObject rankPanel;

    //皮肤库界面
    public GameObject skinPanel;

    //关卡界面
    public GameObject levelPanel;

    //游戏场景
    public GameObject GamePage;

    //关卡按钮
    public Button levelBtn;

    //设置按钮
    public Button setBtn;

    //排行奖励按钮
    public Button rankBtn;

    //皮肤库按钮
    public Button skinBtn;
    public Text txtScore;

    //更多好玩的Icon
    public Button promoButton_1;
    public Button promoButton_2;

    public Button btnLingHB;
    public Button btnTX;
    public GameObject imgHB;
    public GameObject lingHBPanel;
    /// <summary>
    /// Replaced by each CheckSDKButtonStatus call; the promo click handlers read these fields when
    /// clicked, so they always use the latest fetch.
    /// </summary>
    IPromoteAppData iPromoteAppData_1;
    IPromoteAppData iPromoteAppData_2;

    string socre;
    /// <summary>
    /// Controls which of the two skin passes runs: Start's pass while true, OnEnable's pass after
    /// Start sets it to false.
    /// </summary>
    public bool isFirstLoad;
    /// <summary>
    /// These two listeners are added once here; the promo buttons are rewired on every enable
    /// instead.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        isFirstLoad = true;
        btnLingHB.onClick.AddListener(ActiveLingHBPanel);
        btnTX.onClick.AddListener(ActiveTXPanel);


    }

    private void ActiveLingHBPanel()
    {
        lingHBPanel.SetActive(true);
    }
    private void ActiveTXPanel()
    {
        TiXianPanelCol.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the red-packet buttons and image when allMoney has reached 19.5 or the saved flag is
    /// off, and shows them otherwise. OnEnable calls it after PanDuanIsOpenRedPacket, so it reads
    /// the flag just computed. Example: allMoney 19.4 with the flag on shows them; 19.5 hides them.
    /// </summary>
    public void HB_Col()
    {
        if (DataManager.GetInstance().GameData.allMoney >= 19.5 ||  (DataManager.GetInstance().GameData.isOpenRedPacket == false))
        {
            btnLingHB.gameObject.SetActive(false);
            btnTX.gameObject.SetActive(false);
            imgHB.SetActive(false);
        }
        else
        {
            btnLingHB.gameObject.SetActive(true);
            btnTX.gameObject.SetActive(true);
            imgHB.SetActive(true);
        }
    }

    //场景加载完毕时
    private void OnEnable()
    {
        Debug.Log("MainPanel");
        GamePage.SetActive(false);

        Debug.Log(" 服务器总星数:" + DataManager.GetInstance().UserInfo.score_all);
        socre = DataManager.GetInstance().UserInfo.score_all;

        // An empty server score shows as 0 instead of a bare label.
        if (socre == string.Empty)
        {
            txtScore.text = "总星数:0";
        }
        else
        {
            txtScore.text = "总星数:" + DataManager.GetInstance().UserInfo.score_all;
        }

        GameCol.Instance.PaoTuiHou();
        CheckSDKButtonStatus();

        // OnEnable runs on every activation, so old handlers are removed first; otherwise each
        // re-open would add another handler and one click would log several events.
        promoButton_1.onClick.RemoveAllListeners();
        promoButton_1.onClick.AddListener(() =>
        {
            var data = new Dictionary<string, string>();
            // The result of open() is sent to analytics as success 1 or 0, and then the promo data
            // and icons are fetched again.
            if (iPromoteAppData_1.open())
            {
                data.Add("success", "1");
            }
            else
            {
                data.Add("success", "0");
            }
            LyAnalytics.eventNum("count_cpht", data);

            CheckSDKButtonStatus();
        });
        promoButton_2.onClick.RemoveAllListeners();
        promoButton_2.onClick.AddListener(() =>
        {
            var data = new Dictionary<string, string>();
            if (iPromoteAppData_2.open())
            {
                data.Add("success", "1");
            }
            else
            {
                data.Add("success", "0");
            }
            LyAnalytics.eventNum("count_cpht", data);

            CheckSDKButtonStatus();
        });

        //判断是否重置皮肤失效
        if (!isFirstLoad)
        {

            // The loop index walks the skin dictionary's count and also indexes
            // GameData.scenceFile, so both must list the same skins in the same order. For each
            // skin that CheckVideoSkin reports, its deadline is cleared, ownership is set to false
            // and the data is saved. If it is the scene in use, the scene falls back to entry 0.
            for (int i = 0; i < DataManager.GetInstance().GameData.ScenceSkinDic.Count; i++)
            {
                if (LimitTimeMgr.Instance.CheckVideoSkin(GameData.scenceFile[i]))
                {
                    LimitTimeMgr.Instance.SetVideoSkinDeadline(GameData.scenceFile[i],string.Empty);
                    DataManager.GetInstance().GameData.ScenceSkinDic[GameData.scenceFile[i]] = false;
                    //如果是现正使用此皮肤，则重置为默认
                    if (i == DataManager.GetInstance().GameData.defaultScence)
                    {
                        // The current scene object is recycled before entry 0 is taken from the
                        // pool, so only one tagged scene is present.
                        GameObject myscence = GameObject.FindGameObjectWithTag("scence");
                        ObjectPool.GetInstance().RecycleGameBoj(myscence);
                        GameObject scence = ObjectPool.GetInstance().GetObj(GameData.scenceFile[0]);
                        // The name is set so that ActNewScence's name comparison recognises this
                        // object as the default scene.
                        scence.name = GameData.scenceFile[0];
                        print("切换场景");
                        DataManager.GetInstance().GameData.defaultScence = 0;
                    }
                    DataManager.GetInstance().SaveByJson();

                }
            }
            // Does the same as the scene loop for gun skins; when the reset skin is in use, the
            // Player's GunCol switches to skin 0.
            for (int i = 0; i < DataManager.GetInstance().GameData.GunSkinDic.Count; i++)
            {
                if (LimitTimeMgr.Instance.CheckVideoSkin(GameData.gunFile[i]))
                {
                    LimitTimeMgr.Instance.SetVideoSkinDeadline(GameData.gunFile[i],string.Empty);
                    DataManager.GetInstance().GameData.GunSkinDic[GameData.gunFile[i]] = false;                    //如果是现在使用此皮肤，则重置为默认
                    if (i == DataManager.GetInstance().GameData.defaultGunSkin)
                    {
                        GameObject gun = GameObject.Find("Player");
                        gun.GetComponent<GunCol>().ChangeSkin(0);
                        DataManager.GetInstance().GameData.defaultGunSkin = 0;
                    }
                    DataManager.GetInstance().SaveByJson();
                }
            }
        }
        // Runs after the skin pass, so it uses the defaultScence value that the pass may have
        // reset.
        ActNewScence();

        PanDuanIsOpenRedPacket();

        HB_Col();


    }

    /// <summary>
    /// Reloads GameData from JSON, sets isOpenRedPacket only when allMoney is below 19.5 and
    /// GameLoder.isOpenRedPacket is on, and saves. Example: allMoney 10 with GameLoder on gives
    /// true; allMoney 20 gives false whatever GameLoder says.
    /// </summary>
    private void PanDuanIsOpenRedPacket()
    {
        DataManager.GetInstance().LoadByJson();
        if (DataManager.GetInstance().GameData.allMoney < 19.5 && GameLoder.isOpenRedPacket)
        {
            DataManager.GetInstance().GameData.isOpenRedPacket = true;
        }
        else
        {
            DataManager.GetInstance().GameData.isOpenRedPacket = false;
        }
        DataManager.GetInstance().SaveByJson(); 
    }

    /// <summary>
    /// 回到主界面缓存使用
    /// </summary>
    private void ActNewScence()
    {
        //移除当前场景
        GameObject myscence = GameObject.FindGameObjectWithTag("scence");
        // If no object has the "scence" tag, nothing changes.
        if (myscence != null)
        {
            // If the names match, the saved scene is already shown. Otherwise the current object
            // goes back to the pool and the saved scene is taken by its file name, and the same
            // name is given to the new object.
            if (myscence.name == GameData.scenceFile[DataManager.GetInstance().GameData.defaultScence])
            {
                print("回到主界面 切换失败，正在使用此场景");
            }
            else
            {
                //回收，拿去预制体
                ObjectPool.GetInstance().RecycleGameBoj(myscence);
                
                GameObject scence = ObjectPool.GetInstance().GetObj(GameData.scenceFile[DataManager.GetInstance().GameData.defaultScence]);
                scence.name = GameData.scenceFile[DataManager.GetInstance().GameData.defaultScence];
                print("回到主界面 切换场景");

            }
        }
    }

    /// <summary>
    /// Runs once, after the first OnEnable has already placed the scene and set the red-packet
    /// flag.
    /// </summary>
    private void Start()
    {
        MusicMgr.Instance.PlayBg(MusicType.BgMusic.bgMusic,true);
        MusicMgr.Instance.BgVolume= (float)DataManager.GetInstance().GameData.musicVolume;
        MusicMgr.Instance.EffectVolmue = (float)DataManager.GetInstance().GameData.sfxVolume;
        // Each menu button opens its sub-panel by calling the component found on that panel's
        // GameObject.
        levelBtn.onClick.AddListener(levelPanel.GetComponent<LevelPanel>().OpenLevelPanel);
        setBtn.onClick.AddListener(setPanel.GetComponent<SetPanel>().OpenSetPanel);
        rankBtn.onClick.AddListener(rankPanel.GetComponent<RankPanel>().OpenRankPanel);
        skinBtn.onClick.AddListener(skinPanel.GetComponent<SkinPanel>().OpenSkinPanel);
        
        if (isFirstLoad)
        {
            isFirstLoad = false;
            //每一次游戏启动都要重置置皮肤失效
            for (int i = 0; i < DataManager.GetInstance().GameData.ScenceSkinDic.Count; i++)
            {
                // At first launch an expired scene only resets defaultScence to 0, without
                // swapping the scene object; the gun loop below does switch the Player's skin.
                if (LimitTimeMgr.Instance.CheckVideoSkin(GameData.scenceFile[i]))
                {
                    LimitTimeMgr.Instance.SetVideoSkinDeadline(GameData.scenceFile[i],string.Empty);
                    DataManager.GetInstance().GameData.ScenceSkinDic[GameData.scenceFile[i]] = false;
                    //如果是现正使用此皮肤，则重置为默认
                    if (i == DataManager.GetInstance().GameData.defaultScence)
                    {
                        print("切换场景");
                        DataManager.GetInstance().GameData.defaultScence = 0;
                    }
                    DataManager.GetInstance().SaveByJson();
                }
            }
            for (int i = 0; i < DataManager.GetInstance().GameData.GunSkinDic.Count; i++)
            {
                if (LimitTimeMgr.Instance.CheckVideoSkin(GameData.gunFile[i]))
                {
                    LimitTimeMgr.Instance.SetVideoSkinDeadline(GameData.gunFile[i],string.Empty);
                    DataManager.GetInstance().GameData.GunSkinDic[GameData.gunFile[i]] = false;                    //如果是现在使用此皮肤，则重置为默认
                    if (i == DataManager.GetInstance().GameData.defaultGunSkin)
                    {
                        GameObject gun = GameObject.Find("Player");
                        gun.GetComponent<GunCol>().ChangeSkin(0);
                        DataManager.GetInstance().GameData.defaultGunSkin = 0;
                    }
                    DataManager.GetInstance().SaveByJson();
                }
            }

        }
        OnlyShowMainPanel();

        //打开一个新人红包
        if (DataManager.GetInstance().GameData.isOpenRedPacket &&  !DataManager.GetInstance().GameData.isFirstRedPacket&&LyAds.isAdReady("hongbao_game"))
        {
            // Opens only when the red-packet flag is on, isFirstRedPacket is false and the
            // "hongbao_game" ad is ready.
            RedPacketPanelCol.Instance.ActiveRedPanel(RedTypes.newPeopleRed, null);
        }
    }

    /// <summary>
    /// Closes each sub-panel by deactivating it, leaving only the main menu visible.
    /// </summary>
    public void OnlyShowMainPanel()
    {
        levelPanel.GetComponent<LevelPanel>().CloseLevelPanel();
        setPanel.GetComponent<SetPanel>().CloseSetPanel();
        rankPanel.GetComponent<RankPanel>().CloseRankPanel();
        skinPanel.GetComponent<SkinPanel>().CloseSkinPanel();
    }

    /// <summary>
    /// Fetches promo slots "1" and "2". An empty slot hides its button; a filled slot shows its
    /// button and starts loading its icon. Both promo click handlers call this again after each
    /// click.
    /// </summary>
    private void CheckSDKButtonStatus()
    {
        iPromoteAppData_1 = LyGames.fetchPromoteAppData("1");
        iPromoteAppData_2 = LyGames.fetchPromoteAppData("2");
        Debug.Log("PromoIcon Path: ");

        if (iPromoteAppData_1 != null)
        {
            promoButton_1.gameObject.SetActive(true);
            string url = iPromoteAppData_1.getIconPath();
            StartCoroutine(CheckSDKButtonCoroutine(promoButton_1, url));
        }
        else
        {
            Debug.Log("Can't get PromoIconPath. Won't enable corresponding button.");
            promoButton_1.gameObject.SetActive(false);
        }

        if (iPromoteAppData_2 != null)
        {
            promoButton_2.gameObject.SetActive(true);
            string url = iPromoteAppData_2.getIconPath();
             StartCoroutine(CheckSDKButtonCoroutine(promoButton_2, url));
        }
        else
        {
            Debug.Log("Can't get PromoIconPath. Won't enable corresponding button.");
            promoButton_2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits for the download to finish, then builds a sprite from the whole texture with a centred
    /// pivot. SetNativeSize resizes the button's Image to the texture's pixel size. The coroutine
    /// belongs to this MonoBehaviour and stops if the panel is deactivated first.
    /// </summary>
    private IEnumerator CheckSDKButtonCoroutine(Button button, string url)
    {
        // Crate WWW access
        WWW targetFile = new WWW(url);

        // Wait till it is loaded
        yield return new WaitUntil(() => { return targetFile.isDone; });

        // Load target image as sprite from www texture, set image size
        Texture2D iconTexture = targetFile.texture;
        Sprite iconSprite = Sprite.Create(iconTexture, new Rect(0, 0, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f));
        Image iconImage = button.GetComponent<Image>();
        iconImage.sprite = iconSprite;
        iconImage.SetNativeSize();

        if (!button.gameObject.activeInHierarchy)
        {
            button.gameObject.SetActive(true);
            Debug.Log(button.name + " enabled.");
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(2))
        {
            RedPacketPanelCol.Instance.ActiveRedPanel(RedTypes.xjRed, null);
        }
        if (Input.GetMouseButtonDown(1))
        {
            TiXianPanelCol.Instance.gameObject.SetActive(true);

        }
    }
}
