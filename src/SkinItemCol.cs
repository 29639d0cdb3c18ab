using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of the skin library. SkinPanel sets skinType, index and isOwen each time it fills the
/// grid; child 3 is the lock and child 4 the in-use mark.
/// </summary>
public class SkinItemCol : MonoBehaviour
{
    public SkinType skinType;
    public int index;
    public bool isOwen;
    public SkinTipPanel skinTipPanel;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnItemClick);
    }

    /// <summary>
    /// An owned skin is chosen; a locked one whose condition is met is unlocked, saved and chosen;
    /// any other opens the tip panel for it.
    /// </summary>
    private void OnItemClick()
    {
        Data data = DataManager.GetInstance().GameData;
        if (!isOwen)
        {
            bool canUnlock = skinType == SkinType.GunSkin
                ? data.GetMaxStar() >= GameData.GunJieSuoArray[index]
                : data.maxPassLv >= GameData.ScenceJieSuoArray[index];
            if (!canUnlock)
            {
                skinTipPanel.tipSkinType = skinType;
                skinTipPanel.index = index;
                skinTipPanel.gameObject.SetActive(true);
                return;
            }
            if (skinType == SkinType.GunSkin)
            {
                data.GunSkinDic[GameData.gunFile[index]] = true;
            }
            else
            {
                data.ScenceSkinDic[GameData.scenceFile[index]] = true;
            }
            isOwen = true;
            transform.GetChild(3).gameObject.SetActive(false);
            DataManager.GetInstance().SaveByJson();
        }
        if (skinType == SkinType.GunSkin)
        {
            ChooseCurrentGunSkin();
        }
        else
        {
            ChooseCurrentSceneSkin();
        }
    }

    public void ChooseCurrentGunSkin()
    {
        DataManager.GetInstance().GameData.defaultGunSkin = index;
        DataManager.GetInstance().SaveByJson();
        GameObject.Find("Player").GetComponent<GunCol>().ChangeSkin(index);
        ShowInUse();
    }

    public void ChooseCurrentSceneSkin()
    {
        DataManager.GetInstance().GameData.defaultScence = index;
        DataManager.GetInstance().SaveByJson();
        GameObject myscence = GameObject.FindGameObjectWithTag("scence");
        ObjectPool.GetInstance().RecycleGameBoj(myscence);
        GameObject scence = ObjectPool.GetInstance().GetObj(GameData.scenceFile[index]);
        scence.name = GameData.scenceFile[index];
        ShowInUse();
    }

    //只在此项上显示“使用中”
    private void ShowInUse()
    {
        foreach (Transform item in transform.parent)
        {
            item.GetChild(4).gameObject.SetActive(item == transform);
        }
    }
}
