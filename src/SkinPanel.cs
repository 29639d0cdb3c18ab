/*
 * Lists gun skins and scene skins in one shared grid of rows. Awake creates as many SkinItem rows
 * as the larger of the two skin dictionaries, so either tab fits. Each tab hides every row, then
 * fills and shows one row per dictionary entry in order. OnEnable first clears video-unlocked
 * skins that LimitTimeMgr flags, as the main panel does, and then opens the gun tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinPanel : MonoBehaviour
{
    public Button CloseBtn;
    public Button paoSkinBtn;
    public Button scenceSkinBtn;

    public GameObject SkinItem;

    public Transform Grids;

    /// <summary>
    /// Example: 6 gun skins and 4 scene skins create 6 rows; the scene tab then leaves rows 4 and 5
    /// hidden.
    /// </summary>
    private void Awake()
    {
        //炮皮肤多余场景皮肤
        if (DataManager.GetInstance().GameData.GunSkinDic.Count >= DataManager.GetInstance().GameData.ScenceSkinDic.Count)
        {
            Debug.Log(DataManager.GetInstance().GameData.GunSkinDic.Count);
            for (int i = 0; i < DataManager.GetInstance().GameData.GunSkinDic.Count; i++)
            {
                Instantiate(SkinItem, Grids);
            }
        }
        else
        {
            foreach (var item in DataManager.GetInstance().GameData.ScenceSkinDic)
            {
                Debug.Log(item.Key);
            }

            for (int i = 0; i < DataManager.GetInstance().GameData.ScenceSkinDic.Count; i++)
            {
                Instantiate(SkinItem, Grids);
            }
        }
    }
    /// <summary>
    /// Runs on every open, so a skin that has just lapsed is locked before the list is drawn; a
    /// reset in-use skin falls back to entry 0.
    /// </summary>
    private void OnEnable()
    {
        //判断是否重置皮肤失效
        for (int i = 0; i < DataManager.GetInstance().GameData.GunSkinDic.Count; i++)
        {
            if (LimitTimeMgr.Instance.CheckVideoSkin(GameData.gunFile[i]))
            {
                LimitTimeMgr.Instance.SetVideoSkinDeadline(GameData.gunFile[i],string.Empty);
                DataManager.GetInstance().GameData.GunSkinDic[GameData.gunFile[i]] = false;                        //如果是现在使用此皮肤，则重置为默认
                if (i == DataManager.GetInstance().GameData.defaultGunSkin)
                {
                    GameObject gun = GameObject.Find("Player");
                    gun.GetComponent<GunCol>().ChangeSkin(0);
                    DataManager.GetInstance().GameData.defaultGunSkin = 0;
                }
                DataManager.GetInstance().SaveByJson();
            }
        }
        for (int i = 0; i < DataManager.GetInstance().GameData.ScenceSkinDic.Count; i++)
        {
            if (LimitTimeMgr.Instance.CheckVideoSkin(GameData.scenceFile[i]))
            {
                LimitTimeMgr.Instance.SetVideoSkinDeadline(GameData.scenceFile[i],string.Empty);
                DataManager.GetInstance().GameData.ScenceSkinDic[GameData.scenceFile[i]] = false;
                //如果是现正使用此皮肤，则重置为默认
                if (i == DataManager.GetInstance().GameData.defaultScence)
                {
                    GameObject myscence = GameObject.FindGameObjectWithTag("scence");
                    ObjectPool.GetInstance().RecycleGameBoj(myscence);
                    GameObject scence = ObjectPool.GetInstance().GetObj(GameData.scenceFile[0]);
                    scence.name = GameData.scenceFile[0];
                    DataManager.GetInstance().GameData.defaultScence = 0;
                }
                DataManager.GetInstance().SaveByJson();
            }
        }


        paoSkinBtnClick();
    }

    private void Start()
    {
        CloseBtn.onClick.AddListener(CloseSkinPanel);
        paoSkinBtn.onClick.AddListener(paoSkinBtnClick);
        scenceSkinBtn.onClick.AddListener(scenceSkinBtnClick);
    }

    /// <summary>
    /// Row children used here: 2 is the icon, 3 is the lock overlay, 4 is the in-use mark and 8 is
    /// the name. The running index follows the dictionary's enumeration order and also indexes
    /// gunName and GunJieSuoArray and compares with defaultGunSkin, so all of them must be in the
    /// same order.
    /// </summary>
    private void paoSkinBtnClick()
    {
        foreach (Transform child in Grids)
        {
            child.gameObject.SetActive(false);
        }

        int index = 0;
        foreach (var item in DataManager.GetInstance().GameData.GunSkinDic)
        {
            Grids.GetChild(index).gameObject.SetActive(true);

            Grids.GetChild(index).GetChild(2).GetComponent<Image>().sprite = GetGunSkinImg(item.Key);
            Grids.GetChild(index).GetChild(8).GetComponent<Text>().text = GameData.gunName[index];
            Grids.GetChild(index).GetComponent<SkinItemCol>().skinType = SkinType.GunSkin;
            Grids.GetChild(index).GetComponent<SkinItemCol>().index = index;
            if (item.Value == true)
            {
                Grids.GetChild(index).GetChild(3).gameObject.SetActive(false);
                Grids.GetChild(index).GetComponent<SkinItemCol>().isOwen = true;
                Debug.Log(Grids.GetChild(index).GetComponent<SkinItemCol>().isOwen);
            }
            else
            {
                int _starNeed = GameData.GunJieSuoArray[index];
                // The lock fill is the fraction of stars still missing: (needed − current max) /
                // needed. Example: 30 needed with 12 held gives 18/30 = 0.6. Unity clamps
                // fillAmount to the 0–1 range.
                Grids.GetChild(index).GetChild(3).GetComponent<Image>().fillAmount = (_starNeed - DataManager.GetInstance().GameData.GetMaxStar()) / float.Parse(_starNeed + "");
                Grids.GetChild(index).GetChild(3).gameObject.SetActive(true);
                Grids.GetChild(index).GetComponent<SkinItemCol>().isOwen = false;
            }
            //是否激活已使用
            if (index == DataManager.GetInstance().GameData.defaultGunSkin)
            {
                Grids.GetChild(index).GetChild(4).gameObject.SetActive(true);
            }
            else
            {
                Grids.GetChild(index).GetChild(4).gameObject.SetActive(false);
            }
            index++;
        }
    }
    /// <summary>
    /// Does the same as the gun tab, using scene names, ScenceJieSuoArray and defaultScence.
    /// </summary>
    private void scenceSkinBtnClick()
    {
        foreach (Transform child in Grids)
        {
            child.gameObject.SetActive(false);
        }
        int index = 0;
        foreach (var item in DataManager.GetInstance().GameData.ScenceSkinDic)
        {
            Grids.GetChild(index).gameObject.SetActive(true);

            Grids.GetChild(index).GetChild(2).GetComponent<Image>().sprite = GetScenceSkinImg(item.Key);
            Grids.GetChild(index).GetChild(8).GetComponent<Text>().text = GameData.scenceName[index];
            Grids.GetChild(index).GetComponent<SkinItemCol>().skinType = SkinType.scenceSkin;
            Grids.GetChild(index).GetComponent<SkinItemCol>().index = index;
            if (item.Value == true)
            {
                Grids.GetChild(index).GetChild(3).gameObject.SetActive(false);
                Grids.GetChild(index).GetComponent<SkinItemCol>().isOwen = true;
            }
            else
            {
                Grids.GetChild(index).GetChild(3).gameObject.SetActive(true);
                int _levelNeed = GameData.ScenceJieSuoArray[index];
                // Uses the highest passed level instead of stars. Example: level 10 needed with
                // maxPassLv 4 gives 6/10 = 0.6.
                Grids.GetChild(index).GetChild(3).GetComponent<Image>().fillAmount = (_levelNeed - DataManager.GetInstance().GameData.maxPassLv) / float.Parse(_levelNeed + "");
                Grids.GetChild(index).GetComponent<SkinItemCol>().isOwen = false;
            }
            //是否激活已使用
            if (index == DataManager.GetInstance().GameData.defaultScence)
            {
                Grids.GetChild(index).GetChild(4).gameObject.SetActive(true);
            }
            else
            {
                Grids.GetChild(index).GetChild(4).gameObject.SetActive(false);
            }
            index++;
        }
    }

    //探索枪皮肤文件
    private Sprite GetGunSkinImg(string name)
    {
        // Gun and scene icons are loaded from separate Resources subfolders by the dictionary key;
        // a missing file gives null.
        return Resources.Load("Prefabs/UI/UIIcon/GunSkin/"+name, typeof(Sprite)) as Sprite;
    }
    //探索场景皮肤文件
    private Sprite GetScenceSkinImg(string name)
    {
        return Resources.Load("Prefabs/UI/UIIcon/ScenceSkin/" + name, typeof(Sprite)) as Sprite;
    }

    //关闭皮肤库
    public void CloseSkinPanel()
    {
        this.gameObject.SetActive(false);
    }
    //打开皮肤库
    public void OpenSkinPanel()
    {
        this.gameObject.SetActive(true);
    }
}
