/*
 * Shows the weekly leaderboard in an infinite scrolling grid, plus a line with the player's own
 * rank. Awake takes the list from DataManager once, gives its count to InfinityGridLayoutGroupRank
 * and registers UpdateChildrenCallback. The grid calls that callback to fill a recycled row for a
 * given list index. OnEnable reloads the player's name, rank and score from GameRank each time the
 * panel opens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using welvabex;

public class RankPanel : MonoBehaviour
{
    public Button CloseBtn;
    public Transform grids;
    public Text txtMyName;
    public Text txtMyRank;
    public Text txtMyScore;

    /// <summary>
    /// Read only in Awake, so the row count stays fixed for this panel's lifetime.
    /// </summary>
    private List<RankItem> weekRankItemList;
    private InfinityGridLayoutGroupRank infinityGridLayoutGroupRank;
    /// <summary>
    /// Stays 0 when DataManager has no list, so the grid shows no rows.
    /// </summary>
    private int amount = 0;
    private void Awake()
    {
        weekRankItemList = DataManager.GetInstance().WeekRankItemList;
        print(weekRankItemList);

        if (weekRankItemList != null)
        {
            amount = weekRankItemList.Count;
        }
        else
        {
            amount = 0;
        }
        infinityGridLayoutGroupRank = grids.GetComponent<InfinityGridLayoutGroupRank>();
        infinityGridLayoutGroupRank.SetAmount(amount);
        infinityGridLayoutGroupRank.updateChildrenCallback = new InfinityGridLayoutGroupRank.UpdateChildrenCallbackDelegateRank(UpdateChildrenCallback);

    }
    //出现界面时
    private void OnEnable()
    {
        ActiveMyRankInfo();
    }

   private void ActiveRankList()
    {
    }

    /// <summary>
    /// Expects this row layout: child 0 is the medal image, child 1 is a rank badge whose first
    /// child holds text, child 2 is the name and child 4 is the score. Indexes 0, 1 and 2 show
    /// medal sprites and hide the badge. Any later index shows its rankId in the badge. Example:
    /// index 5 hides the medal and shows weekRankItemList[5].rankId.
    /// </summary>
    void UpdateChildrenCallback(int index, Transform item)
    {
        
        if (weekRankItemList != null&&index<weekRankItemList.Count)
        {
            
            item.GetChild(2).GetComponent<Text>().text = weekRankItemList[index].userName;
            item.GetChild(4).GetComponent<Text>().text = weekRankItemList[index].score;
            if (index == 0)
            {
                print("第一");
                item.GetChild(0).gameObject.SetActive(true);
                item.GetChild(0).GetComponent<Image>().overrideSprite = GetImage("diyi");
                item.GetChild(1).gameObject.SetActive(false);
            }
            else if (index == 1)
            {
                item.GetChild(0).gameObject.SetActive(true);
                item.GetChild(0).GetComponent<Image>().overrideSprite = GetImage("dier");
                item.GetChild(1).gameObject.SetActive(false);
                print("第er");
            }
            else if (index == 2)
            {
                item.GetChild(0).gameObject.SetActive(true);
                item.GetChild(0).GetComponent<Image>().overrideSprite = GetImage("disan");
                item.GetChild(1).gameObject.SetActive(false);
                print("第3");
            }
            else
            {
                item.GetChild(0).gameObject.SetActive(false);
                item.GetChild(1).gameObject.SetActive(true);
                item.GetChild(1).GetChild(0).GetComponent<Text>().text = weekRankItemList[index].rankId + "";            
                

            }
        }
    }
    /// <summary>
    /// 激活自己的排名信息
    /// </summary>
    void ActiveMyRankInfo()
    {
        // The rank appears only when it is between 1 and 100; 0 or 150, for example, shows "...".
        // The score is shown either way.
        UserInfo userInfo = GameRank.getSelfInfo(DataManager.GetInstance().mode_id);
        txtMyName.text = userInfo.userName;
        //只显示前100名
        if (GameRank.getSelfRankId(DataManager.GetInstance().mode_id, "all") <=100&&GameRank.getSelfRankId(DataManager.GetInstance().mode_id, "all")>0)
        {
            txtMyRank.text = GameRank.getSelfRankId(DataManager.GetInstance().mode_id, "all")+""; 
        }
        else
        {
            txtMyRank.text = "..."; 
        }
         
        txtMyScore.text = GameRank.getSelfRankScore(DataManager.GetInstance().mode_id, "all");
    }


    /// <summary>
    /// Loads a sprite from the Resources UIIcon folder; a missing name gives null, and the Image
    /// then shows nothing.
    /// </summary>
    private Sprite GetImage(string path)
    {
        return Resources.Load<Sprite>("Prefabs/UI/UIIcon/" + path);
    }
    private void Start()
    {
        CloseBtn.onClick.AddListener(CloseRankPanel);
    }

    private void Update()
    {

    }

    //关闭排行界面
    public void CloseRankPanel()
    {
        this.gameObject.SetActive(false);
    }
    //打开排行界面
    public void OpenRankPanel()
    {
        this.gameObject.SetActive(true);
    }
}
