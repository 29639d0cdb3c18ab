/*
 * Offers an unopened packet: ActiveRedPanel records the packet type and a panel to restore, then
 * shows the matching graphic. Opening it plays the "hongbao_game" ad. A rewarded close hands the
 * same type and panel to OpendRedPacketPanelCol and hides this panel; a close without reward
 * leaves it showing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WFramework;

public class RedPacketPanelCol : MonoBehaviour
{
    public static RedPacketPanelCol Instance;
    public Button btnOpen;
    public Button btnClose;
    public Transform RedPacketTypes;
    public RedTypes redTypes;
    GameObject _panel;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        // Removing before adding keeps one handler per button, however many times the panel is
        // enabled.
        btnOpen.onClick.RemoveListener(OpenRedPacketClick);
        btnOpen.onClick.AddListener(OpenRedPacketClick);
        btnClose.onClick.RemoveListener(BtnClose);
        btnClose.onClick.AddListener(BtnClose);
        // The close button grows from zero to full size over 2 seconds; SetUpdate(true) lets the
        // tween run even while Time.timeScale is 0.
        btnClose.transform.localScale = Vector3.zero;
        btnClose.transform.DOScale(Vector3.one, 2f).SetEase(Ease.InExpo).SetUpdate(true);
    }

    private void BtnClose()
    {
        gameObject.SetActive(false);
        if (_panel)
        {
            _panel.SetActive(true);
        }
    }

    public void ActiveRedPanel(RedTypes types,GameObject panel = null)
    {
        gameObject.SetActive(true);
        _panel = panel;
        redTypes = types;
        MonoSingleton<MusicMgr>.Instance.PlayEffect(MusicType.UI.redPacketComing, true, (float)DataManager.GetInstance().GameData.sfxVolume);
        foreach (Transform t in RedPacketTypes)
        {
            t.gameObject.SetActive(false);
        }

        switch (types)
        {
            case RedTypes.newPeopleRed:
                RedPacketTypes.GetChild(0).gameObject.SetActive(true);
                break;
            case RedTypes.xjRed:
                RedPacketTypes.GetChild(1).gameObject.SetActive(true);
                break;
            case RedTypes.xyRed:
                RedPacketTypes.GetChild(2).gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    private void OpenRedPacketClick()
    {
        welvabex.OpenAdResultCallback openAdResultCallback = delegate (bool isSucces)
        {
            // Stops the music whether or not the ad opened, since isSucces is not checked.
            MonoSingleton<MusicMgr>.Instance.StopBgMusic();
        };

        welvabex.OnAdCloseCallback onAdCloseCallback = delegate (bool isReward)
        {
            if (isReward)
            {
                // Only the newcomer packet sets isFirstRedPacket, and it saves at once.
                if (redTypes == RedTypes.newPeopleRed)
                {
                    DataManager.GetInstance().GameData.isFirstRedPacket = true;
                    DataManager.GetInstance().SaveByJson();
                }
                OpendRedPacketPanelCol.Instance.ActiveOpendRedPanel(redTypes,_panel);
                gameObject.SetActive(false);
            }
            // Music restarts on every close, rewarded or not.
            MonoSingleton<MusicMgr>.Instance.StartBgMusic();
        };
        welvabex.LyAds.openAd("hongbao_game", openAdResultCallback, onAdCloseCallback);
    }
}
