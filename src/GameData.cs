/*
 * Static, process-wide values kept outside the saved Data record, so SaveByJson does not write
 * them. The name, file and unlock arrays are parallel and indexed 0 to 4, and the gunFile and
 * scenceFile entries are the same strings used as keys in Data's skin dictionaries.
 */
using UnityEngine;
public class GameData
{
    public GameData()
    {
    }
    public static int bulletNum = 0;
    public static int DoubleBulletNum = 0;
    public static int currentBigLv = 1;
    public static int currentLittleLv = 1;
    public static int cubeIndex = 1;
    public static int bulletIndex = 1;
    public static int receiveNum = 0;
    public static int currentLvScore = 0;
    public static int currentLvStar = 0;
    public static int currentLvUseBulletNum = 0;
    public static int[] normScoreArray = new int[] { 500, 500, 1400, 1000, 1400, 2000, 1600, 2200, 2100,
        3600,1500,2000,4400,1900,1900,1000,1800,2600,
        1200,2200,1100,3800,1800,2300,3500,2000,1500,
        6700,1100,1800,2600,4200,2100,2300,1200,1700,
        2000,2300,1200,3100,1700,1700,3900,1600,1500,
        3500,4800,1500,1000,4500,1000,1400,2900,1900,
        1800,2500,2700,4600,1700,1800,4200,2000,1800,
        2200,1500,1600,3800,1700,4300,3200,1800,1600,3700,
        3900,2300,1500,900,1200,1800,2700,4200,3900,1500,
        1500,2600,3300,1500,2200,2100,1800,1300,2200,1300,
        1400,4600,2400,2400,2400,2500,1000,2600,4600,2700,
        3000,1900,4700,4200,1900,4900,3800,1800,2400,1200,
        3300,2200,2300,1500,1500,1900,2200,4300,3600,2100,
        2500,1800,3900,2700,1200,2300,1200,2200,2200,1700,
        2100,2500,1600,1700,2400,4400,2500,1000,4100,3700,
        2400,1800,2000,3000,2200,800,4200 };
    public static float littlePassTime = 2f;
    public static int cubeScore = 10;
    public static int bulletScore = 10;
    public static string[] gunName = new string[] { "燎原火", "满天星", "银色子弹", "冰雪奇缘", "回忆之枫" };
    /// <summary>
    /// Also used as sprite names under Prefabs/UI/UIIcon/GunSkin/ when SkinTipPanel loads a gun
    /// skin image.
    /// </summary>
    public static string[] gunFile = new string[] { "gunSkin1", "gunSkin2", "gunSkin3", "gunSkin4", "gunSkin5" };
    public static string[] scenceName = new string[] { "港口", "都市", "雪山", "沙漠","城堡" };
    public static string[] scenceFile = new string[] { "haidao", "chengshi", "xueshan", "shamo", "chengbao" };
    /// <summary>
    /// Star totals needed per gun skin; SkinTipPanel compares GetMaxStar, the sum of starArray,
    /// with the entry at the skin's index.
    /// </summary>
    public static int[] GunJieSuoArray = new int[] { 0, 20, 50, 100, 150 };
    /// <summary>
    /// Level counts needed per scene skin; SkinTipPanel shows maxPassLv against the entry at the
    /// skin's index.
    /// </summary>
    public static int[] ScenceJieSuoArray = new int[] { 0, 5, 15, 30, 50 };
}
