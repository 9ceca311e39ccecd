/*
 * Sets up one stage of a turn-based puzzle battle between the player's character and a monster,
 * then reacts to the start button, item purchases and popup closes. Start resets the static round
 * state, and StageStart chooses the stage's ball, effect and block settings from the selected
 * stage number, locates the position objects and computes both sides' HP. The start button then
 * calls OnStageStart, which either builds a scripted tutorial layout (stages 3 and 12) or spawns
 * normal balls and sets m_IsUpdate. Purchase callbacks change item counts and set m_IsUpdate
 * again. Buttons reach these methods by name through NGUI's UIButtonMessage, so method names act
 * as part of the wiring.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Collections.Generic;
public partial class GameTypeNormalNBlock : MonoBehaviour
{
    /// <summary>
    /// Round flags and stats are static so static methods such as SuccessBuyItemIos can reach them.
    /// Statics outlive a scene, which is why Start resets m_IsUpdate, m_IsEnd and m_nTurnCount each
    /// time the scene loads.
    /// </summary>
    public static bool m_IsUpdate = false;
    public static bool m_IsEnd = false;
    public static int m_nTurnCount = 1;
    /// <summary>
    /// Item id used by the purchase handlers. Those branches only react to 1 through 6, matching
    /// the one-based "Item-1".."Item-6" buttons.
    /// </summary>
    public static int m_nSelItem = 0;
    /// <summary>
    /// Filled by StageStart, with each max value copied from its current value so both sides begin
    /// at full HP.
    /// </summary>
    public static float m_fCharHp;
    public static float m_fCharMaxHp;
    public static float m_fMonHp;
    public static float m_fMonMaxHp;

    // 스테이지별 공, 공격대기 이펙트, 방해물
    public GameObject[] m_ButtonPref;
    /// <summary>
    /// StageStart may replace these active arrays with one of the suffixed per-stage sets below.
    /// Stages without a matching branch keep whatever the inspector assigned here.
    /// </summary>
    public GameObject[] m_AttackWaitFx;
    public GameObject[] m_Color;
    /// <summary>
    /// Per-stage variants, chosen only by the stage-number chains in StageStart; stage 3 uses the
    /// 113 sets, stage 6 the 123 sets, and so on. Adding a stage means adding both the fields and a
    /// branch there.
    /// </summary>
    public GameObject[] m_ButtonPref113;
    public GameObject[] m_ButtonPref123;
    public GameObject[] m_ButtonPref133;
    public GameObject[] m_ButtonPref211;
    public GameObject[] m_ButtonPref222;
    public GameObject[] m_ButtonPref233;
    public GameObject[] m_ButtonPref311;
    public GameObject[] m_ButtonPref322;
    public GameObject[] m_ButtonPref333;
    public GameObject[] m_ButtonPref421;
    public GameObject[] m_ButtonPref432;
    public GameObject[] m_ButtonPref443;
    public GameObject[] m_ButtonPref513;
    public GameObject[] m_ButtonPref531;
    public GameObject[] m_ButtonPref542;
    public GameObject[] m_ButtonPref143;
    public GameObject[] m_ButtonPref213;
    public GameObject[] m_ButtonPref231;
    public GameObject[] m_ButtonPref242;
    public GameObject[] m_ButtonPref321;
    public GameObject[] m_ButtonPref332;
    public GameObject[] m_ButtonPref343;
    public GameObject[] m_ButtonPref413;
    public GameObject[] m_ButtonPref431;
    public GameObject[] m_ButtonPref442;
    public GameObject[] m_ButtonPref512;
    public GameObject[] m_ButtonPref523;
    public GameObject[] m_ButtonPref541;
    public GameObject[] m_AttackWaitFx113;
    public GameObject[] m_AttackWaitFx123;
    public GameObject[] m_AttackWaitFx133;
    public GameObject[] m_AttackWaitFx211;
    public GameObject[] m_AttackWaitFx222;
    public GameObject[] m_AttackWaitFx233;
    public GameObject[] m_AttackWaitFx311;
    public GameObject[] m_AttackWaitFx322;
    public GameObject[] m_AttackWaitFx333;
    public GameObject[] m_AttackWaitFx421;
    public GameObject[] m_AttackWaitFx432;
    public GameObject[] m_AttackWaitFx443;
    public GameObject[] m_AttackWaitFx513;
    public GameObject[] m_AttackWaitFx531;
    public GameObject[] m_AttackWaitFx542;
    public GameObject[] m_AttackWaitFx143;
    public GameObject[] m_AttackWaitFx213;
    public GameObject[] m_AttackWaitFx231;
    public GameObject[] m_AttackWaitFx242;
    public GameObject[] m_AttackWaitFx321;
    public GameObject[] m_AttackWaitFx332;
    public GameObject[] m_AttackWaitFx343;
    public GameObject[] m_AttackWaitFx413;
    public GameObject[] m_AttackWaitFx431;
    public GameObject[] m_AttackWaitFx442;
    public GameObject[] m_AttackWaitFx512;
    public GameObject[] m_AttackWaitFx523;
    public GameObject[] m_AttackWaitFx541;
    public GameObject[] m_Color143;
    public GameObject[] m_Color213;
    public GameObject[] m_Color231;
    public GameObject[] m_Color242;
    public GameObject[] m_Color321;
    public GameObject[] m_Color332;
    public GameObject[] m_Color343;
    public GameObject[] m_Color413;
    public GameObject[] m_Color431;
    public GameObject[] m_Color442;
    public GameObject[] m_Color512;
    public GameObject[] m_Color523;
    public GameObject[] m_Color541;

    /// <summary>
    /// Active block-spawn settings, overwritten from one suffixed group below when StageStart
    /// matches the stage. A value of zero in m_fBlockTime makes StageStart call SetChangeColor, and
    /// makes the tutorial builders skip their ShowDirectSpr calls.
    /// </summary>
    public float m_fBlockTime;
    public int m_nBlockMakeCnt;
    public float m_fAddBlockTime;
    public int m_nAddBlockMakeCnt;
    public int m_nBlockType; // 1=버블, 2=벌레, 3=나뭇잎
    public int m_nAddBlockType;
    public float m_fBlockTime113;
    public int m_nBlockCnt113;
    public float m_fAddBlockTime113;
    public int m_nAddBlockCnt113;
    public int m_nBlockType113;
    public int m_nAddBlockType113;
    public float m_fBlockTime123;
    public int m_nBlockCnt123;
    public float m_fAddBlockTime123;
    public int m_nAddBlockCnt123;
    public int m_nBlockType123;
    public int m_nAddBlockType123;
    public float m_fBlockTime133;
    public int m_nBlockCnt133;
    public float m_fAddBlockTime133;
    public int m_nAddBlockCnt133;
    public int m_nBlockType133;
    public int m_nAddBlockType133;
    public float m_fBlockTime211;
    public int m_nBlockCnt211;
    public float m_fAddBlockTime211;
    public int m_nAddBlockCnt211;
    public int m_nBlockType211;
    public int m_nAddBlockType211;
    public float m_fBlockTime222;
    public int m_nBlockCnt222;
    public float m_fAddBlockTime222;
    public int m_nAddBlockCnt222;
    public int m_nBlockType222;
    public int m_nAddBlockType222;
    public float m_fBlockTime233;
    public int m_nBlockCnt233;
    public float m_fAddBlockTime233;
    public int m_nAddBlockCnt233;
    public int m_nBlockType233;
    public int m_nAddBlockType233;
    public float m_fBlockTime311;
    public int m_nBlockCnt311;
    public float m_fAddBlockTime311;
    public int m_nAddBlockCnt311;
    public int m_nBlockType311;
    public int m_nAddBlockType311;
    public float m_fBlockTime322;
    public int m_nBlockCnt322;
    public float m_fAddBlockTime322;
    public int m_nAddBlockCnt322;
    public int m_nBlockType322;
    public int m_nAddBlockType322;
    public float m_fBlockTime333;
    public int m_nBlockCnt333;
    public float m_fAddBlockTime333;
    public int m_nAddBlockCnt333;
    public int m_nBlockType333;
    public int m_nAddBlockType333;
    public float m_fBlockTime421;
    public int m_nBlockCnt421;
    public float m_fAddBlockTime421;
    public int m_nAddBlockCnt421;
    public int m_nBlockType421;
    public int m_nAddBlockType421;
    public float m_fBlockTime432;
    public int m_nBlockCnt432;
    public float m_fAddBlockTime432;
    public int m_nAddBlockCnt432;
    public int m_nBlockType432;
    public int m_nAddBlockType432;
    public float m_fBlockTime443;
    public int m_nBlockCnt443;
    public float m_fAddBlockTime443;
    public int m_nAddBlockCnt443;
    public int m_nBlockType443;
    public int m_nAddBlockType443;
    public float m_fBlockTime513;
    public int m_nBlockCnt513;
    public float m_fAddBlockTime513;
    public int m_nAddBlockCnt513;
    public int m_nBlockType513;
    public int m_nAddBlockType513;
    public float m_fBlockTime531;
    public int m_nBlockCnt531;
    public float m_fAddBlockTime531;
    public int m_nAddBlockCnt531;
    public int m_nBlockType531;
    public int m_nAddBlockType531;
    public float m_fBlockTime542;
    public int m_nBlockCnt542;
    public float m_fAddBlockTime542;
    public int m_nAddBlockCnt542;
    public int m_nBlockType542;
    public int m_nAddBlockType542;

    /// <summary>
    /// Indexed by stage number minus one, like every per-stage array read in StageStart.
    /// </summary>
    public GameObject[] m_ButtonLocation; // 스테이지별 공 배치
    public int[] m_ButtonPosCnt; // 스테이지별 공 개수
    public float m_fTurnMaxTime = 10.0f;
    public float m_fComboCheckTime = 2.0f;

    public GameObject[] m_SpicalBallPref;
    public GameObject[] m_GoodObjPref;
    public GameObject[] m_CharAttackAddFxPref;
    public GameObject[] m_TutoPopupPref;
    public GameObject[] m_ClearStarPref;
    public GameObject[] m_NoneItemFx;
    public GameObject m_ButtonFailPref;
    public GameObject m_MonHPUpFxPref;
    public GameObject m_TrapBallPref;
    public GameObject m_AttackPlusPref;
    public GameObject m_AttackPlusBallPref;
    public GameObject m_AttackPlusCirclePref;
    public GameObject m_MissionClearPref;
    public GameObject m_ComboEffPref;
    public GameObject m_BallDestroyPref;
    public GameObject m_CharAtkBuffFx;
    public GameObject m_CharHpBuffFx;
    public GameObject m_StaffAttackWaitFx;
    public GameObject m_CharAttackFxPref;
    public GameObject m_MonAttackFxPref;
    public GameObject m_AttackScorePref;
    public GameObject m_ResultPopupPref;
    public GameObject m_ResultPopupPrefIos;
    public GameObject m_MissionPopupPref;
    public GameObject m_BuffMissionPopupPref;
    public GameObject m_SaveLifePref;
    public GameObject m_SaveLifeIosPref;
    public GameObject m_BuyCompletePref;
    public GameObject m_BuyItemPref;
    public GameObject m_BuyItemIosPref;
    public GameObject m_LvUpPref;
    public GameObject m_TutoDragDescPref1;
    public GameObject m_TutoDragDescPref2;
    public GameObject m_TutoDragDescPref3;
    public GameObject m_TutoDragDescPref4;
    public GameObject m_TutoDragDescPref5;
    public GameObject m_TutoDragDescPref6;
    public GameObject m_TutoDragDescPref7;
    public GameObject m_TutoDragDescPref8;
    public GameObject m_TutoDragDescPref9;
    public GameObject m_TutoDragDescPref11;
    public GameObject m_TutoDragDescPref12;
    public GameObject m_TutoDragDescPref13;
    public GameObject m_TutoDragDescPref14;
    public GameObject m_TutoDragDescPref15;
    public GameObject m_TutoNormalDescPref;
    public GameObject m_TutoNormalDesc2Pref;
    public GameObject m_TutoNormalDesc3Pref;
    public GameObject m_TutoGoodPref;
    public GameObject m_TutoBadPref;
    public GameObject m_TutoItemUsePref;
    public GameObject m_BubbleBlockPref;
    public GameObject m_BugBlockPref;
    public GameObject m_LeafBlockPref;
    public GameObject m_PausePopupPref;
    public AudioSource m_SuccessBtnSound;

    public GameObject m_CharHpObj;
    public GameObject m_MonHpObj;
    public GameObject m_TimeLabelObj;
    public GameObject m_TimeProgressObj;
    public GameObject m_AttackProgressObj;
    public bool m_IsLvUpFx = false;

    /// <summary>
    /// Sized in StageStart to m_ButtonPosCnt for the stage. m_Ball and m_ButtonFail are indexed in
    /// parallel with it, so a ball's index is its position slot.
    /// </summary>
    private GameObject[] m_ButtonPos;
    private GameObject[] m_Ball;
    private GameObject[] m_BallDestroy;
    private GameObject[] m_BallAttack;
    private GameObject[] m_BubbleBlock;
    private GameObject[] m_BugBlock;
    private GameObject[] m_LeafBlock;
    private GameObject[] m_BugBlockStartPos;
    private GameObject[] m_LeafBlockStartPos;
    private GameObject[] m_AttackPlus;
    private GameObject[] m_ButtonFail;
    /// <summary>
    /// Fixed at three entries, unlike the other private arrays, which are sized at stage setup.
    /// </summary>
    private GameObject[] m_ClearStarObj = new GameObject[3];
    private GameObject[] m_Item;
    private GameObject m_CharAttackFx;
    private GameObject m_CharAttackAddFx;
    private GameObject m_MonAttackFx;
    private GameObject m_AttackScore;
    private GameObject m_TutoAPopup;
    private GameObject m_MissionPopup;
    private GameObject m_AttackWait;
    private GameObject m_PausePopup;
    private GameObject m_GoodObj;
    private GameObject m_SaveLife;
    private GameObject m_CompletePopup;
    private GameObject m_BuyItem;
    private GameObject m_ItemFx1;
    private GameObject m_ItemFx2;
    private GameObject m_ItemFx3;
    private GameObject m_ItemFx4;
    private GameObject m_ItemFx5;
    private GameObject m_ItemFx6;
    private GameObject m_MonHPUpFx;
    private GameObject m_ReviewObj;
    private GameObject m_TutoDragDesc1;
    private GameObject m_TutoDragDesc2;
    private GameObject m_TutoDragDesc3;
    private GameObject m_TutoDragDesc4;
    private GameObject m_TutoDragDesc5;
    private GameObject m_TutoDragDesc6;
    private GameObject m_TutoDragDesc7;
    private GameObject m_TutoDragDesc8;
    private GameObject m_TutoDragDesc9;
    private GameObject m_TutoDragDesc11;
    private GameObject m_TutoDragDesc12;
    private GameObject m_TutoDragDesc13;
    private GameObject m_TutoDragDesc14;
    private GameObject m_TutoDragDesc15;
    private GameObject m_TutoNormalDesc;
    private GameObject m_TutoNormalDesc2;
    private GameObject m_TutoNormalDesc3;
    private GameObject m_HandObj1;
    private GameObject m_HandObj2;
    private GameObject m_HandObj3;
    private GameObject m_HandObj4;
    private GameObject m_HandObj5;
    private GameObject m_HandObj6;
    private GameObject m_HandObj7;
    private GameObject m_HandObj8;
    private GameObject m_HandObj9;
    private GameObject m_TutoGood;
    private GameObject m_TutoBad;
    private GameObject m_TutoItemUse;
    private GameObject m_SharePopup;
    private GameObject m_AttackPlusBall;
    private GameObject m_AttackPlusCircle;
    private GameObject m_ComboEff;
    private GameObject m_BuffMissionClear;

    /// <summary>
    /// The tutorial builders set entry i to 1 whenever they place a bubble block on position i.
    /// They also record i in m_listBlockPos.
    /// </summary>
    private int[] m_nBlockColCnt;
    private int[] m_nRandomBugBlock;
    private int[] m_nRandomLeafBlock;
    /// <summary>
    /// One entry per prefab in m_ButtonPref, taken from the part of the prefab name after the first
    /// '-'.
    /// </summary>
    private string[] m_strColor;

    private List<int> m_listSel = new List<int>();
    private List<string> m_listSelName = new List<string>();
    private List<int> m_listCheckSel = new List<int>();
    private List<int> m_listPressSel = new List<int>();
    private List<int> m_listBlockPos = new List<int>();
    private List<GameObject> m_listDestroyBall = new List<GameObject>();
    private List<GameObject> m_listAttackWait = new List<GameObject>();
    private List<GameObject> m_listColorBallObj = new List<GameObject>();

    /// <summary>
    /// Derived in Start from the selected stage number.
    /// </summary>
    private int m_nTheme = 1;
    private int m_nColor = 0;
    private int m_nMaxTurnCount = 0;
    private int m_nMaxAttackPoint = 0;
    private int m_nMonAttack = 0;
    private int m_nAttackPoint = 0;
    private int m_nAttackScore = 0;
    private int m_nAttackStar = 0;
    private int m_nComboCount = 0;
    private int m_nComboGood = 0;
    private int m_nComboGoodEff = 0;
    private int m_nCheckComboGood = 0;
    private int m_nBlockCount = 0;
    private int m_nSpical = 0;
    private int m_nTutoDragCnt = 0;
    private int m_nMissionBallCnt = 0;
    private int m_nMissionBlueCnt = 0;
    private int m_nMissionGreenCnt = 0;
    private int m_nMissionRedCnt = 0;
    private int m_nMissionPurpleCnt = 0;
    private int m_nMissionYellowCnt = 0;
    private int m_nMissionBlockCnt = 0;
    private int m_nAddExp = 0;
    private int m_nViewExp = 0;
    private int m_nViewLv = 0;
    private int m_nViewMaxExp = 0;

    private float m_fChangeTime = 0.0f;
    private float m_fComboTime = 0.0f;
    private float m_fTurnCheckTime = 0.0f;
    private float m_fCheckTime = 0.0f;
    private float m_fBlockCheckTime = 0.0f;
    private float m_fAddBlockCheckTime = 0.0f;

    private bool m_IsCorrect = false;
    private bool m_IsEnergy = false;
    private bool m_IsCharEnergy = false;
    private bool m_IsCheckMissionA = false;
    private bool m_IsCheckMissionB = false;
    private bool m_IsCheckBuffMission = false;
    private bool m_IsMissionClear = false;
    private bool m_IsTrapSuccess = false;
    private bool m_IsTurnFin = false;
    private bool m_IsWin = false;
    private bool m_IsLvUp = false;
    private bool m_IsExpMax = false;
    private bool m_IsDragTuto1 = false;
    private bool m_IsDragTuto2 = false;
    private bool m_IsDragTuto3 = false;
    private bool m_IsDragTuto4 = false;
    private bool m_IsDragTuto5 = false;
    private bool m_IsDragTuto55 = false;
    private bool m_IsDragTuto6 = false;
    private bool m_IsDragTuto7 = false;
    private bool m_IsDragTuto8 = false;
    private bool m_IsNormalTuto1 = false;
    private bool m_IsNormalTuto2 = false;
    private bool m_IsNormalTuto3 = false;
    private bool m_IsNormalTuto4 = false;
    private bool m_IsNormalTuto5 = false;
    private bool m_IsNormalTuto6 = false;
    private bool m_IsNormalTuto7 = false;
    private bool m_IsNormalTuto8 = false;
    private bool m_IsMonAttack = true;


    /// <summary>
    /// Order matters here. The statics are reset first, then StageStart runs because everything
    /// after it depends on the chosen stage. The mission popup is shown next, and only after that
    /// is the start button wired to OnStageStart, which destroys that popup.
    /// </summary>
    void Start()
    {
        m_IsUpdate = false;
        m_IsEnd = false;
        m_nTurnCount = 1;
        // Integer division groups stages in blocks of twelve. For example, stage 12 gives 23/12 =
        // 1 and stage 13 gives 24/12 = 2.
        m_nTheme = (StageMain.m_nSelStage + 11) / 12; // 12 스테이지마다 테마

        StageStart();

        GameObject goPopup = GameObject.Find("Popup");
        m_MissionPopup = NGUITools.AddChild(goPopup, m_MissionPopupPref);

        GameObject objStart = GameObject.Find("Btn (Start)");
        // UIButtonMessage calls the target by the string in functionName. Renaming OnStageStart
        // without updating this string breaks the button without a compile error.
        UIButtonMessage ms = objStart.AddComponent<UIButtonMessage>();
        ms.target = gameObject;
        ms.trigger = UIButtonMessage.Trigger.OnClick;
        ms.functionName = "OnStageStart";

        m_Item = new GameObject[6];
        for (int i = 0; i < m_Item.Length; i++)
        {
            // Items are named one-based while the array is zero-based, so m_Item[0] holds
            // "Item-1". GameObject.Find only returns active objects, and AddComponent is called on
            // the result directly, so all six must be present and active when Start runs.
            m_Item[i] = GameObject.Find(string.Format("Item-{0}", i + 1));
            UIButtonMessage im = m_Item[i].AddComponent<UIButtonMessage>();
            im.target = gameObject;
            im.trigger = UIButtonMessage.Trigger.OnClick;
            im.functionName = "OnItemUse";
        }
        // Fills the six count labels from MyInfo before play begins.
        UpdateItemCount();
    }

    /// <summary>
    /// Loads the per-stage configuration. It spawns the monster animation, copies one set of
    /// prefabs and block settings into the active fields, and derives colour names from prefab
    /// names. It then activates the stage's position layout and finds its position objects, calls
    /// GameStart, and computes the turn limit and both sides' HP and attack.
    /// </summary>
    private void StageStart()
    {

        // Stage numbers are one-based, so every per-stage table here is read at m_nSelStage - 1.
        int nMon = MyInfo.Instance.GetStageMgr().m_nMonImgType[StageMain.m_nSelStage - 1];
        int nMonType = MyInfo.Instance.GetMonType(nMon);


        GameObject MonTypeAni = GameObject.Find("Animation (Mon)");
        // The monster's animation prefab is chosen in two steps. The stage's image type is mapped
        // through GetMonType, and that result is used as the index into LoadBundle's prefab array.
        NGUITools.AddChild(MonTypeAni, LoadBundle.Instance.m_MonTypePref[nMonType]);


        // This first chain of stages replaces the ball prefabs, the attack-wait effects and all
        // six block-spawn settings. A stage that matches no branch in either chain keeps the
        // inspector values.
        if (StageMain.m_nSelStage == 3)
        {
            m_ButtonPref            = m_ButtonPref113;
            m_AttackWaitFx          = m_AttackWaitFx113;
            
            m_fBlockTime            = m_fBlockTime113;
            m_nBlockMakeCnt         = m_nBlockCnt113;
            m_fAddBlockTime         = m_fAddBlockTime113;
            m_nAddBlockMakeCnt      = m_nAddBlockCnt113;
            m_nBlockType            = m_nBlockType113;
            m_nAddBlockType         = m_nAddBlockType113;
        }
        else if (StageMain.m_nSelStage == 6)
        {
            m_ButtonPref = m_ButtonPref123;
            m_AttackWaitFx = m_AttackWaitFx123;

            m_fBlockTime = m_fBlockTime123;
            m_nBlockMakeCnt = m_nBlockCnt123;
            m_fAddBlockTime = m_fAddBlockTime123;
            m_nAddBlockMakeCnt = m_nAddBlockCnt123;
            m_nBlockType = m_nBlockType123;
            m_nAddBlockType = m_nAddBlockType123;
        }
        else if (StageMain.m_nSelStage == 9)
        {
            m_ButtonPref = m_ButtonPref133;
            m_AttackWaitFx = m_AttackWaitFx133;

            m_fBlockTime = m_fBlockTime133;
            m_nBlockMakeCnt = m_nBlockCnt133;
            m_fAddBlockTime = m_fAddBlockTime133;
            m_nAddBlockMakeCnt = m_nAddBlockCnt133;
            m_nBlockType = m_nBlockType133;
            m_nAddBlockType = m_nAddBlockType133;
        }
        else if (StageMain.m_nSelStage == 13)
        {
            m_ButtonPref = m_ButtonPref211;
            m_AttackWaitFx = m_AttackWaitFx211;

            m_fBlockTime = m_fBlockTime211;
            m_nBlockMakeCnt = m_nBlockCnt211;
            m_fAddBlockTime = m_fAddBlockTime211;
            m_nAddBlockMakeCnt = m_nAddBlockCnt211;
            m_nBlockType = m_nBlockType211;
            m_nAddBlockType = m_nAddBlockType211;
        }
        else if (StageMain.m_nSelStage == 17)
        {
            m_ButtonPref = m_ButtonPref222;
            m_AttackWaitFx = m_AttackWaitFx222;

            m_fBlockTime = m_fBlockTime222;
            m_nBlockMakeCnt = m_nBlockCnt222;
            m_fAddBlockTime = m_fAddBlockTime222;
            m_nAddBlockMakeCnt = m_nAddBlockCnt222;
            m_nBlockType = m_nBlockType222;
            m_nAddBlockType = m_nAddBlockType222;
        }
        else if (StageMain.m_nSelStage == 21)
        {
            m_ButtonPref = m_ButtonPref233;
            m_AttackWaitFx = m_AttackWaitFx233;

            m_fBlockTime = m_fBlockTime233;
            m_nBlockMakeCnt = m_nBlockCnt233;
            m_fAddBlockTime = m_fAddBlockTime233;
            m_nAddBlockMakeCnt = m_nAddBlockCnt233;
            m_nBlockType = m_nBlockType233;
            m_nAddBlockType = m_nAddBlockType233;
        }
        else if (StageMain.m_nSelStage == 25)
        {
            m_ButtonPref = m_ButtonPref311;
            m_AttackWaitFx = m_AttackWaitFx311;

            m_fBlockTime = m_fBlockTime311;
            m_nBlockMakeCnt = m_nBlockCnt311;
            m_fAddBlockTime = m_fAddBlockTime311;
            m_nAddBlockMakeCnt = m_nAddBlockCnt311;
            m_nBlockType = m_nBlockType311;
            m_nAddBlockType = m_nAddBlockType311;
        }
        else if (StageMain.m_nSelStage == 29)
        {
            m_ButtonPref = m_ButtonPref322;
            m_AttackWaitFx = m_AttackWaitFx322;

            m_fBlockTime = m_fBlockTime322;
            m_nBlockMakeCnt = m_nBlockCnt322;
            m_fAddBlockTime = m_fAddBlockTime322;
            m_nAddBlockMakeCnt = m_nAddBlockCnt322;
            m_nBlockType = m_nBlockType322;
            m_nAddBlockType = m_nAddBlockType322;
        }
        else if (StageMain.m_nSelStage == 33)
        {
            m_ButtonPref = m_ButtonPref333;
            m_AttackWaitFx = m_AttackWaitFx333;

            m_fBlockTime = m_fBlockTime333;
            m_nBlockMakeCnt = m_nBlockCnt333;
            m_fAddBlockTime = m_fAddBlockTime333;
            m_nAddBlockMakeCnt = m_nAddBlockCnt333;
            m_nBlockType = m_nBlockType333;
            m_nAddBlockType = m_nAddBlockType333;
        }
        else if (StageMain.m_nSelStage == 40)
        {
            m_ButtonPref = m_ButtonPref421;
            m_AttackWaitFx = m_AttackWaitFx421;

            m_fBlockTime = m_fBlockTime421;
            m_nBlockMakeCnt = m_nBlockCnt421;
            m_fAddBlockTime = m_fAddBlockTime421;
            m_nAddBlockMakeCnt = m_nAddBlockCnt421;
            m_nBlockType = m_nBlockType421;
            m_nAddBlockType = m_nAddBlockType421;
        }
        else if (StageMain.m_nSelStage == 44)
        {
            m_ButtonPref = m_ButtonPref432;
            m_AttackWaitFx = m_AttackWaitFx432;

            m_fBlockTime = m_fBlockTime432;
            m_nBlockMakeCnt = m_nBlockCnt432;
            m_fAddBlockTime = m_fAddBlockTime432;
            m_nAddBlockMakeCnt = m_nAddBlockCnt432;
            m_nBlockType = m_nBlockType432;
            m_nAddBlockType = m_nAddBlockType432;
        }
        else if (StageMain.m_nSelStage == 48)
        {
            m_ButtonPref = m_ButtonPref443;
            m_AttackWaitFx = m_AttackWaitFx443;

            m_fBlockTime = m_fBlockTime443;
            m_nBlockMakeCnt = m_nBlockCnt443;
            m_fAddBlockTime = m_fAddBlockTime443;
            m_nAddBlockMakeCnt = m_nAddBlockCnt443;
            m_nBlockType = m_nBlockType443;
            m_nAddBlockType = m_nAddBlockType443;
        }
        else if (StageMain.m_nSelStage == 51)
        {
            m_ButtonPref = m_ButtonPref513;
            m_AttackWaitFx = m_AttackWaitFx513;

            m_fBlockTime = m_fBlockTime513;
            m_nBlockMakeCnt = m_nBlockCnt513;
            m_fAddBlockTime = m_fAddBlockTime513;
            m_nAddBlockMakeCnt = m_nAddBlockCnt513;
            m_nBlockType = m_nBlockType513;
            m_nAddBlockType = m_nAddBlockType513;
        }
        else if (StageMain.m_nSelStage == 55)
        {
            m_ButtonPref = m_ButtonPref531;
            m_AttackWaitFx = m_AttackWaitFx531;

            m_fBlockTime = m_fBlockTime531;
            m_nBlockMakeCnt = m_nBlockCnt531;
            m_fAddBlockTime = m_fAddBlockTime531;
            m_nAddBlockMakeCnt = m_nAddBlockCnt531;
            m_nBlockType = m_nBlockType531;
            m_nAddBlockType = m_nAddBlockType531;
        }
        else if (StageMain.m_nSelStage == 59)
        {
            m_ButtonPref = m_ButtonPref542;
            m_AttackWaitFx = m_AttackWaitFx542;

            m_fBlockTime = m_fBlockTime542;
            m_nBlockMakeCnt = m_nBlockCnt542;
            m_fAddBlockTime = m_fAddBlockTime542;
            m_nAddBlockMakeCnt = m_nAddBlockCnt542;
            m_nBlockType = m_nBlockType542;
            m_nAddBlockType = m_nAddBlockType542;
        }

        else if(StageMain.m_nSelStage == 12)
        {
            // This second chain swaps the ball, colour and effect prefab sets but leaves the
            // block-spawn fields untouched. On these stages they therefore keep their inspector
            // values.
            m_ButtonPref    = m_ButtonPref143;
            m_Color         = m_Color143;
            m_AttackWaitFx  = m_AttackWaitFx143;
        }

        else if(StageMain.m_nSelStage == 15)
        {
            m_ButtonPref    = m_ButtonPref213;
            m_Color         = m_Color213;
            m_AttackWaitFx  = m_AttackWaitFx213;
        }

        else if(StageMain.m_nSelStage == 19)
        {
            m_ButtonPref    = m_ButtonPref231;
            m_Color         = m_Color231;
            m_AttackWaitFx  = m_AttackWaitFx231;
        }

        else if (StageMain.m_nSelStage == 23)
        {
            m_ButtonPref    = m_ButtonPref242;
            m_Color         = m_Color242;
            m_AttackWaitFx  = m_AttackWaitFx242;
        }

        else if (StageMain.m_nSelStage == 28)
        {
            m_ButtonPref = m_ButtonPref321;
            m_Color = m_Color321;
            m_AttackWaitFx = m_AttackWaitFx321;
        }

        else if (StageMain.m_nSelStage == 32)
        {
            m_ButtonPref = m_ButtonPref332;
            m_Color = m_Color332;
            m_AttackWaitFx = m_AttackWaitFx332;
        }

        else if (StageMain.m_nSelStage == 36)
        {
            m_ButtonPref = m_ButtonPref343;
            m_Color = m_Color343;
            m_AttackWaitFx = m_AttackWaitFx343;
        }

        else if (StageMain.m_nSelStage == 39)
        {
            m_ButtonPref    = m_ButtonPref413;
            m_Color         = m_Color413;
            m_AttackWaitFx  = m_AttackWaitFx413;
        }

        else if (StageMain.m_nSelStage == 43)
        {
            m_ButtonPref    = m_ButtonPref431;
            m_Color         = m_Color431;
            m_AttackWaitFx  = m_AttackWaitFx431;
        }

        else if (StageMain.m_nSelStage == 47)
        {
            m_ButtonPref    = m_ButtonPref442;
            m_Color         = m_Color442;
            m_AttackWaitFx  = m_AttackWaitFx442;
        }

        else if (StageMain.m_nSelStage == 50)
        {
            m_ButtonPref    = m_ButtonPref512;
            m_Color         = m_Color512;
            m_AttackWaitFx  = m_AttackWaitFx512;
        }

        else if (StageMain.m_nSelStage == 54)
        {
            m_ButtonPref    = m_ButtonPref523;
            m_Color         = m_Color523;
            m_AttackWaitFx  = m_AttackWaitFx523;
        }

        else if (StageMain.m_nSelStage == 58)
        {
            m_ButtonPref    = m_ButtonPref541;
            m_Color         = m_Color541;
            m_AttackWaitFx  = m_AttackWaitFx541;
        }

        UpdateMainMission();
        UpdateBuffMission();

        // Per-stage attack-point ceiling, read from the stage table after the prefab set is fixed.
        m_nMaxAttackPoint   = MyInfo.Instance.GetStageMgr().m_nMaxAttackPoint[StageMain.m_nSelStage - 1];

        // Must run after the branches above, because the colour list is sized from, and indexed
        // like, whichever m_ButtonPref array was chosen.
        m_strColor          = new string[m_ButtonPref.Length];

        for (int i = 0; i < m_ButtonPref.Length; i++)
        {   
            // Every ball prefab name must contain at least one '-'. Otherwise strArr[1] is out of
            // range. A name like "X-Y" yields "Y", and any further segments are ignored.
            string[] strArr = m_ButtonPref[i].name.Split('-');

            // Colors
            m_strColor[i]   = strArr[1];
        }

        // The layout must be activated before the lookups below, since GameObject.Find does not
        // see inactive objects.
        m_ButtonLocation[StageMain.m_nSelStage - 1].SetActive(true);

        // The slot count comes from the inspector array m_ButtonPosCnt, not from the layout's
        // children. Extra children are ignored, and missing ones leave null slots.
        m_ButtonPos = new GameObject[m_ButtonPosCnt[StageMain.m_nSelStage - 1]];

        for (int i = 0; i < m_ButtonPosCnt[StageMain.m_nSelStage - 1]; i++)
        {
            // D2 pads to two digits, so slot 0 is "Child-01" and slot 11 is "Child-12".
            string strButtonPosName = string.Format("Child-{0:D2}", i + 1);
            m_ButtonPos[i]          = GameObject.Find(strButtonPosName);
        }

        // Always six bug start points, looked up without a null check. A missing one leaves a null
        // entry.
        m_BugBlockStartPos          = new GameObject[6];

        for (int i = 0;i < m_BugBlockStartPos.Length; i++)
        {
            // For integers N0 prints the plain number (group separators only from 1000 up), so i =
            // 0 gives "Bug-1".
            string strBugPosName    = string.Format("Bug-{0:N0}", i + 1);
            m_BugBlockStartPos[i]   = GameObject.Find(strBugPosName);
        }

        m_LeafBlockStartPos         = new GameObject[6];

        for (int i = 0; i < m_LeafBlockStartPos.Length; i++)
        {
            string strLeafPosName   = string.Format("Leaf-{0:N0}", i + 1);
            GameObject LeafPos      = GameObject.Find(strLeafPosName);

            // Leaf start points are optional. A missing one leaves its slot null, so code reading
            // m_LeafBlockStartPos must tolerate nulls.
            if (LeafPos != null)
            {
                m_LeafBlockStartPos[i] = LeafPos;
            }
        }

        m_AttackPlus                = new GameObject[5];
        // One fail-marker slot per ball position, so the two arrays always have the same length.
        m_ButtonFail                = new GameObject[m_ButtonPos.Length];

        // GameStart runs only after m_ButtonPos, the start points and these arrays are in place.
        GameStart();

        // Exact zero is compared, so any non-zero block time, however small, skips this
        // colour-change setup. Stage 12 is the only stage given arguments true and 3.
        if (m_fBlockTime == 0f)
        {
            if (StageMain.m_nSelStage == 12)
            {
                SetChangeColor(true, 3);
            }
            else
            {
                SetChangeColor(false, 0);
            }
        }

        // The turn limit comes from the stage table and is shown right away through SetMaxTurn.
        m_nMaxTurnCount     = MyInfo.Instance.GetStageMgr().m_nTurnCnt[StageMain.m_nSelStage - 1];
        SetMaxTurn();

        int nLvGrade        = MyInfo.Instance.GetLvGrade(MyInfo.Instance.GetLv());
        float fCharHpOpt1   = MyInfo.Instance.GetLvMgr().m_fCharHpOpt1;
        int nCharHpOpt2     = MyInfo.Instance.GetLvMgr().m_nCharHpOpt2;
        int nCharHpOpt3     = MyInfo.Instance.GetLvMgr().m_nCharHpOpt3;

        // HP grows with level grade and level. For example, grade 2, opt1 10, level 5, opt2 2 and
        // opt3 5 give 20 + 10/2 + 10/5 = 27, before MyInfo's GetCharHp amount is added.
        m_fCharHp           = (nLvGrade * fCharHpOpt1) + ((nLvGrade * MyInfo.Instance.GetLv()) 
                            / nCharHpOpt2) + ((nLvGrade * MyInfo.Instance.GetLv()) / nCharHpOpt3);
        m_fCharHp           = m_fCharHp + MyInfo.Instance.GetCharHp();

        m_nMonAttack        = MyInfo.Instance.GetMonMgr().m_nMonAttack[StageMain.m_nSelStage - 1];

        int nMonLv          = MyInfo.Instance.GetMonMgr().m_nMonLv[StageMain.m_nSelStage - 1];
        // Random.Range with integers excludes its upper bound, so the + 1 makes the spread
        // symmetric. A base attack of 10 with monster level 2 gives a value from 8 to 12
        // inclusive.
        m_nMonAttack        = Random.Range(m_nMonAttack - nMonLv ,m_nMonAttack + nMonLv + 1);

        m_fMonHp            = MyInfo.Instance.GetMonMgr().m_nMonHp[StageMain.m_nSelStage - 1];

        // Max values are snapshotted last, after the character bonus is added, so the HP bars
        // start full.
        m_fCharMaxHp        = m_fCharHp;
        m_fMonMaxHp         = m_fMonHp;
    }

    /// <summary>
    /// Writes the stage's turn limit into the "Label (MaxTurns)" label. That label must exist and
    /// be active for Find to return it.
    /// </summary>
    private void SetMaxTurn()
    {
        GameObject MaxTurn  = GameObject.Find("Label (MaxTurns)");
        UILabel maxTurnLbl  = MaxTurn.GetComponent<UILabel>();
        maxTurnLbl.text     = m_nMaxTurnCount.ToString();
    }

    /// <summary>
    /// Rebuilds the board into a fixed tutorial layout. It destroys every ball and existing bubble
    /// block, respawns balls with scripted colours and one special ball, and then covers eight
    /// chosen slots with fresh bubble blocks.
    /// </summary>
    private void ShowTutoDrag4()
    {
        for(int i = 0; i < m_ButtonPos.Length; i++)
        {
            NGUITools.Destroy(m_Ball[i]);
            m_Ball[i] = null;
        }

        // Only non-null entries are passed to DestroyBubbleBlock, with true as its second
        // argument. The old array slot is then reassigned below for the indices that get a new
        // block.
        for (int i = 0;i < m_BubbleBlock.Length; i++)
        {
            if(m_BubbleBlock[i] != null)
            {
                DestroyBubbleBlock(m_BubbleBlock[i], true);
            }
        }

        for(int i = 0;i < m_ButtonPos.Length; i++)
        {
            int nCol            = 0;

            GameObject Balls    = GameObject.Find("Balls");

            // Slot 5 gets the first special-ball prefab instead of a coloured ball. It is wired to
            // a click handler rather than a press handler.
            if (i == 5)
            {
                m_Ball[i]       = NGUITools.AddChild(Balls, m_SpicalBallPref[0]);
            }

            else
            {
                // Slots 0–2 use colour 1 and slots 3, 4 and 11 use colour 2. Every other slot
                // keeps nCol = 0, the first prefab.
                if (i == 0 || i == 1 || i == 2)
                {
                    nCol = 1;
                }

                else if (i == 3 || i == 4 || i == 11)
                {
                    nCol = 2;
                }

                m_Ball[i]       = NGUITools.AddChild(Balls, m_ButtonPref[nCol]);
            }

            // Ball names end in their slot index, for example "Ball-7", keeping name and position
            // in step.
            m_Ball[i].name = "Ball-" + i.ToString();

            // The same zero check on the block time used in StageStart. When a block time is set,
            // ShowDirectSpr is called with false for each index 0 to 7 on the new ball.
            if (m_fBlockTime != 0)
            {
                for (int j = 0;j < 8; j++)
                {
                    ShowDirectSpr(m_Ball[i], false, j);
                }
            }

            UIButtonMessage BallMsg = m_Ball[i].AddComponent<UIButtonMessage>();

            BallMsg.target      = gameObject;

            if (i == 5)
            {
                BallMsg.trigger = UIButtonMessage.Trigger.OnClick;
                BallMsg.functionName = "OnSpicalPressTuto";
            }

            else
            {
                // Press trigger, so OnPressTuto receives both press and release of each normal
                // ball.
                BallMsg.trigger = UIButtonMessage.Trigger.OnPress;
                BallMsg.functionName = "OnPressTuto";
            }

            Transform BallTran = m_Ball[i].transform;

            // A null position slot leaves the ball at its spawn position instead of throwing.
            if (m_ButtonPos[i] != null)
            {
                BallTran.localPosition = new Vector3(m_ButtonPos[i].transform.localPosition.x, m_ButtonPos[i].transform.localPosition.y);
            }
        }

        for(int i = 0;i < m_ButtonPos.Length; i++)
        {
            // Eight fixed slots get bubble blocks. Each is named by its slot number and added to
            // m_listBlockPos with m_nBlockColCnt set to 1.
            if(i == 0 || i == 1 || i == 2 || i == 3 || i == 4 || i == 7 || i == 8 || i == 9)
            {
                m_BubbleBlock[i] = NGUITools.AddChild(m_ButtonPos[i], m_BubbleBlockPref);
                m_BubbleBlock[i].name = i.ToString();

                m_listBlockPos.Add(i);
                m_nBlockColCnt[i] = 1;

                UIButtonMessage BubbleBlockMsg = m_BubbleBlock[i].AddComponent<UIButtonMessage>();

                BubbleBlockMsg.target = gameObject;
                // No trigger is set, so this message uses the component's default trigger.
                BubbleBlockMsg.functionName = "OnBubbleBlockDestroy";
            }
        }
    }

    /// <summary>
    /// The third drag-tutorial step. It shows only the first guide hand, sets m_IsDragTuto4, and
    /// places bubble blocks on slots 2, 7 and 8 that call OnBubbleBlockDestroyTuto3.
    /// </summary>
    private void ShowTutoDrag3()
    {
        m_HandObj1          = GameObject.Find("Hand-A1");
        m_HandObj2          = GameObject.Find("Hand-A2");
        m_HandObj3          = GameObject.Find("Hand-A3");
        m_HandObj2.SetActive(false);
        m_HandObj3.SetActive(false);

        m_IsDragTuto4       = true;

        // The loop covers 2 to 8, but the condition only accepts 2, 7 and 8. Slots 3 to 6 stay
        // free.
        for (int i = 2; i < 9; i++)
        {
            if( i== 2 || i == 7 || i == 8)
            {
                m_BubbleBlock[i] = NGUITools.AddChild(m_ButtonPos[i], m_BubbleBlockPref);
                m_BubbleBlock[i].name = i.ToString();

                m_listBlockPos.Add(i);
                m_nBlockColCnt[i] = 1;

                UIButtonMessage BubbleBlockMsg = m_BubbleBlock[i].AddComponent<UIButtonMessage>();

                BubbleBlockMsg.target = gameObject;
                BubbleBlockMsg.functionName = "OnBubbleBlockDestroyTuto3";
            }
        }
    }

    /// <summary>
    /// The second drag-tutorial step. It sets m_IsDragTuto3 and puts a single bubble block on slot
    /// 0, which reports to OnBubbleBlockDestroyTuto.
    /// </summary>
    private void ShowTutoDrag2()
    {
        m_IsDragTuto3       = true;

        int i               = 0;

        m_BubbleBlock[i]    = NGUITools.AddChild(m_ButtonPos[i], m_BubbleBlockPref);
        m_BubbleBlock[i].name = i.ToString();

        m_listBlockPos.Add(i);
        m_nBlockColCnt[i] = 1;

        UIButtonMessage BubbleBlockMsg = m_BubbleBlock[i].AddComponent<UIButtonMessage>();
        BubbleBlockMsg.target = gameObject;
        BubbleBlockMsg.functionName = "OnBubbleBlockDestroyTuto";
    }

    /// <summary>
    /// The first drag-tutorial board. Fixed colours are placed on scripted slots so the expected
    /// drag path exists, and all other slots get random colours. Every ball reports presses to
    /// OnPressTuto.
    /// </summary>
    private void ShowTutoDrag1()
    {
        for (int i = 0; i < m_ButtonPos.Length; i++)
        {
            int nCol    = 0;
            // The listed indices only take effect if the stage has that many slots. Slots 14–17
            // are skipped silently on smaller layouts.
            if (i == 9 || i == 13 || i == 14 || i == 15)
            {
                nCol    = 0;
            }

            else if(i == 3 || i == 10 || i == 17)
            {
                nCol    = 1;
            }

            else if(i == 0 || i == 6 || i == 12 || i == 2 || i == 7 || i == 8)
            {
                nCol    = 2;
            }

            else
            {
                // The integer upper bound is exclusive and the lower bound is 1, so random balls
                // never use colour 0. With five prefabs this picks 1 to 4, and colour 0 appears
                // only on the scripted slots.
                nCol    = Random.Range(1, m_strColor.Length);
            }

            // "Balls" is looked up on every iteration and must exist and be active, or AddChild
            // receives null as the parent.
            GameObject Balls = GameObject.Find("Balls");
            m_Ball[i] = NGUITools.AddChild(Balls, m_ButtonPref[nCol]);
            m_Ball[i].name = "Ball-" + i.ToString();

            if (m_fBlockTime != 0)
            {
                for (int j = 0;j < 8; j++)
                {
                    ShowDirectSpr(m_Ball[i], false, j);
                }
            }

            UIButtonMessage BallMsg = m_Ball[i].AddComponent<UIButtonMessage>();

            BallMsg.target = gameObject;
            BallMsg.trigger = UIButtonMessage.Trigger.OnPress;
            BallMsg.functionName = "OnPressTuto";

            Transform BallTran = m_Ball[i].transform;

            if (m_ButtonPos[i] != null)
            {
                BallTran.localPosition = new Vector3(m_ButtonPos[i].transform.localPosition.x, m_ButtonPos[i].transform.localPosition.y);
            }
        }
    }

    /// <summary>
    /// The first normal-tutorial board. Slots 7, 13 and 9 get colour 3, slots 0–2 colour 1, slots
    /// 4, 5 and 11 colour 2, and the rest random colours. Each scripted slot gets its own numbered
    /// press handler so the tutorial can react to each step separately.
    /// </summary>
    private void ShowTutoNormal1()
    {
        for (int i = 0; i < m_ButtonPos.Length; i++)
        {
            int nCol    = 0;

            if (i == 7 || i == 13 || i == 9)
            {
                nCol    = 3;
            }

            else if(i == 0 || i == 1 || i == 2)
            {
                nCol    = 1;
            }

            else if(i == 4 || i == 5 || i == 11)
            {
                nCol    = 2;
            }

            else
            {
                nCol    = Random.Range(1, m_strColor.Length);
            }

            GameObject Balls    = GameObject.Find("Balls");
            m_Ball[i]           = NGUITools.AddChild(Balls, m_ButtonPref[nCol]);
            m_Ball[i].name      = "Ball-" + i.ToString();

            UIButtonMessage msg     = m_Ball[i].AddComponent<UIButtonMessage>();
            msg.target              = gameObject;
            msg.trigger             = UIButtonMessage.Trigger.OnPress;

            // The handler number follows the slot, not the colour. Slots 7, 13, 9, 0, 1, 2, 4, 5
            // and 11 map to RunePressTuto1 through RunePressTuto9 in that order, and all other
            // slots share RunePressTuto.
            if (i == 7)
            {
                msg.functionName    = "RunePressTuto1";
            }

            else if (i == 13)
            {
                msg.functionName    = "RunePressTuto2";
            }

            else if (i == 9)
            {
                msg.functionName    = "RunePressTuto3";
            }

            else if (i == 0)
            {
                msg.functionName    = "RunePressTuto4";
            }

            else if (i == 1)
            {
                msg.functionName    = "RunePressTuto5";
            }

            else if (i == 2)
            {
                msg.functionName    = "RunePressTuto6";
            }

            else if (i == 4)
            {
                msg.functionName    = "RunePressTuto7";
            }

            else if (i == 5)
            {
                msg.functionName    = "RunePressTuto8";
            }

            else if (i == 11)
            {
                msg.functionName    = "RunePressTuto9";
            }

            else
            {
                msg.functionName    = "RunePressTuto";
            }

            Transform BallTran      = m_Ball[i].transform;

            if (m_ButtonPos[i] != null)
            {
                BallTran.localPosition = new Vector3(m_ButtonPos[i].transform.localPosition.x, m_ButtonPos[i].transform.localPosition.y);
            }
        }
    }

    /// <summary>
    /// Start-button handler. It removes the mission popup and branches on stage: stage 3 builds the
    /// drag tutorial, stage 12 the normal tutorial, and any other stage spawns one ball per
    /// position.
    /// </summary>
    private void OnStageStart()
    {
        if (m_MissionPopup != null)
        {
            NGUITools.Destroy(m_MissionPopup);
        }

        // The tutorial branches leave m_IsUpdate at the false value Start set. Only the normal
        // branch switches it on here.
        if(StageMain.m_nSelStage == 3)
        {
            ShowTutoDrag1();
            GameObject Popup = GameObject.Find("Popup");
            m_TutoDragDesc1 = NGUITools.AddChild(Popup, m_TutoDragDescPref1);
        }

        else if (StageMain.m_nSelStage == 12)
        {
            ShowTutoNormal1();
            GameObject Popup = GameObject.Find("Popup");
            m_TutoNormalDesc = NGUITools.AddChild(Popup, m_TutoNormalDescPref);

            m_HandObj1 = GameObject.Find("Hand-A1");
            m_HandObj2 = GameObject.Find("Hand-A2");
            m_HandObj3 = GameObject.Find("Hand-A3");
            // Only the first guide hand stays visible at the start of the normal tutorial.
            m_HandObj2.SetActive(false);
            m_HandObj3.SetActive(false);
        }

        else
        {
            for (int i = 0; i < m_ButtonPos.Length; i++)
            {
                // MakeBall is called once per slot, always with the same trailing arguments false,
                // 0, false, false.
                MakeBall(i, false, 0, false, false);
            }

            // The round begins only after every slot has a ball. The turn counter restarts at 1
            // even if it was changed since Start.
            m_IsUpdate = true;
            m_IsEnd = false;
            m_nTurnCount = 1;
        }
    }

    /// <summary>
    /// Closes the purchase-complete popup and resumes play. Attack-wait effects are shown again
    /// only for the sides whose flags are set, and ShowBombParticle is called with true.
    /// </summary>
    void OnCloseComplete()
    {
        NGUITools.Destroy(m_CompletePopup);
        m_IsUpdate      = true;

        if (m_IsEnergy)
        {
            SetStaffAttackWaitFx(true);
        }

        if (m_IsCharEnergy)
        {
            SetCharAttackWaitFx(true);
        }

        ShowBombParticle(true);
    }

    /// <summary>
    /// Static, so it can run without an instance reference. It only touches static state: adds six
    /// to the selected item's stored count, refreshes the labels and sets m_IsUpdate.
    /// </summary>
    static public void SuccessBuyItemIos()
    {
        int nCount                   = MyInfo.Instance.GetItemCount(m_nSelItem);
        // The new count is read and written back, so a selected item with 4 stored ends with 10.
        MyInfo.Instance.UpdateItemCount(m_nSelItem, nCount + 6);
        UpdateItemCount();

        m_IsUpdate = true;
    }

    /// <summary>
    /// Purchase success callback. The response string is not read. It adds three to the selected
    /// item, refreshes labels, shows the completion popup with true, resumes play and reports the
    /// purchase to analytics.
    /// </summary>
    void SuccessBuyItem(string response)
    {
        int nCount                   = MyInfo.Instance.GetItemCount(m_nSelItem);
        MyInfo.Instance.UpdateItemCount(m_nSelItem, nCount + 3);
        UpdateItemCount();

        NativeHelper.Instance.ShowCompletePopup(true);
        m_IsUpdate                   = true;

        // Data Analytics
        if (m_nSelItem == 1)
        {
            // Each item id sends its own fixed amount to both analytics calls. An id outside 1–6
            // sends nothing.
            NativeHelper.Instance.TalkingDataCharge(6);
            NativeHelper.Instance.TalkingDataItem("Item1", 6);
        }
        else if (m_nSelItem == 2)
        {
            NativeHelper.Instance.TalkingDataCharge(4);
            NativeHelper.Instance.TalkingDataItem("Item2", 4);
        }
        else if (m_nSelItem == 3)
        {
            NativeHelper.Instance.TalkingDataCharge(6);
            NativeHelper.Instance.TalkingDataItem("Item3", 6);
        }
        else if (m_nSelItem == 4)
        {
            NativeHelper.Instance.TalkingDataCharge(4);
            NativeHelper.Instance.TalkingDataItem("Item4", 4);
        }
        else if (m_nSelItem == 5)
        {
            NativeHelper.Instance.TalkingDataCharge(4);
            NativeHelper.Instance.TalkingDataItem("Item5", 4);
        }
        else if (m_nSelItem == 6)
        {
            NativeHelper.Instance.TalkingDataCharge(0.01);
            NativeHelper.Instance.TalkingDataItem("Item6", 0.01);
        }
        
    }

    /// <summary>
    /// Static so purchase callbacks can refresh labels without an instance. It finds
    /// "Item-1".."Item-6" by name and writes MyInfo's count for the same one-based id into the
    /// first UILabel under each.
    /// </summary>
    public static void UpdateItemCount()
    {
        for (int i = 1; i <= 6; i++)
        {
            GameObject objItem = GameObject.Find(string.Format("Item-{0}", i));
            // A missing or inactive item button is skipped rather than throwing. The label lookup
            // below still assumes one exists under the button.
            if (null != objItem)
            {
                UILabel labelCount = objItem.GetComponentInChildren<UILabel>();
                labelCount.text = MyInfo.Instance.GetItemCount(i).ToString();
            }
        }
    }

    /// <summary>
    /// Purchase failure callback. The response string is not read. It shows the completion popup
    /// with false and resumes play without changing any count.
    /// </summary>
    void FailBuyItem(string response)
    {
        NativeHelper.Instance.ShowCompletePopup(false);

        m_IsUpdate                   = true;
    }

    /// <summary>
    /// Confirms the buy popup. It closes it and asks NativeHelper for the purchase matching
    /// m_nSelItem. It does not set m_IsUpdate; in this file that is done by SuccessBuyItem,
    /// SuccessBuyItemIos and FailBuyItem.
    /// </summary>
    void OnBuyItemOk()
    {
        NGUITools.Destroy(m_BuyItem);

        if (m_nSelItem == 1)
        {
           NativeHelper.Instance.ItemBuyMessageNormal1();
        }

        else if (m_nSelItem == 2)
        {
           NativeHelper.Instance.ItemBuyMessageNormal2();
        }

        else if (m_nSelItem == 3)
        {
           NativeHelper.Instance.ItemBuyMessageNormal3();
        }

        else if (m_nSelItem == 4)
        {
           NativeHelper.Instance.ItemBuyMessageNormal4();
        }

        else if (m_nSelItem == 5)
        {
           NativeHelper.Instance.ItemBuyMessageNormal5();
        }

        else if (m_nSelItem == 6)
        {
            NativeHelper.Instance.ItemBuyMessageNormal6();
        }
    }

    /// <summary>
    /// Cancels the buy popup. It resumes play and restores the same attack-wait effects and
    /// particles as OnCloseComplete, without any purchase.
    /// </summary>
    void OnBuyItemClose()
    {
        NGUITools.Destroy(m_BuyItem);

        m_IsUpdate                   = true;

        if (m_IsEnergy)
        {
            SetStaffAttackWaitFx(true);
        }

        if (m_IsCharEnergy)
        {
            SetCharAttackWaitFx(true);
        }

        ShowBombParticle(true);
    }

    /// <summary>
    /// Each OnDelItemFx handler only destroys its own stored effect object. The Fx3 variant with
    /// the Use suffix is separate and deals damage instead.
    /// </summary>
    void OnDelItemFx1()
    {
        NGUITools.Destroy(m_ItemFx1);
    }

    void OnDelItemFx2()
    {
        NGUITools.Destroy(m_ItemFx2);
    }

    void OnDelItemFx3()
    {
        NGUITools.Destroy(m_ItemFx3);
    }
    /// <summary>
    /// Applies item 3's damage to the monster. It rebuilds the character's attack from level grade,
    /// level and the level-table options, adds MyInfo's attack value, scales by 2.5 and subtracts
    /// the result from the monster's HP. The hit animation and damage number are then shown.
    /// </summary>
    void OnDelItemFx3Use()
    {
        int nLvGrade    = MyInfo.Instance.GetLvGrade(MyInfo.Instance.GetLv());
        int nOpt1       = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt1;
        int nOpt2       = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt2;
        int nOpt3       = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt3;

        // Float division keeps fractions until the rounding below. For example, grade 3, opt1 1,
        // level 10, opt2 5 and opt3 10 give 3 - 1 + 6 + 3 = 11.
        float fDamage   = nLvGrade - nOpt1 + (((float)nLvGrade * MyInfo.Instance.GetLv()) / nOpt2) + (((float)nLvGrade * MyInfo.Instance.GetLv()) / nOpt3);
        int nAttack     = Mathf.RoundToInt(fDamage);
        nAttack         = nAttack + MyInfo.Instance.GetCharAtk();
        // Integer math truncates the 2.5 factor. Continuing the example with an extra attack of 4,
        // 15 * 25 = 375 and 375 / 10 = 37.
        nAttack         = (nAttack * 25) / 10;

        // The subtraction is not clamped, so m_fMonHp can go below zero. No win check is made in
        // this method.
        m_fMonHp        = m_fMonHp - nAttack;

        SetAnimation("Animation (Mon)", "Card-Hit(Mob)", false);
        SetAttackScore("Fx-Attack (Mob)", nAttack.ToString(), false);
    }
    void OnDelItemFx4()
    {
        NGUITools.Destroy(m_ItemFx4);
    }

    void OnDelItemFx5()
    {
        NGUITools.Destroy(m_ItemFx5);
    }

    void OnDelItemFx6()
    {
        NGUITools.Destroy(m_ItemFx6);
    }
}
