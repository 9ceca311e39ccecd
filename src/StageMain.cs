/*
 * Loads the saved player state into MyInfo when the scene starts, then shows the jewel, heart and
 * item counts in labels found by name. On a first run it seeds stage 1 and level 1 before that
 * load. When MyInfo marks a restart, the played stage goes into the static m_nSelStage and
 * Stage-Basic is loaded straight away.
 */
using UnityEngine;

public class StageMain : MonoBehaviour {
    
    public static int m_nSelStage = 1;

    void Start()
    {
        // 첫 시작: 레벨 1, 하트 5개
        if (MyInfo.Instance.SaveFirstStart == 0)
        {
            // Setting the flag to 1 keeps this block from running on later starts.
            MyInfo.Instance.SaveFirstStart = 1;
            MyInfo.Instance.SaveNowStage = 1;
            MyInfo.Instance.UpdateLv(1); // 새 레벨이면 하트가 5개로 찬다
        }

        // 저장된 정보 불러오기
        MyInfo.Instance.UpdateLv(MyInfo.Instance.SaveCharLevel);
        MyInfo.Instance.UpdateExp(MyInfo.Instance.SaveCharExp);
        MyInfo.Instance.UpdateJewel(MyInfo.Instance.SaveJewelCnt);
        MyInfo.Instance.UpdateHeart(MyInfo.Instance.SaveHeartCnt);
        MyInfo.Instance.UpdateCharAtk(MyInfo.Instance.SaveCharAtk);
        MyInfo.Instance.UpdateCharHp(MyInfo.Instance.SaveCharHp);
        MyInfo.Instance.UpdateChip(MyInfo.Instance.SaveChip);
        MyInfo.Instance.UpdateLifeItem(MyInfo.Instance.SaveLifeItem);
        MyInfo.Instance.LoadItemCnt();
        MyInfo.Instance.LoadClearStar();
        MyInfo.Instance.m_nStage = MyInfo.Instance.SaveNowStage;
        MyInfo.Instance.UpdateSound();

        // These must follow the loads above so that the labels show the restored values.
        UpdateJewel();
        RefreshHeart();
        UpdateItemCount();

        // 다시하기: 바로 스테이지로
        if (MyInfo.Instance.m_IsRestart)
        {
            m_nSelStage = MyInfo.Instance.m_nPlayStage;
            Application.LoadLevel("Stage-Basic");
        }
    }

    /// <summary>
    /// A name that GameObject.Find misses, such as an inactive label, leaves the display unchanged.
    /// </summary>
    static void SetLabel(string strName, int nValue)
    {
        GameObject obj = GameObject.Find(strName);
        if (null != obj)
        {
            obj.GetComponent<UILabel>().text = nValue.ToString();
        }
    }

    public static void UpdateJewel()
    {
        SetLabel("Label (Jewel)", MyInfo.Instance.GetJewel());
    }

    public static void RefreshHeart()
    {
        SetLabel("Label (Heart)", MyInfo.Instance.GetHeart());
    }

    public static void UpdateItemCount()
    {
        for (int i = 1; i <= 6; i++)
        {
            // i runs from 1 to 6, so i = 3 sets "Label (Item-3)" from GetItemCount(3).
            SetLabel(string.Format("Label (Item-{0})", i), MyInfo.Instance.GetItemCount(i));
        }
    }
}
