/*
 * Keeps one long-lived game object that holds player progress and settings in PlayerPrefs and in
 * memory, and answers game-rule questions such as upgrade prices, drop rolls and EXP scaling.
 * Counters such as jewels, attack, HP, hearts, chips, life items, item counts and level go through
 * Update* methods. Each one writes the plain value to a PlayerPrefs key and keeps an in-memory
 * copy multiplied by a random factor, and the matching Get* method divides that copy back. The
 * heart timer saves the current clock as separate PlayerPrefs fields and later turns them into
 * elapsed seconds. Lookups for level grade, max EXP, ball chance and jewel drops read tables from
 * scene manager objects found by name, and callers reach everything through Instance.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MyInfo : MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference, filled lazily by the Instance getter and cleared in
    /// OnApplicationQuit.
    /// </summary>
    private static MyInfo m_Instance = null;
    public static MyInfo Instance
    {
        get
        {
            // The scene search runs only while the cache is empty, so later calls return the
            // stored reference without searching again.
            if (m_Instance == null)
            {
                //Objectからインスタンスを検索する
                m_Instance = FindObjectOfType(typeof(MyInfo)) as MyInfo;

                // When no MyInfo exists in the scene, a new GameObject is created to host one; its
                // Awake then marks it to survive scene loads.
                if (m_Instance == null)
                {
                    // 見つからなかった場合
                    GameObject myInfo = new GameObject("MyInfo");
                    m_Instance = myInfo.AddComponent<MyInfo>();
                }
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Each Save* property is a direct pass-through to one PlayerPrefs key, so reads and writes hit
    /// storage on every access, and a key that was never written reads as 0.
    /// </summary>
    public int SaveJewelCnt
    {
        set { PlayerPrefs.SetInt("SaveJewelCnt", value); }
        get { return PlayerPrefs.GetInt("SaveJewelCnt"); }
    }

    public int SaveCharAtk
    {
        set { PlayerPrefs.SetInt("SaveCharAtk", value); }
        get { return PlayerPrefs.GetInt("SaveCharAtk"); }
    }

    public int SaveCharHp
    {
        set { PlayerPrefs.SetInt("SaveCharHp", value); }
        get { return PlayerPrefs.GetInt("SaveCharHp"); }
    }

    public int SaveHeartCnt
    {
        set { PlayerPrefs.SetInt("SaveHeartCnt", value); }
        get { return PlayerPrefs.GetInt("SaveHeartCnt"); }
    }

    public int SaveChip
    {
        set { PlayerPrefs.SetInt("SaveChip", value); }
        get { return PlayerPrefs.GetInt("SaveChip"); }
    }

    public int SaveLifeItem
    {
        set { PlayerPrefs.SetInt("SaveLifeItem", value); }
        get { return PlayerPrefs.GetInt("SaveLifeItem"); }
    }

    /// <summary>
    /// Unlike the counters below it, EXP is kept unscaled, and UpdateExp writes it straight to this
    /// field and to CharExp.
    /// </summary>
    public int m_nExp;
    public int m_nStage;
    public int m_nHeart;
    public bool m_IsMoveNavi;
    public bool m_IsRestart;
    public bool m_IsMax;
    public bool m_IsShare;
    public int m_nJewelCnt;
    public int m_nCharAtk;
    public int m_nCharHp;

    public int m_nAttendChip;
    public int m_nLifeItem;

    /// <summary>
    /// Each factor is drawn once per instance from 1 to 99 inclusive (the int Range excludes its
    /// upper bound), so it is never zero and the Get* divisions cannot divide by zero.
    /// </summary>
    int m_RanAtk = UnityEngine.Random.Range(1,100);
    int m_RanHp = UnityEngine.Random.Range(1,100);
    int m_RanJewel = UnityEngine.Random.Range(1,100);
    int m_RanHeart = UnityEngine.Random.Range(1,100);
    int m_RanLv = UnityEngine.Random.Range(1,100);
    int m_RanItem = UnityEngine.Random.Range(1,100);
    int m_RanChip = UnityEngine.Random.Range(1,100);
    int m_RanLife = UnityEngine.Random.Range(1,100);
    // the heart timer reads and saves the time as month/day/year hour:min:sec AM/PM
    const string m_strTimeFormat = "MM/dd/yyyy hh:mm:ss tt";

    public void UpdateJewel(int _nJewel)
    {
        // With _nJewel 7 and m_RanJewel 42, the field holds 294 and GetJewel returns 294 / 42 = 7,
        // while PlayerPrefs keeps the plain 7.
        m_nJewelCnt = _nJewel * m_RanJewel;
        SaveJewelCnt = _nJewel;
    }

    public int GetJewel()
    {
        // Reads only the in-memory field, so on a fresh instance this returns 0 until UpdateJewel
        // has been called, for example with SaveJewelCnt.
        return m_nJewelCnt / m_RanJewel;
    }

    public void UpdateCharAtk(int _nAtk)
    {
        m_nCharAtk = _nAtk * m_RanAtk;
        SaveCharAtk = _nAtk;
    }

    public int GetCharAtk()
    {
        return m_nCharAtk / m_RanAtk;
    }

    public void UpdateCharHp(int _nHp)
    {
        m_nCharHp = _nHp * m_RanHp;
        SaveCharHp = _nHp;
    }

    public int GetCharHp()
    {
        return m_nCharHp / m_RanHp;
    }

    public void UpdateHeart(int _nHeart)
    {
        m_nHeart = _nHeart * m_RanHeart;
        SaveHeartCnt = _nHeart;
    }

    public int GetHeart()
    {
        return m_nHeart / m_RanHeart;
    }

    public void UpdateChip(int _nChip)
    {
        m_nAttendChip = _nChip * m_RanChip;
        SaveChip = _nChip;
    }

    public int GetChip()
    {
        return m_nAttendChip / m_RanChip;
    }

    public void UpdateLifeItem(int _nLife)
    {
        m_nLifeItem = _nLife * m_RanLife;
        SaveLifeItem = _nLife;
    }

    public int GetLifeItem()
    {
        return m_nLifeItem / m_RanLife;
    }

    public void UpdateItemCount(int _nType, int _nCount)
    {
        // _nType is 1-based (1 to 6, matching GetAddItemType), while the array slot and the
        // PlayerPrefs key use _nType - 1, so type 1 lands in slot 0 and key "ItemCnt0".
        m_ItemCount[_nType-1] = _nCount * m_RanItem;
        SaveItemCnt(_nType - 1, _nCount);
    }

    public int GetItemCount(int _nType)
    {
        return m_ItemCount[_nType-1] / m_RanItem;
    }

    /// <summary>
    /// Rebuilds the six scaled in-memory item counts from keys ItemCnt0 to ItemCnt5, and needs to
    /// run before GetItemCount returns stored values.
    /// </summary>
    public void LoadItemCnt()
    {
        for(int i = 1; i <= m_ItemCount.Length; i++)
        {
            m_ItemCount[i-1] = GetItemCnt(i-1) * m_RanItem;
        }
    }

    /// <summary>
    /// Takes the 0-based slot index, unlike UpdateItemCount and GetItemCount, which take the
    /// 1-based type.
    /// </summary>
    public int GetItemCnt(int nType)
    {
        string strKey = string.Format("ItemCnt{0}", nType);
        return PlayerPrefs.GetInt(strKey);
    }
    public void SaveItemCnt(int nType, int nCnt)
    {
        string strKey = string.Format("ItemCnt{0}", nType);
        PlayerPrefs.SetInt(strKey, nCnt);
    }

    /// <summary>
    /// Returns the seconds elapsed since SaveNowHeartTime by converting both the current and the
    /// saved clock to seconds since midnight, subtracting, then adding whole days between the two
    /// dates.
    /// </summary>
    public int ShowNowHeartTime()
    {
        int nTime = 0;
        string[] str;
        string[] strTime;
        DateTime now = DateTime.Now;

        // The invariant-culture format makes the split yield date, time and the AM/PM marker, in
        // that order.
        str = now.ToString(m_strTimeFormat, CultureInfo.InvariantCulture).Split(' ');
        strTime = str[1].Split(':');

        // The 12-hour "hh" field runs 01 to 12, so % 12 maps 12 to 0 and adding 12 for PM gives a
        // 0 to 23 hour: 12 AM is 0, 12 PM is 12 and 3 PM is 15.
        int nHour = int.Parse(strTime[0]) % 12;

        if (2 < str.Length && str[2].CompareTo("PM") == 0)
        {
            nHour += 12;
        }

        // The saved hour is converted the same way; after InitNowHeartTime the PM string is empty,
        // so no 12 is added.
        int SaveTime = SaveTimeHour % 12;

        if(SaveTimePM.CompareTo("PM") == 0)
        {
            SaveTime += 12;
        }

        int nMin = int.Parse(strTime[1]);
        int nSec = int.Parse(strTime[2]);

        int nNowTime = nHour * 60 * 60 + nMin * 60 + nSec;

        int SaveTimeMi = SaveTimeMin;
        int SaveTimeSe = SaveTimeSec;

        int nTimeSave = SaveTime * 60 * 60 + SaveTimeMi * 60 + SaveTimeSe;

        // This can be negative when midnight falls between save and now; for a save at 11:30:00 PM
        // and now 12:10:00 AM the next day, 600 - 84600 = -84000.
        nTime = nNowTime - nTimeSave;

        // A year of 0 means the timer was reset by InitNowHeartTime, so the date part is skipped
        // and only the same-day clock difference counts.
        if (0 < SaveTimeYear)
        {
            // Adds one day of seconds per calendar day between the saved date and today, so the
            // midnight example becomes -84000 + 86400 = 2400 seconds (40 minutes).
            nTime += (now.Date - new DateTime(SaveTimeYear, SaveTimeMonth, SaveTimeDay)).Days * 24 * 60 * 60;
        }

        return nTime;
    }

    public void SaveNowHeartTime()
    {
        string[] str;
        string[] strTime;

        // Stores today's date and 12-hour clock in separate keys; the date splits as
        // month/day/year, so index 2 is the year, 0 the month and 1 the day.
        str = DateTime.Now.ToString(m_strTimeFormat, CultureInfo.InvariantCulture).Split(' ');
        string[] strYear = str[0].Split('/');
        strTime = str[1].Split(':');
        SaveTimeYear = int.Parse(strYear[2]);
        SaveTimeMonth = int.Parse(strYear[0]);
        SaveTimeDay = int.Parse(strYear[1]);

        SaveTimeHour = int.Parse(strTime[0]);
        SaveTimeMin = int.Parse(strTime[1]);
        SaveTimeSec = int.Parse(strTime[2]);

        // The marker is written only when the formatted text has a third part, otherwise the
        // earlier SaveTimePM value is left in place.
        if (2 < str.Length)
        {
            SaveTimePM = str[2];
        }
    }

    /// <summary>
    /// Resets every heart-timer key, which makes ShowNowHeartTime skip the date term because
    /// SaveTimeYear becomes 0.
    /// </summary>
    public void InitNowHeartTime()
    {
        SaveTimeYear = 0;
        SaveTimeMonth = 0;
        SaveTimeDay = 0;
        SaveTimeHour = 0;
        SaveTimeMin = 0;
        SaveTimeSec = 0;
        SaveTimePM = string.Empty;
    }

    /// <summary>
    /// UpdateSound treats 1 here as muted for BGM, and 1 in EffSound as muted for every other
    /// source.
    /// </summary>
    public int IsBGSound
    {
        set { PlayerPrefs.SetInt("BGSound", value); }
        get { return PlayerPrefs.GetInt("BGSound"); }
    }

    public int IsEffSound
    {
        set { PlayerPrefs.SetInt("EffSound", value); }
        get { return PlayerPrefs.GetInt("EffSound"); }
    }

    public int IsParticle
    {
        set { PlayerPrefs.SetInt("Particle", value); }
        get { return PlayerPrefs.GetInt("Particle"); }
    }

    public int SaveTimeYear
    {
        set { PlayerPrefs.SetInt("SaveTimeYear", value);  }
        get { return PlayerPrefs.GetInt("SaveTimeYear"); }
    }

    public int SaveTimeMonth
    {
        set { PlayerPrefs.SetInt("SaveTimeMonth", value); }
        get { return PlayerPrefs.GetInt("SaveTimeMonth"); }
    }

    public int SaveTimeDay
    {
        set { PlayerPrefs.SetInt("SaveTimeDay", value); }
        get { return PlayerPrefs.GetInt("SaveTimeDay"); }
    }

    public int SaveTimeHour
    {
        set { PlayerPrefs.SetInt("SaveTimeHour", value); }
        get { return PlayerPrefs.GetInt("SaveTimeHour"); }
    }

    public int SaveTimeMin
    {
        set { PlayerPrefs.SetInt("SaveTimeMin", value); }
        get { return PlayerPrefs.GetInt("SaveTimeMin"); }
    }

    public int SaveTimeSec
    {
        set { PlayerPrefs.SetInt("SaveTimeSec", value); }
        get { return PlayerPrefs.GetInt("SaveTimeSec"); }
    }

    public string SaveTimePM
    {
        set { PlayerPrefs.SetString("SaveTimePM", value); }
        get { return PlayerPrefs.GetString("SaveTimePM"); }
    }

    public int SaveNowStage
    {
        set { PlayerPrefs.SetInt("NowStage", value); }
        get { return PlayerPrefs.GetInt("NowStage"); }
    }

    public int SaveFirstStart
    {
        set { PlayerPrefs.SetInt("FirstStart", value); }
        get { return PlayerPrefs.GetInt("FirstStart"); }
    }

    public int SaveFirstBuyGift2
    {
        set { PlayerPrefs.SetInt("FirstBuyGift2", value); }
        get { return PlayerPrefs.GetInt("FirstBuyGift2"); }
    }

    /// <summary>
    /// Level cap used by UpdateLv and UpdateExp; m_nLv, like the other counters, holds the level
    /// times m_RanLv.
    /// </summary>
    public int m_nMaxLv = 20;
    public int m_nLv = 1;

    /// <summary>
    /// Star keys use the 0-based stage index, so stage 1 is stored as "ClearStar0".
    /// </summary>
    public int GetClearStar(int nStage)
    {
        string strKey = string.Format("ClearStar{0}",nStage);
        return PlayerPrefs.GetInt(strKey);
    }

    public void SaveClearStar(int nStage, int nStar)
    {
        string strKey = string.Format("ClearStar{0}", nStage);
        PlayerPrefs.SetInt(strKey,nStar);
    }

    /// <summary>
    /// Holds stars for 60 stages, indexed by stage - 1; m_ItemCount holds six scaled item counts,
    /// indexed by type - 1.
    /// </summary>
    public int[] m_nClearStar = new int[60];
    public int[] m_ItemCount = new int[6];
    
    /// <summary>
    /// Copies the stored stars for stage indexes 0 to 59 into m_nClearStar, unscaled.
    /// </summary>
    public void LoadClearStar()
    {
        for(int i = 1; i <= m_nClearStar.Length; i++)
        {
            m_nClearStar[i-1] = GetClearStar(i-1);
        }
    }

    /// <summary>
    /// nStage is 1-based; the record is overwritten when nStar beats the stored value, or whenever
    /// IsClear is true, even if that lowers it.
    /// </summary>
    public void UpdateClearStar(int nStage, int nStar, bool IsClear)
    {
        int nPrevStar = GetClearStar(nStage-1);

        if (nPrevStar < nStar || IsClear)
        {
            m_nClearStar[nStage-1] = nStar;
            SaveClearStar(nStage - 1, nStar);
        }
    }

    public void UpdateLv(int nLv)
    {
        if(nLv < (m_nMaxLv + 1))
        {
            // Compares against the stored level before it is overwritten below; on a real
            // level-up, hearts below 5 are raised to 5, and a count of 5 or more is left as is.
            if(nLv > SaveCharLevel)
            {
                if (GetHeart() < 5)
                {
                    UpdateHeart(5);
                }
            }

            m_nLv = nLv * m_RanLv;
            SaveCharLevel = nLv;
        }
        else
        {
            // Any level above the cap is clamped to m_nMaxLv, EXP is pinned to that level's max
            // EXP, and m_IsMax then makes UpdateExp ignore later changes.
            m_nLv = m_nMaxLv * m_RanLv;
            SaveCharLevel = m_nMaxLv;
            int nMaxExp = GetCharMaxExp(m_nMaxLv);
            m_nExp = nMaxExp;
            SaveCharExp = nMaxExp;
            m_IsMax = true;
        }
    }

    public int GetLv()
    {
        return m_nLv / m_RanLv;
    }

    public int SaveCharLevel
    {
        set { PlayerPrefs.SetInt("CharLevel", value); }
        get { return PlayerPrefs.GetInt("CharLevel"); }
    }

    /// <summary>
    /// After the max flag is set, EXP no longer changes; otherwise the raw value is stored both in
    /// memory and under CharExp.
    /// </summary>
    public void UpdateExp(int nExp)
    {
        if(m_IsMax)
        {
            return;
        }

        // Catches a scaled level that decodes above the cap and pins EXP and the max flag, the
        // same way UpdateLv does.
        if(m_nMaxLv < GetLv())
        {
            int nMaxExp = GetCharMaxExp(m_nMaxLv);
            m_nExp = nMaxExp;
            SaveCharExp = nMaxExp;
            m_IsMax = true;
            return;
        }

        m_nExp = nExp;
        SaveCharExp = nExp;
    }

    public int SaveCharExp
    {
        set { PlayerPrefs.SetInt("CharExp", value); }
        get { return PlayerPrefs.GetInt("CharExp"); }
    }

    public int SaveUpgradeReward
    {
        set { PlayerPrefs.SetInt("UpgradeReward", value); }
        get { return PlayerPrefs.GetInt("UpgradeReward"); }
    }

    public int SaveBuyStage
    {
        set { PlayerPrefs.SetInt("BuyStage", value); }
        get { return PlayerPrefs.GetInt("BuyStage"); }
    }

    public int SaveGetMagicStone
    {
        set { PlayerPrefs.SetInt("GetMagicStone", value); }
        get { return PlayerPrefs.GetInt("GetMagicStone"); }
    }

    public int SaveMagicStoneDesc
    {
        set { PlayerPrefs.SetInt("MagicStoneDesc", value); }
        get { return PlayerPrefs.GetInt("MagicStoneDesc"); }
    }

    public int SaveReview
    {
        set { PlayerPrefs.SetInt("Review", value); }
        get { return PlayerPrefs.GetInt("Review"); }
    }

    public int SaveUseItemDelObstacle
    {
        set { PlayerPrefs.SetInt("DelObstacle", value); }
        get { return PlayerPrefs.GetInt("DelObstacle"); }
    }

    public int SaveTodayYear
    {
        set { PlayerPrefs.SetInt("TodayYear", value); }
        get { return PlayerPrefs.GetInt("TodayYear"); }
    }

    public int SaveTodayMonth
    {
        set { PlayerPrefs.SetInt("TodayMonth", value); }
        get { return PlayerPrefs.GetInt("TodayMonth"); }
    }

    public int SaveTodayDay
    {
        set { PlayerPrefs.SetInt("TodayDay", value); }
        get { return PlayerPrefs.GetInt("TodayDay"); }
    }

    public int SaveFirstLife
    {
        set { PlayerPrefs.SetInt("FirstLife", value); }
        get { return PlayerPrefs.GetInt("FirstLife"); }
    }

    public int SaveYear
    {
        set { PlayerPrefs.SetInt("SaveYear", value); }
        get { return PlayerPrefs.GetInt("SaveYear"); }
    }

    public int SaveMonth
    {
        set { PlayerPrefs.SetInt("SaveMonth", value); }
        get { return PlayerPrefs.GetInt("SaveMonth"); }
    }

    public int SaveMonth2
    {
        set { PlayerPrefs.SetInt("SaveMonth2", value); }
        get { return PlayerPrefs.GetInt("SaveMonth2"); }
    }

    public int SaveDay
    {
        set { PlayerPrefs.SetInt("SaveDay", value); }
        get { return PlayerPrefs.GetInt("SaveDay"); }
    }

    public int SaveDay2
    {
        set { PlayerPrefs.SetInt("SaveDay2", value); }
        get { return PlayerPrefs.GetInt("SaveDay2"); }
    }

    public int SaveCheckAttend
    {
        set { PlayerPrefs.SetInt("SaveCheckAttend", value); }
        get { return PlayerPrefs.GetInt("SaveCheckAttend"); }
    }

    public int SaveAttendCount
    {
        set { PlayerPrefs.SetInt("SaveAttendCount", value); }
        get { return PlayerPrefs.GetInt("SaveAttendCount"); }
    }

    public int SaveFirstAttend
    {
        set { PlayerPrefs.SetInt("SaveFirstAttend", value); }
        get { return PlayerPrefs.GetInt("SaveFirstAttend"); }
    }

    public int SaveSecondAttend
    {
        set { PlayerPrefs.SetInt("SaveSecondAttend", value); }
        get { return PlayerPrefs.GetInt("SaveSecondAttend"); }
    }

    public int SaveThirdAttend
    {
        set { PlayerPrefs.SetInt("SaveThirdAttend", value); }
        get { return PlayerPrefs.GetInt("SaveThirdAttend"); }
    }

    void Start()
    {

    }

    void OnDestroy()
    {

    }

    void Awake()
    {
        // Keeps this object alive across scene loads, so the singleton and its in-memory counters
        // last between scenes.
        DontDestroyOnLoad(this);
    }

    void OnApplicationQuit()
    {
        // Clears the static cache at quit so the Instance getter does not keep returning the
        // object being torn down.
        m_Instance = null;
    }

    /// <summary>
    /// Each manager getter searches the active scene by exact object name on every call, so an
    /// object named "PopupMgr" must exist in the loaded scene for GetComponent to be reached.
    /// </summary>
    public PopupMgr GetPopupMgr()
    {
        return GameObject.Find("PopupMgr").GetComponent<PopupMgr>();
    }

    public StageMgr GetStageMgr()
    {
        return GameObject.Find("StageMgr").GetComponent<StageMgr>();
    }

    public MonsterMgr GetMonMgr()
    {
        return GameObject.Find("MonsterMgr").GetComponent<MonsterMgr>();
    }


    public TypeMgr GetTypeMgr()
    {
        return GameObject.Find("TypeMgr").GetComponent<TypeMgr>();
    }

    public ItemMgr GetItemMgr()
    {
        return GameObject.Find("ItemMgr").GetComponent<ItemMgr>();
    }

    public MissionMgr GetMissionMgr()
    {
        return GameObject.Find("MissionMgr").GetComponent<MissionMgr>();
    }

    public LvMgr GetLvMgr()
    {
        return GameObject.Find("LvMgr").GetComponent<LvMgr>();
    }

    public int m_nPlayStage = 1;

    /// <summary>
    /// Scales an orthographic camera named "Camera" from a 480 by 800 reference layout and does
    /// nothing when the object or its Camera component is missing.
    /// </summary>
    public void SetCamera()
    {
        GameObject mainCamera = GameObject.Find("Camera");
        if (null != mainCamera)
        {
            Camera attach = mainCamera.GetComponent<Camera>();
            if (null != attach)
            {
                float nWidth = 480f / Screen.width;
                float nHeight = 800f / Screen.height;

                // Takes the larger ratio so the whole reference area stays visible: on a 720 by
                // 1280 screen, 480/720 = 0.667 beats 800/1280 = 0.625, giving 0.667.
                attach.orthographicSize = nWidth > nHeight ? nWidth : nHeight;
            }
        }
    }

    public void UpdateSound()
    {
        // FindObjectsOfTypeIncludingAssets also returns AudioSources on assets and inactive
        // objects, so the mute flags reach sources that are not in the active scene yet.
        AudioSource[] bgAudio = FindObjectsOfTypeIncludingAssets(typeof(AudioSource)) as AudioSource[];
        for (int i = 0; i < bgAudio.Length; i++)
        {
            if (bgAudio[i].name.CompareTo("BGM") == 0)
            {
                // Only sources whose object is named exactly "BGM" follow the background-music
                // setting.
                bgAudio[i].mute = IsBGSound == 1;
            }
        }

        AudioSource[] audio = FindObjectsOfTypeIncludingAssets(typeof(AudioSource)) as AudioSource[];

        for (int i = 0; i < audio.Length; i++)
        {
            if (audio[i].name.CompareTo("BGM") != 0)
            {
                audio[i].mute = IsEffSound == 1;
            }
        }

        // NGUI UI sounds follow the effect-sound setting: a value of 1 gives volume 0, and any
        // other value gives 1.
        NGUITools.soundVolume = IsEffSound == 1 ? 0 : 1;
    }

    /// <summary>
    /// Reads the grade for the 30-level band that contains nLv; a level outside 1 to 100 returns 0.
    /// </summary>
    public int GetLvGrade(int nLv)
    {
        int nGrade = 0;

        if(nLv >= 1 && nLv <= 30)
        {
            nGrade = GetLvMgr().m_nLvGrade1To30;
        }
        else if(nLv >= 31 && nLv <= 60)
        {
            nGrade = GetLvMgr().m_nLvGrade31To60;
        }
        else if(nLv >= 61 && nLv <= 90)
        {
            nGrade = GetLvMgr().m_nLvGrade61To90;
        }
        else if(nLv >= 91 && nLv <= 100)
        {
            nGrade = GetLvMgr().m_nLvGrade91To100;
        }

        return nGrade;

    }

    /// <summary>
    /// Maps the level to a 1-based position within its band before indexing that band's table;
    /// levels outside 1 to 100 return 0.
    /// </summary>
    public int GetCharMaxExp(int nLv)
    {
        int nExp = 0;

        if(nLv >=1 && nLv <= 30)
        {
            nExp = GetLvMgr().m_nMaxExp1To30[nLv-1];
        }
        else if(nLv >= 31 && nLv <= 60)
        {
            // For the 31 to 60 band, level 45 becomes 15 and reads index 14 of m_nMaxExp31To60.
            nLv -= 30;
            nExp = GetLvMgr().m_nMaxExp31To60[nLv-1];
        }
        else if(nLv >= 61 && nLv <= 90)
        {
            // % 60 keeps 61 to 90 in the range 1 to 30, so level 75 reads index 14 and level 90
            // reads index 29.
            nLv %= 60;
            nExp = GetLvMgr().m_nMaxExp61To90[nLv-1];
        }
        else if(nLv >= 91 && nLv <= 100)
        {
            // % 90 keeps 91 to 100 in the range 1 to 10, so level 100 reads index 9.
            nLv %= 90;
            nExp = GetLvMgr().m_nMaxExp91To100[nLv-1];
        }

        return nExp;

    }
    /// <summary>
    /// The roll is 0 to 99, so a stage value of 30 returns true 30% of the time, 0 never does, and
    /// 100 or more always does; nStage indexes m_nBallPer directly, without - 1.
    /// </summary>
    public bool IsBallPer(int nStage)
    {
        bool isResult = false;
        int nPer = UnityEngine.Random.Range(0, 100);
        int nStagePer = GetStageMgr().m_nBallPer[nStage];
        if (nPer < nStagePer)
            isResult = true;

        return isResult;
    }

    /// <summary>
    /// Packs monster IDs into consecutive types as tens digit × 3 + units digit, so ID 21 becomes 2
    /// × 3 + 1 = 7; any ID not listed returns 0.
    /// </summary>
    public int GetMonType(int nID)
    {
        int nType = 0;

        if (nID == 0)
            nType = 0;
        else if (nID == 1)
            nType = 1;
        else if (nID == 2)
            nType = 2;
        else if (nID == 10)
            nType = 3;
        else if (nID == 11)
            nType = 4;
        else if (nID == 12)
            nType = 5;
        else if (nID == 20)
            nType = 6;
        else if (nID == 21)
            nType = 7;
        else if (nID == 22)
            nType = 8;
        else if (nID == 30)
            nType = 9;
        else if (nID == 31)
            nType = 10;
        else if (nID == 32)
            nType = 11;
        else if (nID == 40)
            nType = 12;
        else if (nID == 41)
            nType = 13;
        else if (nID == 42)
            nType = 14;

        return nType;
    }

    /// <summary>
    /// Scales stage EXP down as the current level passes the theme's range; a theme outside 1 to 5
    /// keeps 100%.
    /// </summary>
    public int GetStageExp(int _nExp, int nTheme)
    {
        int nFinalExp = _nExp;
        int nPer = 100;
        if (nTheme == 1)
        {
            // Theme 1 keeps full EXP below level 6, then 80% at 6 to 7, 50% at 8 to 9, 20% at 10
            // to 11 and nothing from 12; later themes shift these steps upward.
            if (6 <= GetLv() && 8 > GetLv())
                nPer = 80;
            else if (8 <= GetLv() && 10 > GetLv())
                nPer = 50;
            else if (10 <= GetLv() && 12 > GetLv())
                nPer = 20;
            else if (12 <= GetLv())
                nPer = 0;
        }
        else if (nTheme == 2)
        {
            if (8 <= GetLv() && 10 > GetLv())
                nPer = 80;
            else if (10 <= GetLv() && 12 > GetLv())
                nPer = 50;
            else if (12 <= GetLv() && 14 > GetLv())
                nPer = 20;
            else if (14 <= GetLv())
                nPer = 0;
        }
        else if (nTheme == 3)
        {
            if (11 <= GetLv() && 13 > GetLv())
                nPer = 80;
            else if (13 <= GetLv() && 15 > GetLv())
                nPer = 50;
            else if (15 <= GetLv() && 17 > GetLv())
                nPer = 20;
            else if (17 <= GetLv())
                nPer = 0;
        }
        else if (nTheme == 4)
        {
            if (14 <= GetLv() && 16 > GetLv())
                nPer = 80;
            else if (16 <= GetLv() && 18 > GetLv())
                nPer = 50;
            else if (18 <= GetLv() && 20 > GetLv())
                nPer = 20;
            else if (20 <= GetLv())
                nPer = 0;
        }
        else if (nTheme == 5)
        {
            if (17 <= GetLv() && 19 > GetLv())
                nPer = 80;
            else if (19 <= GetLv() && 21 > GetLv())
                nPer = 50;
            else if (21 <= GetLv() && 23 > GetLv())
                nPer = 20;
            else if (23 <= GetLv())
                nPer = 0;
        }

        // Integer math truncates: 15 EXP at 80% gives 15 × 80 / 100 = 12, and the multiply happens
        // first so smaller fractions are not lost early.
        nFinalExp = nFinalExp * nPer / 100;

        return nFinalExp;
    }

    /// <summary>
    /// Price tiers by current attack are 5 jewels below 15, 10 for 15 to 29, 15 for 30 to 44 and 20
    /// for 45 to 49; from 50 on no upgrade is allowed.
    /// </summary>
    public bool IsUpgradeAtk()
    {
        bool isResult = false;

        if (50 <= GetCharAtk())
        {
            isResult = false;
        }
        else if (15 > GetCharAtk())
        {
            if (GetJewel() >= 5)
            {
                isResult = true;
            }
        }
        else if (15 <= GetCharAtk() && 30 > GetCharAtk())
        {
            if (GetJewel() >= 10)
            {
                isResult = true;
            }
        }
        else if (30 <= GetCharAtk() && 45 > GetCharAtk())
        {
            if (GetJewel() >= 15)
            {
                isResult = true;
            }
        }
        else if (45 <= GetCharAtk() && 50 > GetCharAtk())
        {
            if (GetJewel() >= 20)
            {
                isResult = true;
            }
        }

        return isResult;
    }

    /// <summary>
    /// Returns the same tier price that IsUpgradeAtk checks against, and 0 once attack reaches 50.
    /// </summary>
    public int GetUpgradeAtk()
    {
        int nPrice = 0;

        if (50 <= GetCharAtk())
        {
            nPrice = 0;
        }
        else if (15 > GetCharAtk())
        {
            nPrice = 5;
        }
        else if (15 <= GetCharAtk() && 30 > GetCharAtk())
        {
            nPrice = 10;
        }
        else if (30 <= GetCharAtk() && 45 > GetCharAtk())
        {
            nPrice = 15;
        }
        else if (45 <= GetCharAtk() && 50 > GetCharAtk())
        {
            nPrice = 20;
        }

        return nPrice;
    }

    /// <summary>
    /// HP tiers are 5 jewels below 75, 10 for 75 to 149, 15 for 150 to 224 and 20 for 225 to 249;
    /// HP from 250 to 499 matches no branch and from 500 the first branch applies, so both give
    /// false.
    /// </summary>
    public bool IsUpgradeHp()
    {
        bool isResult = false;

        if (500 <= GetCharHp())
        {
            isResult = false;
        }
        else if (75 > GetCharHp())
        {
            if(GetJewel() >= 5)
            {
                isResult = true;
            }
        }
        else if (75 <= GetCharHp() && 150 > GetCharHp())
        {
            if (GetJewel() >= 10)
            {
                isResult = true;
            }
        }
        else if (150 <= GetCharHp() && 225 > GetCharHp())
        {
            if (GetJewel() >= 15)
            {
                isResult = true;
            }
        }
        else if (225 <= GetCharHp() && 250 > GetCharHp())
        {
            if (GetJewel() >= 20)
            {
                isResult = true;
            }
        }

        return isResult;
    }

    /// <summary>
    /// Mirrors the HP tiers of IsUpgradeHp, returning 0 from HP 250 upward.
    /// </summary>
    public int GetUpgradeHp()
    {
        int nPrice = 0;

        if (500 <= GetCharHp())
        {
            nPrice = 0;
        }
        else if (75 > GetCharHp())
        {
            nPrice = 5;
        }
        else if (75 <= GetCharHp() && 150 > GetCharHp())
        {
            nPrice = 10;
        }
        else if (150 <= GetCharHp() && 225 > GetCharHp())
        {
            nPrice = 15;
        }
        else if (225 <= GetCharHp() && 250 > GetCharHp())
        {
            nPrice = 20;
        }

        return nPrice;
    }

    /// <summary>
    /// Rolls 0 to 999: values below 300 give type 1 (30%), 300 to 399 give type 2 (10%), and the
    /// rest give 0 (60%).
    /// </summary>
    public int IsAddMagicStone()
    {
        int nType = 0;

        int nPer = UnityEngine.Random.Range(0, 1000);

        if(nPer < 300)
        {
            nType = 1;
        }
        else if (nPer >= 300 && nPer < 400)
        {
            nType = 2;
        }

        return nType;
    }

    /// <summary>
    /// Splits the 0 to 999 roll into six nearly even bins of 167, 167, 166, 167, 166 and 167
    /// values, so the result is always 1 to 6 and the -1 start is never returned.
    /// </summary>
    public int GetAddItemType()
    {
        int nType = -1;

        int nPer = UnityEngine.Random.Range(0, 1000);

        if (nPer < 167)
        {
            nType = 1;
        }
        else if(nPer >= 167 && nPer < 334)
        {
            nType = 2;
        }
        else if(nPer >= 334 && nPer < 500)
        {
            nType = 3;
        }
        else if (nPer >= 500 && nPer < 667)
        {
            nType = 4;
        }
        else if (nPer >= 667 && nPer < 833)
        {
            nType = 5;
        }
        else if (nPer >= 833)
        {
            nType = 6;
        }

        return nType;
    }

    /// <summary>
    /// The jewel drop depends on theme, the player's level and the stage's monster type from
    /// MonsterMgr; above the theme's level limit nothing drops, and an unknown type or theme
    /// returns 0.
    /// </summary>
    public int GetAddJewelCnt(int nTheme, int nStage)
    {
        int nCnt = 0;
        int nPer = UnityEngine.Random.Range(0, 100);

        // nStage indexes m_nMonType directly, and type 0, 1 or 2 chooses a harsher drop table as
        // the number rises.
        int nType = GetMonMgr().m_nMonType[nStage];

        if (nTheme == 1)
        {
            if (GetLv() > 9)
                nCnt = 0;
            else
            {
                if (nType == 0)
                    nCnt = 1;
                else if (nType == 1)
                {
                    if (nPer >= 80)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
                else if (nType == 2)
                {
                    if (nPer >= 50)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
            }
        }
        else if(nTheme == 2)
        {
            if (GetLv() > 11)
                nCnt = 0;
            else
            {
                if (nType == 0)
                    nCnt = 1;
                else if (nType == 1)
                {
                    if (nPer >= 50)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
                else if (nType == 2)
                {
                    // The roll is 0 to 99, so this split gives 3 jewels on 99 (1%), 2 on 39 to 98
                    // (60%) and 1 on 0 to 38 (39%).
                    if (nPer >= 99)
                        nCnt = 3;
                    else if (nPer >= 39)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
            }
        }
        else if(nTheme == 3)
        {
            if (GetLv() > 14)
                nCnt = 0;
            else
            {
                if (nType == 0)
                {
                    if (nPer >= 80)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
                else if (nType == 1)
                {
                    if (nPer >= 95)
                        nCnt = 3;
                    else if (nPer >= 45)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
                else if (nType == 2)
                {
                    if (nPer >= 85)
                        nCnt = 3;
                    else if (nPer >= 20)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
            }
        }
        else if(nTheme == 4)
        {
            if (GetLv() > 17)
                nCnt = 0;
            else
            {
                if (nType == 0)
                {
                    if (nPer >= 70)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
                else if (nType == 1)
                {
                    if (nPer >= 95)
                        nCnt = 4;
                    else if (nPer >= 70)
                        nCnt = 3;
                    else if (nPer >= 30)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
                else if (nType == 2)
                {
                    if (nPer >= 99)
                        nCnt = 5;
                    else if (nPer >= 90)
                        nCnt = 4;
                    else if (nPer >= 60)
                        nCnt = 3;
                    else if (nPer >= 15)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
            }
        }
        else if(nTheme == 5)
        {
            if (GetLv() > 20)
                nCnt = 0;
            else
            {
                if (nType == 0)
                {
                    if (nPer >= 95)
                        nCnt = 3;
                    else if (nPer >= 60)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
                else if (nType == 1)
                {
                    if (nPer >= 99)
                        nCnt = 5;
                    else
                        if (nPer >= 90)
                            nCnt = 4;
                        else if (nPer >= 60)
                            nCnt = 3;
                        else if (nPer >= 30)
                            nCnt = 2;
                        else
                            nCnt = 1;
                }
                else if (nType == 2)
                {
                    if (nPer >= 97)
                        nCnt = 5;
                    else if (nPer >= 85)
                        nCnt = 4;
                    else if (nPer >= 50)
                        nCnt = 3;
                    else if (nPer >= 10)
                        nCnt = 2;
                    else
                        nCnt = 1;
                }
            }
        }

        return nCnt;
    }

    /// <summary>
    /// Maps a 0 to 9999 roll to reward slot 1 to 16, with chances in hundredths of a percent per
    /// slot; the bins cover every value, so the starting 1 is always overwritten.
    /// </summary>
    public int GetRouletteReward()
    {
        int nCnt = 1;
        int nRan = UnityEngine.Random.Range(0, 10000);
        if (nRan < 900)  //9%
        {
            nCnt = 1;
        }
        else if (nRan >= 900 && nRan < 1400) //5%
        {
            nCnt = 2;
        }
        else if (nRan >= 1400 && nRan < 1500) //1%
        {
            nCnt = 3;
        }
        else if (nRan >= 1500 && nRan < 2225) //7.25%
        {
            nCnt = 4;
        }
        else if (nRan >= 2225 && nRan < 2625) //4%
        {
            nCnt = 5;
        }
        else if (nRan >= 2625 && nRan < 2825) //2%
        {
            nCnt = 6;
        }
        else if (nRan >= 2825 && nRan < 2925) //1%
        {
            nCnt = 7;
        }
        else if (nRan >= 2925 && nRan < 2975) //0.5%
        {
            nCnt = 8;
        }
        else if (nRan >= 2975 && nRan < 3000) //0.25%
        {
            nCnt = 9;
        }
        else if (nRan >= 3000 && nRan < 3700) //7%
        {
            nCnt = 10;
        }
        else if (nRan >= 3700 && nRan < 3900) //2%
        {
            nCnt = 11;
        }
        else if (nRan >= 3900 && nRan < 4000) //1%
        {
            nCnt = 12;
        }
        else if (nRan >= 4000 && nRan < 5500) //15%
        {
            nCnt = 13;
        }
        else if (nRan >= 5500 && nRan < 6500) //10%
        {
            nCnt = 14;
        }
        else if (nRan >= 6500 && nRan < 7000) //5%
        {
            nCnt = 15;
        }
        else if (nRan >= 7000) //30%
        {
            nCnt = 16;
        }

        return nCnt;
    }
}
