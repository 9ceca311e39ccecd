/*
 * Handles a stage's item buttons, pause and resume, the attack gauge and attack score, and the
 * mission checks, all through fields this component shares with its other parts. OnItemUse takes
 * the item number from the clicked object's name. If none are owned it opens a purchase popup
 * whose buttons call back into this component. Otherwise it applies that item's effect, spawns a
 * timed effect and stores the count minus one. SetAttackProgress fills the gauge, awards a star
 * when it is full and recomputes m_nAttackScore through SetAttackScore, which asks
 * IsCheckBuffMission whether the stage's buff bonus applies. The mission checks read per-stage
 * tables at index StageMain.m_nSelStage - 1, and OnDestroy drops the component's references and
 * clears its lists.
 */
using UnityEngine;

public partial class GameTypeNormalNBlock : MonoBehaviour
{
    /// <summary>
    /// The clicked object's name must hold the item number after the first hyphen: "Item-3" splits
    /// to rets[1] = "3", so nItem = 3. A name with no hyphen makes rets[1] throw
    /// IndexOutOfRangeException, and a non-numeric part makes int.Parse throw FormatException.
    /// Numbers outside 1 to 7 skip every branch below, so nothing is applied or spent.
    /// </summary>
    private void OnItemUse(GameObject obj)
    {
        // Once the stage has ended, item clicks are ignored.
        if (m_IsEnd)
        {
            return;
        }

        // With updates stopped, clicks are refused only when SaveUseItemDelObstacle is 1. When it
        // is 0 the click goes through, so item 6 below can still be used while updates are off,
        // and that branch turns them back on.
        if (m_IsUpdate == false && MyInfo.Instance.SaveUseItemDelObstacle == 1)
        {
            return;
        }


        string[] rets;
        rets = obj.name.Split('-');
        string strItem = rets[1];
        int nItem = int.Parse(strItem);

        // Zero stock opens the purchase popup instead of using the item and returns before any
        // count is changed.
        int nCount = MyInfo.Instance.GetItemCount(nItem);
        if (nCount == 0)
        {
            // Clearing m_IsUpdate makes OnApplicationPause skip its pause popup while this popup
            // is open. It also makes later item clicks return early whenever
            // SaveUseItemDelObstacle is 1.
            m_IsUpdate = false;
            GameObject goPopup = GameObject.Find("Popup");
            // iOS builds use their own popup prefab; Android and every other platform share
            // m_BuyItemPref.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_BuyItem = NGUITools.AddChild(goPopup, m_BuyItemIosPref);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                m_BuyItem = NGUITools.AddChild(goPopup, m_BuyItemPref);
            }
            else
            {
                m_BuyItem = NGUITools.AddChild(goPopup, m_BuyItemPref);
            }

            // The buttons and labels are looked up by name after the popup is instantiated, so the
            // prefab must contain objects with exactly these names. GameObject.Find returns null
            // for a missing or inactive object, and the next call on it then throws. Each new
            // popup gets fresh UIButtonMessage components that call OnBuyItemClose or OnBuyItemOk
            // on this object by name.
            GameObject objCloseBtn = GameObject.Find("Btn (CloseBuyItem)");
            UIButtonMessage ms = objCloseBtn.AddComponent<UIButtonMessage>();
            ms.target = gameObject;
            ms.trigger = UIButtonMessage.Trigger.OnClick;
            ms.functionName = "OnBuyItemClose";

            GameObject obj2 = GameObject.Find("Btn (BuyItem)");
            UIButtonMessage bm = obj2.AddComponent<UIButtonMessage>();
            bm.target = gameObject;
            bm.trigger = UIButtonMessage.Trigger.OnClick;
            bm.functionName = "OnBuyItemOk";

            GameObject objItemName = GameObject.Find("Label (ItemDesc-Name)");
            UILabel labelItemName = objItemName.GetComponent<UILabel>();
            // The item manager's tables are zero-based, so item 1 reads index 0.
            string strItemName = MyInfo.Instance.GetItemMgr().m_strItemName[nItem - 1];
            labelItemName.text = strItemName;

            GameObject objItemDesc = GameObject.Find("Label (ItemDesc)");
            UILabel labelItemDesc = objItemDesc.GetComponent<UILabel>();
            string strItemDesc = MyInfo.Instance.GetItemMgr().m_strItemDesc[nItem - 1];
            labelItemDesc.text = strItemDesc;

            GameObject objItemCount = GameObject.Find("Label (Count)");
            UILabel labelItemCount = objItemCount.GetComponent<UILabel>();
            // iOS shows the numeric price from m_nItemPriceIos converted to text; the other
            // platforms show the string price as stored.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                labelItemCount.text = MyInfo.Instance.GetItemMgr().m_nItemPriceIos[nItem - 1].ToString();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                labelItemCount.text = MyInfo.Instance.GetItemMgr().m_strItemPrice[nItem - 1];
            }
            else
            {
                labelItemCount.text = MyInfo.Instance.GetItemMgr().m_strItemPrice[nItem - 1];
            }

