/*
 * Keeps one lazily created instance holding the current level and its target score, the current
 * and best scores, and a star balance. Stars are written to PlayerPrefs whenever they are set. The
 * best score is only written when SaveHighestScore is called. Level targets come from a fixed
 * formula in GetScoreByLevel. The JSON helpers read a text asset from Resources.
 */
using LitJson;
using UnityEngine;

public class DataManager
{
    private static DataManager instance;
    private int m_curLevel;
    private int m_nextLevel;
    private int m_historyHighestScore;
    private int m_curScore;
    private int m_curNeedScore;
    private JsonData levelsData;

    /// <summary>
    /// Star balance returned by ReadStarNum when nothing is stored under "starNum" yet.
    /// </summary>
    public static int snNumGiveStar=50;
    public static int snNumBuyStar=50;
    public static int snNumBuyStarPrice=8;

    public static int snBombUnitPrice=20;
    public static int snRefreshUnitPrice=20;
    public static int snRevivePrice = 20;

    /// <summary>
    /// Set from the device language when the class is first used; the setter changes it for the
    /// rest of the run only.
    /// </summary>
    private static SystemLanguage g_Language=Application.systemLanguage;
    public static SystemLanguage G_Language
    {
        get{
            return g_Language;
        }
        set{
            g_Language=value;
        }
    }


    int star;
    /// <summary>
    /// Every set goes to PlayerPrefs at once, so a caller's `Star += n` also saves the new total.
    /// </summary>
    public int Star
    {
        get{
            return star;
        }
        set{
            star=value;
            SaveStarNum();
        }
    }
    public int curLevel
    {
        get{
            return m_curLevel;
        }
    }

    public int historyHighestScore
    {
        get
        {
            return m_historyHighestScore;
        }
        set
        {
            m_historyHighestScore = value;
        }
    }
    public int curScore
    {
        get
        {
            return m_curScore;
        }
        set
        {
            m_curScore = value;
        }
    }
    public int curNeedScore
    {
        get
        {
            return m_curNeedScore;
        }
    }
    
  


    public static DataManager GetInstance()
    {
        if (instance == null)
        {
            instance = new DataManager();
        }
        return instance;
    }

    public DataManager()
    {
        // Starting at level 1 sets curNeedScore to 1000 before the saved best score and stars are
        // loaded.
        SetCurLevel(1);
        curScore = 0;
        historyHighestScore = ReadHighestScore();
        star=ReadStarNum();
    }

    #region JsonConfig
    private JsonData GetLevelsConfig()
    {
        TextAsset jsonConfig = Resources.Load("DataConfig") as TextAsset;
        // The whole file is parsed on each call; if the resource is missing, jsonConfig is null
        // and reading .text throws.
        JsonData jd = JsonMapper.ToObject(jsonConfig.text);
        return jd["levels"];
    }
    private JsonData GetJsonData(string file, string itemName)
    {
        TextAsset jsonConfig = Resources.Load(file) as TextAsset;
        JsonData jd = JsonMapper.ToObject(jsonConfig.text);
        return jd[itemName];
    }
    private int GetCurrentScore(int level)
    {
        int score = 0;
        // Scans every entry, so if a level appears twice the last match wins; a level with no
        // entry gives 0.
        foreach (JsonData item in levelsData)
        {
            if (level == (int)item["level"])
            {
                score = (int)item["score"];
            }
        }
        return score;
    }
    #endregion
    #region BestScore
    public void SaveHighestScore()
    {
        PlayerPrefs.SetInt("highestScore", historyHighestScore);
    }
    public int ReadHighestScore()
    {
        return PlayerPrefs.GetInt("highestScore", 0);
    }

    public void SaveStarNum()
    {
        PlayerPrefs.SetInt("starNum", star);
    }
    public int ReadStarNum()
    {
        return PlayerPrefs.GetInt("starNum", snNumGiveStar);
    }
    #endregion

    //合并等级奖励的分数
    public int GetReward(int size)
    {
        // Column 0 only mirrors the row index; column 1 follows 2000 - 20 * size * size, e.g. size
        // 3 gives 1820 and size 9 gives 380.
        int[,] rewardArray = new int[,]{
            { 0, 2000 },{ 1, 1980 },{ 2, 1920 },{ 3, 1820 },{ 4, 1680 },
            { 5, 1500 },{ 6, 1280 },{ 7, 1020 },{ 8, 720  },{ 9, 380  }
        };
        // Sizes outside 0..9 earn no reward rather than indexing past the table.
        if (size > 9 || size < 0)
        {
            return 0;
        }
        return rewardArray[size, 1];
    }

    public void SetCurLevel(int level)
    {
        // Negative levels are ignored and leave the previous level and target in place.
        if (level < 0)
        {
            return;
        }
        this.m_curLevel = level;
        this.m_nextLevel = level + 1;
        m_curNeedScore = GetScoreByLevel(m_curLevel);
    }

    private int GetScoreByLevel(int level)
    {
        int needScore = 0;
        if (level == 1)
        {
            needScore = 1000;
        }
        else if (level == 2)
        {
            needScore = 3000;
        }
        else if (level >= 3 && level <= 10)
        {
            // Adds 3000 per level from 6000 at level 3 up to 27000 at level 10, where the last
            // branch continues, e.g. level 11 needs 31000.
            needScore = 3000 + 3000 * (level - 2);
        }
        else
        {
            needScore = 27000 + 4000 * (level  - 10);
        }
        return needScore;
    }
}
