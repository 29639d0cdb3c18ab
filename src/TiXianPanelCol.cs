/*
 * Panel that lists four fixed amounts from moneyS and shows the saved allMoney. A tap highlights
 * one amount and stores it in CurrentTXMoney, while the main button only shows a toast.
 */
using UnityEngine;
using UnityEngine.UI;

public class TiXianPanelCol : MonoBehaviour
{
    public static TiXianPanelCol Instance;
    public Button btnTXJL;
    public Button btnTX;
    public GameObject TXJLPanel;
    public Image imgChoose;
    public Transform TXJEBtns;
    public Text txtHBMoney;
    public Text txtCanTXMoney;
    private float CurrentTXMoney;
    private float[] moneyS = new float[] { 20f, 30f, 50f, 80f };
    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        btnTX.onClick.RemoveListener(TXbtnClick);
        btnTX.onClick.AddListener(TXbtnClick);
        txtHBMoney.text = DataManager.GetInstance().GameData.allMoney.ToString("f2") + "元";
        txtCanTXMoney.text = DataManager.GetInstance().GameData.allMoney.ToString("f2") + "元";
        // Each enable resets the selection to the first amount.
        ChooseTXMoneyBtnClick(0);
    }

    public void ChooseTXMoneyBtnClick(int index)
    {
        int currentIndex = 0;
        foreach (Transform t in TXJEBtns)
        {
            // Labels go by child position, so TXJEBtns may have at most four children; every label
            // is redrawn in the unselected colour before the chosen one turns white.
            t.Find("txtMoney").GetComponent<Text>().text = " <color=#7686F3FF>" + moneyS[currentIndex].ToString("f1")+"元</color>  ";
            currentIndex ++;
        }
        imgChoose.transform.SetParent(TXJEBtns.GetChild(index));
        // As the first sibling, the highlight draws behind the button's other graphics.
        imgChoose.transform.SetAsFirstSibling();
        imgChoose.transform.localPosition = Vector3.zero;
        TXJEBtns.GetChild(index).Find("txtMoney").GetComponent<Text>().text = " <color=#FFFFFFFF>" + moneyS[index].ToString("f1") + "元</color>  ";
        CurrentTXMoney = moneyS[index];
    }
    void TXbtnClick()
    {
        welvabex.LyGames.showToast("提现金额不足");
        print("提现金额不足");
    }
}