            GameObject objLoc = GameObject.Find("Item Location");
            NGUITools.AddChild(objLoc, MyInfo.Instance.GetItemMgr().m_ItemPopupPref[nItem - 1]);

            // m_nSelItem records which item the open popup is offering, for the buy and close
            // handlers.
            m_nSelItem = nItem;

            // The attack-wait effects and the bomb particle are switched off while the popup
            // covers the board.
            SetCharAttackWaitFx(false);
            SetStaffAttackWaitFx(false);
            ShowBombParticle(false);

            return;
        }

        // In branches 1 to 6, a non-null m_ItemFxN means that item's effect object still exists,
        // so the whole use is skipped and repeated clicks spend nothing. If the effect prefab
        // entry is null, no effect is spawned and m_ItemFxN stays null, but the item still works
        // and its count still drops. The TweenScale calls the named OnDelItemFxN method on this
        // object when its duration ends.
        if (nItem == 1)
        {
            GameObject objLoc = GameObject.Find("Location (Item-1)");
            if (null == m_ItemFx1)
            {
                if (null != MyInfo.Instance.GetItemMgr().m_ItemFxPref[0])
                {
                    m_ItemFx1 = NGUITools.AddChild(objLoc, MyInfo.Instance.GetItemMgr().m_ItemFxPref[0]);
                    TweenScale tscale = m_ItemFx1.AddComponent<TweenScale>();
                    tscale.eventReceiver = gameObject;
                    tscale.callWhenFinished = "OnDelItemFx1";
                    tscale.duration = 1.5f;
                }
                // Heals 60% of max HP, rounded, capped at the maximum. Example: max 250 gives
                // Mathf.Round(150) = 150; at HP 180 that makes 330, clamped to 250.
                m_fCharHp += Mathf.Round(m_fCharMaxHp * 0.6f);
                if (m_fCharHp > m_fCharMaxHp)
                {
                    m_fCharHp = m_fCharMaxHp;
                }

                // The count is read again and written back as one less, then UpdateItemCount
                // refreshes the displayed counts.
                int nItemCount = MyInfo.Instance.GetItemCount(nItem);
                MyInfo.Instance.UpdateItemCount(nItem, nItemCount - 1);
                UpdateItemCount();
            }
        }
        else if (nItem == 2)
        {
            GameObject objLoc = GameObject.Find("Location (Item-2)");
            if (null == m_ItemFx2)
            {
                if (null != MyInfo.Instance.GetItemMgr().m_ItemFxPref[1])
                {
                    m_ItemFx2 = NGUITools.AddChild(objLoc, MyInfo.Instance.GetItemMgr().m_ItemFxPref[1]);
                    TweenScale tscale = m_ItemFx2.AddComponent<TweenScale>();
                    tscale.eventReceiver = gameObject;
                    tscale.callWhenFinished = "OnDelItemFx2";
                    tscale.duration = 4.0f;
                }
                // Item 2 raises the turn limit by one; SetMaxTurn is then called with the new
                // value.
                m_nMaxTurnCount++;
                SetMaxTurn();

                int nItemCount = MyInfo.Instance.GetItemCount(nItem);
                MyInfo.Instance.UpdateItemCount(nItem, nItemCount - 1);
                UpdateItemCount();
            }
        }
        else if (nItem == 3)
        {
            GameObject objLoc = GameObject.Find("Location (Item-3)");
            if (null == m_ItemFx3)
            {
                if (null != MyInfo.Instance.GetItemMgr().m_ItemFxPref[2])
                {
                    m_ItemFx3 = NGUITools.AddChild(objLoc, MyInfo.Instance.GetItemMgr().m_ItemFxPref[2]);
                    TweenScale tscale = m_ItemFx3.AddComponent<TweenScale>();
                    tscale.eventReceiver = gameObject;
                    tscale.callWhenFinished = "OnDelItemFx3";
                    tscale.duration = 2.0f;

                    // Item 3 puts two TweenScale components on the same object. The 0.5-second one
                    // calls OnDelItemFx3Use, and the 2.0-second one calls OnDelItemFx3. No other
                    // effect of item 3 is applied in this method.
                    TweenScale tscaleUse = m_ItemFx3.AddComponent<TweenScale>();
                    tscaleUse.eventReceiver = gameObject;
                    tscaleUse.callWhenFinished = "OnDelItemFx3Use";
                    tscaleUse.duration = 0.5f;
                }
                int nItemCount = MyInfo.Instance.GetItemCount(nItem);
                MyInfo.Instance.UpdateItemCount(nItem, nItemCount - 1);
                UpdateItemCount();
            }
        }
        else if (nItem == 4)
        {
            GameObject objLoc = GameObject.Find("Location (Item-4)");
            if (null == m_ItemFx4)
            {
                if (null != MyInfo.Instance.GetItemMgr().m_ItemFxPref[3])
                {
                    m_ItemFx4 = NGUITools.AddChild(objLoc, MyInfo.Instance.GetItemMgr().m_ItemFxPref[3]);
                    TweenScale tscale = m_ItemFx4.AddComponent<TweenScale>();
                    tscale.eventReceiver = gameObject;
                    tscale.callWhenFinished = "OnDelItemFx4";
                    tscale.duration = 2.5f;
                }
                // Item 4 clears m_IsMonAttack.
                m_IsMonAttack = false;
                int nItemCount = MyInfo.Instance.GetItemCount(nItem);
                MyInfo.Instance.UpdateItemCount(nItem, nItemCount - 1);
                UpdateItemCount();
            }
        }
        else if (nItem == 5)
        {
            GameObject objLoc = GameObject.Find("Location (Item-5)");
            if (null == m_ItemFx5)
            {
                if (null != MyInfo.Instance.GetItemMgr().m_ItemFxPref[4])
                {
                    m_ItemFx5 = NGUITools.AddChild(objLoc, MyInfo.Instance.GetItemMgr().m_ItemFxPref[4]);
                    TweenScale tscale = m_ItemFx5.AddComponent<TweenScale>();
                    tscale.eventReceiver = gameObject;
                    tscale.callWhenFinished = "OnDelItemFx5";
                    tscale.duration = 5.0f;
                }
                // Item 5 sets the turn-check, combo and change timers back to zero.
                m_fTurnCheckTime = 0.0f;
                m_fComboTime = 0.0f;
                m_fChangeTime = 0.0f;
                int nItemCount = MyInfo.Instance.GetItemCount(nItem);
                MyInfo.Instance.UpdateItemCount(nItem, nItemCount - 1);
                UpdateItemCount();
            }
        }
        else if (nItem == 6)
        {
            // The first use of item 6 while SaveUseItemDelObstacle is 0 sets it to 1, restarts
            // updates and destroys the m_TutoItemUse object. This step runs even when m_ItemFx6
            // still exists and the rest of the use is skipped.
            if (MyInfo.Instance.SaveUseItemDelObstacle == 0)
            {
                MyInfo.Instance.SaveUseItemDelObstacle = 1;
                m_IsUpdate = true;
                NGUITools.Destroy(m_TutoItemUse);
            }

            GameObject objLoc = GameObject.Find("Location (Item-6)");
            if (null == m_ItemFx6)
            {
                if (null != MyInfo.Instance.GetItemMgr().m_ItemFxPref[5])
                {
                    m_ItemFx6 = NGUITools.AddChild(objLoc, MyInfo.Instance.GetItemMgr().m_ItemFxPref[5]);
                    TweenScale tscale = m_ItemFx6.AddComponent<TweenScale>();
                    tscale.eventReceiver = gameObject;
                    tscale.callWhenFinished = "OnDelItemFx6";
                    tscale.duration = 1.0f;
                }
                UpdateSpicalPress(0, true);
                int nItemCount = MyInfo.Instance.GetItemCount(nItem);
                MyInfo.Instance.UpdateItemCount(nItem, nItemCount - 1);
                UpdateItemCount();
            }
        }
        else if (nItem == 7)
        {
            // Item 7 has no effect object and no repeat guard: each click sets m_nAttackPoint to 5
            // and spends one item.
            m_nAttackPoint = 5;
            int nItemCount = MyInfo.Instance.GetItemCount(nItem);
            MyInfo.Instance.UpdateItemCount(nItem, nItemCount - 1);
            UpdateItemCount();
        }
    }

    /// <summary>
    /// Unity calls OnDestroy when this component or its object is destroyed. Setting fields and
    /// array slots to null only drops this component's references; it does not destroy the objects
    /// they point to. The unguarded arrays and the lists must be non-null, or a
    /// NullReferenceException stops the rest of the clearing, including StopAllCoroutines.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < m_ButtonPref113.Length; i++)			m_ButtonPref113[i] = null;
        for (int i = 0; i < m_ButtonPref123.Length; i++)			m_ButtonPref123[i] = null;
        for (int i = 0; i < m_ButtonPref133.Length; i++)			m_ButtonPref133[i] = null;
        for (int i = 0; i < m_ButtonPref211.Length; i++)			m_ButtonPref211[i] = null;
        for (int i = 0; i < m_ButtonPref222.Length; i++)			m_ButtonPref222[i] = null;
        for (int i = 0; i < m_ButtonPref233.Length; i++)			m_ButtonPref233[i] = null;
        for (int i = 0; i < m_ButtonPref311.Length; i++)			m_ButtonPref311[i] = null;
        for (int i = 0; i < m_ButtonPref322.Length; i++)			m_ButtonPref322[i] = null;
        for (int i = 0; i < m_ButtonPref333.Length; i++)			m_ButtonPref333[i] = null;
        for (int i = 0; i < m_ButtonPref421.Length; i++)			m_ButtonPref421[i] = null;
        for (int i = 0; i < m_ButtonPref432.Length; i++)			m_ButtonPref432[i] = null;
        for (int i = 0; i < m_ButtonPref443.Length; i++)			m_ButtonPref443[i] = null;
        for (int i = 0; i < m_ButtonPref513.Length; i++)			m_ButtonPref513[i] = null;
        for (int i = 0; i < m_ButtonPref531.Length; i++)			m_ButtonPref531[i] = null;
        for (int i = 0; i < m_ButtonPref542.Length; i++)			m_ButtonPref542[i] = null;
        for (int i = 0; i < m_ButtonPref143.Length; i++)			m_ButtonPref143[i] = null;
        for (int i = 0; i < m_ButtonPref213.Length; i++)			m_ButtonPref213[i] = null;
        for (int i = 0; i < m_ButtonPref231.Length; i++)			m_ButtonPref231[i] = null;
        for (int i = 0; i < m_ButtonPref242.Length; i++)			m_ButtonPref242[i] = null;
        for (int i = 0; i < m_ButtonPref321.Length; i++)			m_ButtonPref321[i] = null;
        for (int i = 0; i < m_ButtonPref332.Length; i++)			m_ButtonPref332[i] = null;
        for (int i = 0; i < m_ButtonPref343.Length; i++)			m_ButtonPref343[i] = null;
        for (int i = 0; i < m_ButtonPref413.Length; i++)			m_ButtonPref413[i] = null;
        for (int i = 0; i < m_ButtonPref431.Length; i++)			m_ButtonPref431[i] = null;
        for (int i = 0; i < m_ButtonPref442.Length; i++)			m_ButtonPref442[i] = null;
        for (int i = 0; i < m_ButtonPref512.Length; i++)			m_ButtonPref512[i] = null;
        for (int i = 0; i < m_ButtonPref523.Length; i++)			m_ButtonPref523[i] = null;
        for (int i = 0; i < m_ButtonPref541.Length; i++)			m_ButtonPref541[i] = null;

        m_ButtonFailPref = null;
        m_SuccessBtnSound = null;
        m_MonHPUpFxPref = null;

        // Runtime arrays such as this one are checked for null first, unlike the prefab arrays
        // above.
        if (null != m_ButtonLocation)
        {
            for (int i = 0; i < m_ButtonLocation.Length; i++)		m_ButtonLocation[i] = null;
        }

        m_TrapBallPref = null;

        for (int i = 0; i < m_SpicalBallPref.Length; i++)			m_SpicalBallPref[i] = null;

        m_AttackPlusPref = null;
        m_AttackPlusBallPref = null;
        m_AttackPlusCirclePref = null;
        m_MissionClearPref = null;

        for (int i = 0; i < m_GoodObjPref.Length; i++)			m_GoodObjPref[i] = null;

        m_ComboEffPref = null;
        m_BallDestroyPref = null;

        for (int i = 0; i < m_AttackWaitFx113.Length; i++)			m_AttackWaitFx113[i] = null;
        for (int i = 0; i < m_AttackWaitFx123.Length; i++)			m_AttackWaitFx123[i] = null;
        for (int i = 0; i < m_AttackWaitFx133.Length; i++)			m_AttackWaitFx133[i] = null;
        for (int i = 0; i < m_AttackWaitFx211.Length; i++)			m_AttackWaitFx211[i] = null;
        for (int i = 0; i < m_AttackWaitFx222.Length; i++)			m_AttackWaitFx222[i] = null;
        for (int i = 0; i < m_AttackWaitFx233.Length; i++)			m_AttackWaitFx233[i] = null;
        for (int i = 0; i < m_AttackWaitFx311.Length; i++)			m_AttackWaitFx311[i] = null;
        for (int i = 0; i < m_AttackWaitFx322.Length; i++)			m_AttackWaitFx322[i] = null;
        for (int i = 0; i < m_AttackWaitFx333.Length; i++)			m_AttackWaitFx333[i] = null;
        for (int i = 0; i < m_AttackWaitFx421.Length; i++)			m_AttackWaitFx421[i] = null;
        for (int i = 0; i < m_AttackWaitFx432.Length; i++)			m_AttackWaitFx432[i] = null;
        for (int i = 0; i < m_AttackWaitFx443.Length; i++)			m_AttackWaitFx443[i] = null;
        for (int i = 0; i < m_AttackWaitFx513.Length; i++)			m_AttackWaitFx513[i] = null;
        for (int i = 0; i < m_AttackWaitFx531.Length; i++)			m_AttackWaitFx531[i] = null;
        for (int i = 0; i < m_AttackWaitFx542.Length; i++)			m_AttackWaitFx542[i] = null;
        for (int i = 0; i < m_AttackWaitFx143.Length; i++)			m_AttackWaitFx143[i] = null;
        for (int i = 0; i < m_AttackWaitFx213.Length; i++)			m_AttackWaitFx213[i] = null;
        for (int i = 0; i < m_AttackWaitFx231.Length; i++)			m_AttackWaitFx231[i] = null;
        for (int i = 0; i < m_AttackWaitFx242.Length; i++)			m_AttackWaitFx242[i] = null;
        for (int i = 0; i < m_AttackWaitFx321.Length; i++)			m_AttackWaitFx321[i] = null;
        for (int i = 0; i < m_AttackWaitFx332.Length; i++)			m_AttackWaitFx332[i] = null;
        for (int i = 0; i < m_AttackWaitFx343.Length; i++)			m_AttackWaitFx343[i] = null;
        for (int i = 0; i < m_AttackWaitFx413.Length; i++)			m_AttackWaitFx413[i] = null;
        for (int i = 0; i < m_AttackWaitFx431.Length; i++)			m_AttackWaitFx431[i] = null;
        for (int i = 0; i < m_AttackWaitFx442.Length; i++)			m_AttackWaitFx442[i] = null;
        for (int i = 0; i < m_AttackWaitFx512.Length; i++)			m_AttackWaitFx512[i] = null;
        for (int i = 0; i < m_AttackWaitFx523.Length; i++)			m_AttackWaitFx523[i] = null;
        for (int i = 0; i < m_AttackWaitFx541.Length; i++)			m_AttackWaitFx541[i] = null;

        m_CharAtkBuffFx = null;
        m_CharHpBuffFx = null;
        m_StaffAttackWaitFx = null;
        m_CharAttackFxPref = null;

        for (int i = 0; i < m_CharAttackAddFxPref.Length; i++)		m_CharAttackAddFxPref[i] = null;

        m_MonAttackFxPref = null;
        m_AttackScorePref = null;
        m_ResultPopupPref = null;
        m_ResultPopupPrefIos = null;

        for (int i = 0; i < m_TutoPopupPref.Length; i++)			m_TutoPopupPref[i] = null;

        m_MissionPopupPref = null;
        m_BuffMissionPopupPref = null;

        for (int i = 0; i < m_ClearStarPref.Length; i++)			m_ClearStarPref[i] = null;

        m_SaveLifePref = null;
        m_SaveLifeIosPref = null;
        m_BuyCompletePref = null;
        m_BuyItemPref = null;
        m_BuyItemIosPref = null;
        m_LvUpPref = null;
        m_TutoDragDescPref1 = null;
        m_TutoDragDescPref2 = null;
        m_TutoDragDescPref3 = null;
        m_TutoDragDescPref4 = null;
        m_TutoDragDescPref5 = null;
        m_TutoDragDescPref6 = null;
        m_TutoDragDescPref7 = null;
        m_TutoDragDescPref8 = null;
        m_TutoDragDescPref9 = null;
        m_TutoDragDescPref11 = null;
        m_TutoDragDescPref12 = null;
        m_TutoDragDescPref13 = null;
        m_TutoDragDescPref14 = null;
        m_TutoDragDescPref15 = null;
        m_TutoNormalDescPref = null;
        m_TutoNormalDesc2Pref = null;
        m_TutoNormalDesc3Pref = null;
        m_TutoGoodPref = null;
        m_TutoBadPref = null;
        m_TutoItemUsePref = null;
        m_BubbleBlockPref = null;
        m_BugBlockPref = null;
        m_LeafBlockPref = null;
        m_PausePopupPref = null;

        for (int i = 0; i < m_NoneItemFx.Length; i++)				m_NoneItemFx[i] = null;
        if (null != m_ButtonPref)
        {
            for (int i = 0; i < m_ButtonPref.Length; i++)			m_ButtonPref[i] = null;
        }
        if (null != m_ButtonPos)
        {
            for (int i = 0; i < m_ButtonPos.Length; i++)			m_ButtonPos[i] = null;
        }
        if (null != m_Ball)
        {
            for (int i = 0; i < m_Ball.Length; i++)					m_Ball[i] = null;
        }
        if (null != m_BallDestroy)
        {
            for (int i = 0; i < m_BallDestroy.Length; i++)			m_BallDestroy[i] = null;
        }
        if (null != m_BallAttack)
        {
            for (int i = 0; i < m_BallAttack.Length; i++)			m_BallAttack[i] = null;
        }
        if (null != m_AttackWaitFx)
        {
            for (int i = 0; i < m_AttackWaitFx.Length; i++)			m_AttackWaitFx[i] = null;
        }
        if (null != m_CharAttackFx)
        {
            m_CharAttackFx = null;
        }
        if (null != m_CharAttackAddFx)
        {
            m_CharAttackAddFx = null;
        }
        if (null != m_MonAttackFx)
        {
            m_MonAttackFx = null;
        }
        if (null != m_AttackScore)
        {
            m_AttackScore = null;
        }
        if (null != m_TutoAPopup)
        {
            m_TutoAPopup = null;
        }
        if (null != m_MissionPopup)
        {
            m_MissionPopup = null;
        }
        if (null != m_AttackWait)
        {
            m_AttackWait = null;
        }
        if (null != m_BubbleBlock)
        {
            for (int i = 0; i < m_BubbleBlock.Length; i++)			m_BubbleBlock[i] = null;
        }
        if (null != m_BugBlock)
        {
            for (int i = 0; i < m_BugBlock.Length; i++)				m_BugBlock[i] = null;
        }
        if (null != m_BugBlockStartPos)
        {
            for (int i = 0; i < m_BugBlockStartPos.Length; i++)		m_BugBlockStartPos[i] = null;
        }
        if (null != m_LeafBlock)
        {
            for (int i = 0; i < m_LeafBlock.Length; i++)			m_LeafBlock[i] = null;
        }
        if (null != m_LeafBlockStartPos)
        {
            for (int i = 0; i < m_LeafBlockStartPos.Length; i++)	m_LeafBlockStartPos[i] = null;
        }
        if (null != m_PausePopup)
        {
            m_PausePopup = null;
        }
        if (null != m_AttackPlus)
        {
            for (int i = 0; i < m_AttackPlus.Length; i++)			m_AttackPlus[i] = null;
        }
        if (null != m_ButtonFail)
        {
            for (int i = 0; i < m_ButtonFail.Length; i++)			m_ButtonFail[i] = null;
        }
        if (null != m_GoodObj)
        {
            m_GoodObj = null;
        }
        if (null != m_SaveLife)
        {
            m_SaveLife = null;
        }
        if (null != m_ClearStarObj)
        {
            for (int i = 0; i < m_ClearStarObj.Length; i++)			m_ClearStarObj[i] = null;
        }

        m_CompletePopup = null;
        m_BuyItem = null;
        m_ItemFx1 = null;
        m_ItemFx2 = null;
        m_ItemFx3 = null;
        m_ItemFx4 = null;
        m_ItemFx5 = null;
        m_ItemFx6 = null;
        m_MonHPUpFx = null;
        m_CharHpObj = null;
        m_MonHpObj = null;
        m_TimeLabelObj = null;
        m_TimeProgressObj = null;
        m_AttackProgressObj = null;
        m_ReviewObj = null;
        m_TutoDragDesc1 = null;
        m_TutoDragDesc2 = null;
        m_TutoDragDesc3 = null;
        m_TutoDragDesc4 = null;
        m_TutoDragDesc5 = null;
        m_TutoDragDesc6 = null;
        m_TutoDragDesc7 = null;
        m_TutoDragDesc8 = null;
        m_TutoDragDesc9 = null;
        m_TutoDragDesc11 = null;
        m_TutoDragDesc12 = null;
        m_TutoDragDesc13 = null;
        m_TutoDragDesc14 = null;
        m_TutoDragDesc15 = null;
        m_TutoNormalDesc = null;
        m_TutoNormalDesc2 = null;
        m_TutoNormalDesc3 = null;
        m_HandObj1 = null;
        m_HandObj2 = null;
        m_HandObj3 = null;
        m_HandObj4 = null;
        m_HandObj5 = null;
        m_HandObj6 = null;
        m_HandObj7 = null;
        m_HandObj8 = null;
        m_HandObj9 = null;
        m_TutoGood = null;
        m_TutoBad = null;
        m_TutoItemUse = null;
        m_SharePopup = null;

        if (null != m_Item)
        {
            for (int i = 0; i < m_Item.Length; i++)					m_Item[i] = null;
        }

        if (null != m_AttackPlusBall)
        {
            m_AttackPlusBall = null;
        }

        if (null != m_AttackPlusCircle)
        {
            m_AttackPlusCircle = null;
        }

        if (null != m_ComboEff)
        {
            m_ComboEff = null;
        }

        if (null != m_BuffMissionClear)
        {
            m_BuffMissionClear = null;
        }

        // Clearing empties each list in place; the list objects themselves stay assigned.
        m_listDestroyBall.Clear();
        m_listAttackWait.Clear();
        m_listBlockPos.Clear();
        m_listSel.Clear();
        m_listSelName.Clear();
        m_listCheckSel.Clear();
        m_listPressSel.Clear();
        m_listColorBallObj.Clear();

        // Ends every coroutine started on this MonoBehaviour so none runs against the cleared
        // fields.
        StopAllCoroutines();
    }

    private void OnApplicationPause()
    {
        // Pausing only while updates are running keeps a second popup from stacking over the
        // purchase popup or an existing pause popup.
        if (m_IsUpdate == false)
        {
            return;
        }
        OnPause();
    }

    /// <summary>
    /// A timeScale of 0 halts everything driven by scaled time until OnResume sets it back. The
    /// Resume button is found by name in the new popup and wired to call OnResume on this object.
    /// </summary>
    private void OnPause()
    {
        m_IsUpdate = false;
        Time.timeScale = 0.0f;

        GameObject goPopup = GameObject.Find("Popup");
        m_PausePopup = NGUITools.AddChild(goPopup, m_PausePopupPref);

        GameObject objResume = GameObject.Find("Btn (Resume)");
        UIButtonMessage ms = objResume.AddComponent<UIButtonMessage>();
        ms.target = gameObject;
        ms.trigger = UIButtonMessage.Trigger.OnClick;
        ms.functionName = "OnResume";
    }

    /// <summary>
    /// Restores timeScale to exactly 1 rather than any earlier value, then restarts updates.
    /// </summary>
    private void OnResume()
    {
        NGUITools.Destroy(m_PausePopup);
        Time.timeScale = 1.0f;
        m_IsUpdate = true;
    }

    /// <summary>
    /// The slider shows the point ratio, computed in float so it is not truncated to 0: 3 of 10
    /// points gives 0.3. The value is set before the reset below, so a full gauge shows full until
    /// the next call. Once m_nAttackStar reaches 5, points are no longer reset and the ratio can
    /// exceed 1.
    /// </summary>
    private void SetAttackProgress()
    {
        UISlider barProgress = m_AttackProgressObj.GetComponent<UISlider>();
        barProgress.value = (float)m_nAttackPoint / (float)m_nMaxAttackPoint;
        if ((m_nAttackPoint >= m_nMaxAttackPoint) &&
            (m_nAttackStar < 5))
        {
            // A full gauge becomes one star: points restart at 0 and the star count goes up by
            // one, to at most 5.
            m_nAttackPoint = 0;
            m_nAttackStar++;
            // "{0:N0}" formats the star count as a whole number, so star 3 names "AttackPlus-3".
            // An object with that name must exist to parent the new effect.
            string szAttackPlus = string.Format("AttackPlus-{0:N0}", m_nAttackStar);
            GameObject objAttackPlus = GameObject.Find(szAttackPlus);
            // Star N is stored at index N - 1, so m_AttackPlus needs at least five slots.
            m_AttackPlus[m_nAttackStar - 1] = NGUITools.AddChild(objAttackPlus, m_AttackPlusPref);
            // Particles play only when IsParticle is 0, and the prefab must then have a
            // ParticleSystem in its children.
            if (MyInfo.Instance.IsParticle == 0)
            {
                ParticleSystem particle = m_AttackPlus[m_nAttackStar - 1].GetComponentInChildren<ParticleSystem>();
                particle.Play();
            }

            SetAttackScore();
        }
    }

    /// <summary>
    /// The base score is computed in float because of the casts: grade - opt1 + grade*lv/opt2 +
    /// grade*lv/opt3. Example: grade 10, level 20, opt1 5, opt2 4, opt3 8 gives 10 - 5 + 50 + 25 =
    /// 80.
    /// </summary>
    private void SetAttackScore()
    {
        int nGrade = MyInfo.Instance.GetLvGrade(MyInfo.Instance.GetLv());
        int nOpt1 = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt1;
        int nOpt2 = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt2;
        int nOpt3 = MyInfo.Instance.GetLvMgr().m_nCharAtkOpt3;

        float fAttackScore = nGrade - nOpt1 + (float)nGrade * MyInfo.Instance.GetLv() / nOpt2 + (float)nGrade * MyInfo.Instance.GetLv() / nOpt3;

        m_nAttackScore = Mathf.RoundToInt(fAttackScore);

        // The star count picks a multiplier; zero stars, or any count outside 1 to 5, leaves it at
        // 0, so no bonus is added.
        float fAttackOpt = 0.0f;
        if (m_nAttackStar == 1)
        {
            fAttackOpt = MyInfo.Instance.GetLvMgr().m_fAttackOpt1;
        }
        else if (m_nAttackStar == 2)
        {
            fAttackOpt = MyInfo.Instance.GetLvMgr().m_fAttackOpt2;
        }
        else if (m_nAttackStar == 3)
        {
            fAttackOpt = MyInfo.Instance.GetLvMgr().m_fAttackOpt3;
        }
        else if (m_nAttackStar == 4)
        {
            fAttackOpt = MyInfo.Instance.GetLvMgr().m_fAttackOpt4;
        }
        else if (m_nAttackStar == 5)
        {
            fAttackOpt = MyInfo.Instance.GetLvMgr().m_fAttackOpt5;
        }

        // The bonus is a fraction of the base score, rounded: with 80 and a multiplier of 0.5, 80
        // + 40 = 120.
        m_nAttackScore += Mathf.RoundToInt(m_nAttackScore * fAttackOpt);
        // Passing false only tests the buff mission, without the effects it shows when passing
        // true.
        if (true == IsCheckBuffMission(false))
        {
            // Buff type 0 adds another rounded fraction on top: 120 with 0.1 becomes 132. The
            // character's attack is then added as a flat amount at the end.
            int nBuffType = MyInfo.Instance.GetStageMgr().m_nBuffType[StageMain.m_nSelStage - 1];
            if (nBuffType == 0)
            {
                float fBuffOpt = MyInfo.Instance.GetStageMgr().m_nBuffOpt[StageMain.m_nSelStage - 1];
                m_nAttackScore += Mathf.RoundToInt(m_nAttackScore * fBuffOpt);
            }
        }

        m_nAttackScore += MyInfo.Instance.GetCharAtk();
    }

    /// <summary>
    /// Converts elapsed turn time to a slider fraction: 15 of a 30-second turn gives 0.5.
    /// </summary>
    private void SetTurnProgress(float fTime)
    {
        UISlider barProgress = m_TimeProgressObj.GetComponent<UISlider>();
        barProgress.value = fTime / m_fTurnMaxTime;
    }

    /// <summary>
    /// Each call adds another clear marker under "Check Location (Main)"; earlier markers are not
    /// removed.
    /// </summary>
    private void UpdateMissionClear()
    {
        GameObject objLoc = GameObject.Find("Check Location (Main)");
        NGUITools.AddChild(objLoc, m_MissionClearPref);
    }

    /// <summary>
    /// A mission location of 0 means the stage has no first mission, so the check passes without
    /// touching m_IsMissionClear. When a real mission passes, the marker is spawned only if
    /// m_IsMissionClear was already true; the flag is then set. So the first passing check only
    /// sets the flag, and every later passing check adds another marker.
    /// </summary>
    private bool IsCheckMissionA()
    {
        bool bCheck = false;
        int nMissionLoc1 = MyInfo.Instance.GetStageMgr().m_nMissionLocation1[StageMain.m_nSelStage - 1];
        int nMissionCnt1 = MyInfo.Instance.GetStageMgr().m_nMissionCnt1[StageMain.m_nSelStage - 1];
        if (nMissionLoc1 != 0)
        {
            if (true == IsCheckMissionType(nMissionLoc1, nMissionCnt1, true))
            {
                bCheck = true;
                if (m_IsMissionClear == true)
                {
                    UpdateMissionClear();
                }
                m_IsMissionClear = true;
            }
        }
        else
        {
            bCheck = true;
        }
        return bCheck;
    }

    /// <summary>
    /// Unlike the first check, the no-mission case here also runs the flag step. A stage with only
    /// a first mission: A sets the flag, then B spawns the marker. A stage with neither: A passes
    /// silently, B sets the flag, and the marker appears only on a later B check.
    /// </summary>
    private bool IsCheckMissionB()
    {
        bool bCheck = false;
        int nMissionLoc2 = MyInfo.Instance.GetStageMgr().m_nMissionLocation2[StageMain.m_nSelStage - 1];
        int nMissionCnt2 = MyInfo.Instance.GetStageMgr().m_nMissionCnt2[StageMain.m_nSelStage - 1];
        if (nMissionLoc2 != 0)
        {
            if (true == IsCheckMissionType(nMissionLoc2, nMissionCnt2, true))
            {
                bCheck = true;
                if (m_IsMissionClear == true)
                {
                    UpdateMissionClear();
                }
                m_IsMissionClear = true;
            }
        }
        else
        {
            bCheck = true;
            if (m_IsMissionClear == true)
            {
                UpdateMissionClear();
            }
            m_IsMissionClear = true;
        }

        return bCheck;
    }

    /// <summary>
    /// With IsShow false this is a pure test. With IsShow true and the mission passing, it turns on
    /// the attack-wait effect and m_IsCharEnergy if play is running, and spawns a marker. For buff
    /// type 1 it heals, then recomputes the attack score. Each showing call replaces the
    /// m_BuffMissionClear reference with the new marker.
    /// </summary>
    private bool IsCheckBuffMission(bool IsShow)
    {
        bool bCheck = false;
        int nBuffMission = MyInfo.Instance.GetStageMgr().m_nBuffMission[StageMain.m_nSelStage - 1];
        int nBuffMissionCnt = MyInfo.Instance.GetStageMgr().m_nBuffMissionCnt[StageMain.m_nSelStage - 1];
        if (nBuffMission != 0)
        {
            if (true == IsCheckMissionType(nBuffMission, nBuffMissionCnt, false))
            {
                bCheck = true;
                if (IsShow == true)
                {
                    if (m_IsUpdate == true)
                    {
                        SetCharAttackWaitFx(true);
                        m_IsCharEnergy = true;
                    }

                    GameObject objLoc = GameObject.Find("Check Location (Buff)");
                    m_BuffMissionClear = NGUITools.AddChild(objLoc, m_MissionClearPref);

                    int nBuffType = MyInfo.Instance.GetStageMgr().m_nBuffType[StageMain.m_nSelStage - 1];
                    if (nBuffType == 1)
                    {
                        // Buff type 1 heals a fraction of max HP without rounding, unlike item 1,
                        // and only when HP is below the maximum. Example: max 200, fraction 0.25,
                        // HP 180 becomes 230, clamped to 200.
                        float fBuffOpt = MyInfo.Instance.GetStageMgr().m_nBuffOpt[StageMain.m_nSelStage - 1];
                        if (m_fCharHp < m_fCharMaxHp)
                        {
                            m_fCharHp += m_fCharMaxHp * fBuffOpt;
                            if (m_fCharHp > m_fCharMaxHp)
                            {
                                m_fCharHp = m_fCharMaxHp;
                            }
                        }
                    }

                    // The score is recomputed so that a buff type 0 bonus, which SetAttackScore
                    // adds only once this mission passes, takes effect now.
                    SetAttackScore();
                }
            }
        }
        return bCheck;
    }
}
