/*
 * Shows an opened packet: it picks an amount from the running total allMoney, adds it, saves, and
 * reveals the matching packet graphic. RedPacketPanelCol calls ActiveOpendRedPanel after a
 * rewarded ad and passes on the panel to restore, which CloseClick reactivates.
 */
using UnityEngine;
using UnityEngine.UI;
using WFramework;

public class OpendRedPacketPanelCol : MonoBehaviour
{
    public static OpendRedPacketPanelCol Instance;
    public Transform RedPacketTypes;
    public RedTypes redTypes;
    public Text txtMoney;
    public Button btnClose;
    private float[] money = new float[] { 3.08f, 1.00f, 0.65f, 0.58f, 0.16f, 0.51f, 0.43f, 0.08f, 0.36f, 0.23f, 0.43f, 0.48f, 0.18f, 0.21f, 0.27f, 0.15f, 0.17f, 0.18f, 0.09f, 0.10f, 0.11f, 0.08f, 0.32f, 0.06f, 0.08f, 0.11f, 0.05f, 0.09f, 0.31f, 0.08f, 0.36f, 0.23f, 0.16f, 0.28f, 0.08f, 0.32f, 0.05f, 0.15f, 0.18f, 0.06f, 0.12f };
    GameObject _panel;
    /// <summary>
    /// Awake hides the object, so the object must start active in the scene for Instance to be set
    /// before anything calls it.
    /// </summary>
    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
        btnClose.onClick.AddListener(CloseClick);
    }

    private void CloseClick()
    {
        if(_panel)
        {
            _panel.SetActive(true);
        }
        gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        btnClose.transform.localScale = Vector3.one;
    }

    public void ActiveOpendRedPanel(RedTypes types,GameObject panel = null)
    {
        _panel = panel;
        gameObject.SetActive(true);
        float gold = (float)DataManager.GetInstance().GameData.allMoney;
        var showred = 0.0f;
        MonoSingleton<MusicMgr>.Instance.PlayEffect(MusicType.UI.rewardRedPacket, true, (float)DataManager.GetInstance().GameData.sfxVolume);
        // The amount is tiered on the total before adding. Below 12.00 the next table entry is
        // used, and redPacket_Index advances by one per opening. For example, a total of 13.00
        // gives 0.05, shown as "0.05元", and the total becomes 13.05. At 19.50 or more no branch
        // matches, and the amount stays 0.
        if (gold < 12.00f)
        {
            showred = money[DataManager.GetInstance().GameData.redPacket_Index];
            DataManager.GetInstance().GameData.redPacket_Index += 1;
        }
        else if (gold >= 12.00f && gold < 14.00f)
        {
            showred = 0.05f;
        }
        else if (gold >= 14.00f && gold < 16.00f)
        {
            showred = 0.03f;
        }
        else if (gold >= 16.00f && gold < 18.00f)
        {
            showred = 0.02f;
        }
        else if (gold >= 18.00f && gold < 19.50)
        {
            showred = 0.01f;
        }
        txtMoney.text = showred.ToString("f2") + "元";
        DataManager.GetInstance().GameData.allMoney += showred;
        // Reaching 19.50 clears isOpenRedPacket, and the save below writes it together with the
        // new total and index.
        if (DataManager.GetInstance().GameData.allMoney >= 19.50)
        {
            DataManager.GetInstance().GameData.isOpenRedPacket = false;
        }
        DataManager.GetInstance().SaveByJson();
        foreach(Transform t in RedPacketTypes)
        {
            t.gameObject.SetActive(false);
        }

        // Children 0, 1 and 2 of RedPacketTypes must follow the order newPeopleRed, xjRed, xyRed;
        // any other value leaves all hidden.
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
    
}
