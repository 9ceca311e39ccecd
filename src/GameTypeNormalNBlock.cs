using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
public partial class GameTypeNormalNBlock : MonoBehaviour
{
    private void StageStart()
    {

        int nMon = MyInfo.Instance.GetStageMgr().m_nMonImgType[StageMain.m_nSelStage - 1];
        int nMonType = MyInfo.Instance.GetMonType(nMon);


        GameObject MonTypeAni = GameObject.Find("Animation (Mon)");
        NGUITools.AddChild(MonTypeAni, LoadBundle.Instance.m_MonTypePref[nMonType]);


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

        m_nMaxAttackPoint   = MyInfo.Instance.GetStageMgr().m_nMaxAttackPoint[StageMain.m_nSelStage - 1];

        m_strColor          = new string[m_ButtonPref.Length];

        for (int i = 0; i < m_ButtonPref.Length; i++)
        {   
            string[] strArr = m_ButtonPref[i].name.Split('-');

            // Colors
            string strArr1  = strArr[1];
            m_strColor[i]   = strArr1;
        }

        m_ButtonLocation[StageMain.m_nSelStage - 1].SetActive(true);

        m_ButtonPos = new GameObject[m_ButtonPosCnt[StageMain.m_nSelStage - 1]];

        for (int i = 0; i < m_ButtonPosCnt[StageMain.m_nSelStage - 1]; i++)
        {
            string strButtonPosName = string.Format("Child-{0:D2}", i + 1);
            GameObject ButtonPos    = GameObject.Find(strButtonPosName);

            m_ButtonPos[i]          = ButtonPos;
        }

        m_BugBlockStartPos          = new GameObject[6];

        for (int i = 0;i < m_BugBlockStartPos.Length; i++)
        {
            string strBugPosName    = string.Format("Bug-{0:N0}", i + 1);
            GameObject BugPos       = GameObject.Find(strBugPosName);

            m_BugBlockStartPos[i]   = BugPos;
        }

        m_LeafBlockStartPos         = new GameObject[6];

        for (int i = 0; i < m_LeafBlockStartPos.Length; i++)
        {
            string strLeafPosName   = string.Format("Leaf-{0:N0}", i + 1);
            GameObject LeafPos      = GameObject.Find(strLeafPosName);

            if (LeafPos != null)
            {
                m_LeafBlockStartPos[i] = LeafPos;
            }
        }

        m_AttackPlus                = new GameObject[5];
        m_ButtonFail                = new GameObject[m_ButtonPos.Length];

        GameStart();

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

        m_nMaxTurnCount     = MyInfo.Instance.GetStageMgr().m_nTurnCnt[StageMain.m_nSelStage - 1];
        SetMaxTurn();

        int nLvGrade        = MyInfo.Instance.GetLvGrade(MyInfo.Instance.GetLv());
        float fCharHpOpt1   = MyInfo.Instance.GetLvMgr().m_fCharHpOpt1;
        int nCharHpOpt2     = MyInfo.Instance.GetLvMgr().m_nCharHpOpt2;
        int nCharHpOpt3     = MyInfo.Instance.GetLvMgr().m_nCharHpOpt3;

        m_fCharHp           = (nLvGrade * fCharHpOpt1) + ((nLvGrade * MyInfo.Instance.GetLv()) 
                            / nCharHpOpt2) + ((nLvGrade * MyInfo.Instance.GetLv()) / nCharHpOpt3);
        m_fCharHp           = m_fCharHp + MyInfo.Instance.GetCharHp();

        m_nMonAttack        = MyInfo.Instance.GetMonMgr().m_nMonAttack[StageMain.m_nSelStage - 1];

        int nMonLv          = MyInfo.Instance.GetMonMgr().m_nMonLv[StageMain.m_nSelStage - 1];
        m_nMonAttack        = Random.Range(m_nMonAttack - nMonLv ,m_nMonAttack + nMonLv + 1);

        m_fMonHp            = MyInfo.Instance.GetMonMgr().m_nMonHp[StageMain.m_nSelStage - 1];

        m_fCharMaxHp        = m_fCharHp;
        m_fMonMaxHp         = m_fMonHp;
    }

