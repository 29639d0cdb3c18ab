/*
 * Serializable save record whose constructor fills first-run defaults; DataManager writes and
 * reads these public fields through LitJson. GetMaxScore and GetMaxStar total the per-level
 * arrays, and GetLvPages counts fifteen-level pages from the singleton's MaxLv.
 */
using System.Collections.Generic;
[System.Serializable]
public class Data
{
    public Data()
    {
        isNewPlayer = true;
        musicVolume = 0.4f;
        sfxVolume = 1f;
        isFirstPlay = true;
        currentlv = 1;
        maxPassLv = 1;
        MaxLv = 150;
        isOpenRedPacket = true;
        // 151 slots, so indices 0 through 150 are valid; every entry starts at 0.
        starArray = new int[151];
        scoreArray = new int[151];
        // Keys match GameData.gunFile, which SkinTipPanel uses to look up and set ownership; only
        // the first key starts owned.
        Dictionary<string, bool> GunSkin = new Dictionary<string, bool>
        {
            { "gunSkin1",true},
            { "gunSkin2",false },
            { "gunSkin3",false },
            { "gunSkin4",false },
            { "gunSkin5",false }
        };
        GunSkinDic = GunSkin;
        Dictionary<string, bool> ScenceSkin = new Dictionary<string, bool>
        {
            { "haidao",true},
            { "chengshi",false},
            { "xueshan",false},
            { "shamo",false},
            { "chengbao",false}
        };
        ScenceSkinDic = ScenceSkin;
    }
    public bool isNewPlayer;
    public double musicVolume;
    public double sfxVolume;
    public bool isFirstPlay;
    public int currentlv;
    public int maxPassLv;
    public int MaxLv;
    public int defaultScence;
    public int defaultGunSkin;
    public int redPacket_Index;
    public bool isFirstRedPacket;
    public bool isOpenRedPacket;
    public double allMoney;
    public int[] starArray;
    public int[] scoreArray;
    public Dictionary<string, bool> GunSkinDic;
    public Dictionary<string, bool> ScenceSkinDic;

    /// <summary>
    /// Returns the sum of every entry, not the largest one; an array of zeros gives 0.
    /// </summary>
    public int GetMaxScore()
    {
        int maxScore = 0;
        foreach(int score in scoreArray)
        {
            maxScore += score;
        }
        return maxScore;
    }
    public int GetMaxStar()
    {
        int maxStar = 0;
        foreach(int star in starArray)
        {
            maxStar += star;
        }
        return maxStar;
    }
    /// <summary>
    /// Ceiling of MaxLv / 15, read from the singleton's GameData rather than this instance: MaxLv
    /// 150 gives 10, and 151 gives 11.
    /// </summary>
    public int GetLvPages()
    {
        if (DataManager.GetInstance().GameData.MaxLv %15 > 0)
        {
            return DataManager.GetInstance().GameData.MaxLv / 15 +1;
        }

        return DataManager.GetInstance().GameData.MaxLv / 15;
       
    }
}
