/*
 * Runs the settings dialog for nickname, sex and avatar, music volume and sound-effect volume.
 * OnEnable copies the saved values into the widgets. Update pushes the slider values to MusicMgr
 * every frame, so changes are heard at once. Closing checks the nickname, submits the user info to
 * GameRank, saves the volumes to JSON and hides the panel. The chosen sex is not kept in a field:
 * it is read from which button sexImg has been moved onto.
 */
using UnityEngine;
using UnityEngine.UI;
using welvabex;

public class SetPanel : MonoBehaviour
{
    public Button CloseBtn;

    public Image headImg;
    public Button manBtn;
    public Button womanBtn;
    public Transform sexImg;

    public InputField nameField;

    public Slider yinYueSld;
    public Slider yinXiaoSld;

    public Text txtMan;
    public Text txtWoman;

    static GameRank.SubmitUserInfoCallback gf;



    private void OnEnable()
    {
        SetPanelInfo();
    }

    private void Start()
    {
        CloseBtn.onClick.AddListener(CloseBtnEvent);
        manBtn.onClick.AddListener(ManBtnClick);
        womanBtn.onClick.AddListener(WomanBtnClick);

    }

    private void Update()
    {
        // Applies the volumes live each frame; they reach GameData only when the panel is closed
        // with a valid nickname.
        MusicMgr.Instance.BgVolume = yinYueSld.value;
        MusicMgr.Instance.EffectVolmue = yinXiaoSld.value;
    }


    //设置面板信息
    private void SetPanelInfo()
    {
        nameField.text = DataManager.GetInstance().UserInfo.userName;
        yinYueSld.value = (float)DataManager.GetInstance().GameData.musicVolume;
        yinXiaoSld.value = (float)DataManager.GetInstance().GameData.sfxVolume;
        // A sex of 0 selects man; any other value selects woman.
        if (DataManager.GetInstance().UserInfo.sex == 0)
        {
            ManBtnClick();
        }
        else
        {
            WomanBtnClick();
        }
    }

    //男按钮点击事件
    private void ManBtnClick()
    {
        headImg.overrideSprite = GetHeadIcon("man");
        txtMan.text = "<color=#8a5695>男</color>";
        txtWoman.text = "<color=#323232FF>女</color>";
        // SaveToSdk later reads the selection by comparing this position with manBtn's position.
        sexImg.position = manBtn.transform.position;
    }
    //女按钮点击事件
    private void WomanBtnClick()
    {
        headImg.overrideSprite = GetHeadIcon("woman");
        txtMan.text = "<color=#323232FF>男</color>";
        txtWoman.text = "<color=#8a5695>女</color>";
        sexImg.position = womanBtn.transform.position;
    }

    //关闭设置面板
    private void CloseBtnEvent()
    {
        // A nickname containing bad words is checked first, then an empty one. In both cases a
        // toast appears and the panel stays open, with nothing saved.
        if (LyGames.isBadWord(nameField.text))
        {
            LyGames.showToast("昵称包含非法字符");
        }
        else
        {
            if (string.IsNullOrEmpty(nameField.text))
            {
                LyGames.showToast("昵称不能为空");
                return;
            }
            SaveToSdk();
            DataManager.GetInstance().GameData.musicVolume = yinYueSld.value;
            DataManager.GetInstance().GameData.sfxVolume = yinXiaoSld.value;
            DataManager.GetInstance().SaveByJson();
            CloseSetPanel();
        }
    }

    //存储到SDK
    void SaveToSdk()
    {
        UserInfo info = DataManager.GetInstance().UserInfo;
        info.userName = nameField.text;    //用户昵称
        // An exact position match means man, giving sex 0 and head image "0"; anything else gives
        // sex 1 and "1".
        if(sexImg.position== manBtn.transform.position)   //设置性别
        {
            info.sex = 0;
            info.headImgUrl = 0+"";//设置头像地址
        }
        else
        {
            info.sex = 1;
            info.headImgUrl = 1 + "";
        }
        // A toast is shown only on return code 0; other codes show nothing.
        GameRank.submitUserInfo(DataManager.GetInstance().mode_id,info, delegate (int retCode)
        {
            if (retCode == 0)
            {
                Debug.Log("submit USER INFO SUCCESS");
                LyGames.showToast("设置成功");
            }
        });
    }

    private Sprite GetHeadIcon(string name)
    {
        return Resources.Load("Prefabs/UI/UIIcon/" + name, typeof(Sprite)) as Sprite;
    }
    //关闭设置界面
    public void CloseSetPanel()
    {
        this.gameObject.SetActive(false);
    }
    //打开设置界面
    public void OpenSetPanel()
    {
        this.gameObject.SetActive(true);
    }
}