    private void SetMaxTurn()
    {
        GameObject MaxTurn  = GameObject.Find("Label (MaxTurns)");
        UILabel maxTurnLbl  = MaxTurn.GetComponent<UILabel>();
        maxTurnLbl.text     = m_nMaxTurnCount.ToString();
    }

    private void ShowTutoDrag4()
    {
        for(int i = 0; i < m_ButtonPos.Length; i++)
        {
            NGUITools.Destroy(m_Ball[i]);
            m_Ball[i] = null;
        }

        for (int i = 0;i < m_BubbleBlock.Length; i++)
        {
            if(m_BubbleBlock[i] != null)
            {
                DestroyBubbleBlock(m_BubbleBlock[i], true);
            }
        }

        for(int i = 0;i < m_ButtonPos.Length; i++)
        {
            int nPos            = i;
            int nCol            = 0;

            GameObject Balls    = GameObject.Find("Balls");

            if (i == 5)
            {
                m_Ball[nPos]    = NGUITools.AddChild(Balls, m_SpicalBallPref[0]);
            }

            else
            {
                if (i == 0 || i == 1 || i == 2)
                {
                    nCol = 1;
                }

                else if (i == 3 || i == 4 || i == 11)
                {
                    nCol = 2;
                }

                m_Ball[nPos]    = NGUITools.AddChild(Balls, m_ButtonPref[nCol]);
            }

            m_Ball[nPos].name = "Ball-" + nPos.ToString();

            if (m_fBlockTime != 0)
            {
                for (int j = 0;j < 8; j++)
                {
                    ShowDirectSpr(m_Ball[nPos], false, j);
                }
            }

            UIButtonMessage BallMsg = m_Ball[nPos].AddComponent<UIButtonMessage>();

            BallMsg.target      = base.gameObject;

            if (i == 5)
            {
                BallMsg.trigger = UIButtonMessage.Trigger.OnClick;
                BallMsg.functionName = "OnSpicalPressTuto";
            }

            else
            {
                BallMsg.trigger = UIButtonMessage.Trigger.OnPress;
                BallMsg.functionName = "OnPressTuto";
            }

            Transform BallTran = m_Ball[nPos].transform;

            if (m_ButtonPos[nPos] != null)
            {
                BallTran.localPosition = new Vector3(m_ButtonPos[nPos].transform.localPosition.x, m_ButtonPos[nPos].transform.localPosition.y);
            }
        }

        for(int i = 0;i < m_ButtonPos.Length; i++)
        {
            if(i == 0 || i == 1 || i == 2 || i == 3 || i == 4 || i == 7 || i == 8 || i == 9)
            {
                m_BubbleBlock[i] = NGUITools.AddChild(m_ButtonPos[i], m_BubbleBlockPref);
                m_BubbleBlock[i].name = i.ToString();

                m_listBlockPos.Add(i);
                m_nBlockColCnt[i] = 1;

                UIButtonMessage BubbleBlockMsg = m_BubbleBlock[i].AddComponent<UIButtonMessage>();

                BubbleBlockMsg.target = base.gameObject;
                BubbleBlockMsg.functionName = "OnBubbleBlockDestroy";
            }
        }
    }

    private void ShowTutoDrag3()
    {
        m_HandObj1          = GameObject.Find("Hand-A1");
        m_HandObj2          = GameObject.Find("Hand-A2");
        m_HandObj3          = GameObject.Find("Hand-A3");
        m_HandObj2.SetActive(false);
        m_HandObj3.SetActive(false);

        m_IsDragTuto4       = true;

        for (int i = 2; i < 9; i++)
        {
            if( i== 2 || i == 7 || i == 8)
            {
                m_BubbleBlock[i] = NGUITools.AddChild(m_ButtonPos[i], m_BubbleBlockPref);
                m_BubbleBlock[i].name = i.ToString();

                m_listBlockPos.Add(i);
                m_nBlockColCnt[i] = 1;

                UIButtonMessage BubbleBlockMsg = m_BubbleBlock[i].AddComponent<UIButtonMessage>();

                BubbleBlockMsg.target = base.gameObject;
                BubbleBlockMsg.functionName = "OnBubbleBlockDestroyTuto3";
            }
        }
    }

    private void ShowTutoDrag2()
    {
        m_IsDragTuto3       = true;

        int i               = 0;

        m_BubbleBlock[i]    = NGUITools.AddChild(m_ButtonPos[i], m_BubbleBlockPref);
        m_BubbleBlock[i].name = i.ToString();

        m_listBlockPos.Add(i);
        m_nBlockColCnt[i] = 1;

        UIButtonMessage BubbleBlockMsg = m_BubbleBlock[i].AddComponent<UIButtonMessage>();
        BubbleBlockMsg.target = base.gameObject;
        BubbleBlockMsg.functionName = "OnBubbleBlockDestroyTuto";
    }

    private void ShowTutoDrag1()
    {
        for (int i = 0; i < m_ButtonPos.Length; i++)
        {
            int nPos    = i;
            int nCol    = 0;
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
                nCol    = Random.Range(1, m_strColor.Length);
            }

            GameObject Balls = GameObject.Find("Balls");
            m_Ball[nPos] = NGUITools.AddChild(Balls, m_ButtonPref[nCol]);
            m_Ball[nPos].name = "Ball-" + nPos.ToString();

            if (m_fBlockTime != 0)
            {
                for (int j = 0;j < 8; j++)
                {
                    ShowDirectSpr(m_Ball[nPos], false, j);
                }
            }

            UIButtonMessage BallMsg = m_Ball[nPos].AddComponent<UIButtonMessage>();

            BallMsg.target = base.gameObject;
            BallMsg.trigger = UIButtonMessage.Trigger.OnPress;
            BallMsg.functionName = "OnPressTuto";

            Transform BallTran = m_Ball[nPos].transform;

            if (m_ButtonPos[nPos] != null)
            {
                BallTran.localPosition = new Vector3(m_ButtonPos[nPos].transform.localPosition.x, m_ButtonPos[nPos].transform.localPosition.y);
            }
        }
    }

    private void ShowTutoNormal1()
    {
        for (int i = 0; i < m_ButtonPos.Length; i++)
        {
            int nPos    = i;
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
            m_Ball[nPos]        = NGUITools.AddChild(Balls, m_ButtonPref[nCol]);
            m_Ball[nPos].name   = "Ball-" + nPos.ToString();

            UIButtonMessage msg     = m_Ball[nPos].AddComponent<UIButtonMessage>();
            msg.target              = base.gameObject;
            msg.trigger             = UIButtonMessage.Trigger.OnPress;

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

            Transform BallTran      = m_Ball[nPos].transform;

            if (m_ButtonPos[nPos] != null)
            {
                BallTran.localPosition = new Vector3(m_ButtonPos[nPos].transform.localPosition.x, m_ButtonPos[nPos].transform.localPosition.y);
            }
        }
    }

    private void OnStageStart()
    {
        if (m_MissionPopup != null)
        {
            NGUITools.Destroy(m_MissionPopup);
        }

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
            m_HandObj2.SetActive(false);
            m_HandObj3.SetActive(false);
        }

        else
        {
            for (int i = 0; i < m_ButtonPos.Length; i++)
            {
                MakeBall(i, false);
            }

            m_IsUpdate = true;
            m_IsEnd = false;
            m_nTurnCount = 1;
        }
    }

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

    static public void SuccessBuyItemIos()
    {
        int nCount                   = MyInfo.Instance.GetItemCount(m_nSelItem);
        MyInfo.Instance.UpdateItemCount(m_nSelItem, nCount + 6);
        UpdateItemCount();

        m_IsUpdate = true;
    }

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

    void FailBuyItem(string response)
    {
        NativeHelper.Instance.ShowCompletePopup(false);

        m_IsUpdate                   = true;
    }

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
    void OnDelItemFx3Use()
    {
        int nLvGrade    = MyInfo.Instance.GetLvGrade(MyInfo.Instance.GetLv());
        int nOpt1       = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt1;
        int nOpt2       = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt2;
        int nOpt3       = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt3;

        float fDamage   = nLvGrade - nOpt1 + (((float)nLvGrade * MyInfo.Instance.GetLv()) / nOpt2) + (((float)nLvGrade * MyInfo.Instance.GetLv()) / nOpt3);
        int nAttack     = Mathf.RoundToInt(fDamage);
        nAttack         = nAttack + MyInfo.Instance.GetCharAtk();
        nAttack         = (nAttack * 25) / 10;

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
