/*
 * Holds tuning numbers that are set in the inspector. These are four level-range grades, each with
 * its own max-experience table, plus options for character attack, health and experience, five
 * attack thresholds, and two combo cutoffs for star ratings. It has no methods, so the code that
 * reads these values decides how they combine.
 */
using UnityEngine;

public class LvMgr : MonoBehaviour {

    public int m_nLvGrade1To30;
    public int m_nLvGrade31To60;
    public int m_nLvGrade61To90;
    public int m_nLvGrade91To100;

    public int[] m_nMaxExp1To30;
    public int[] m_nMaxExp31To60;
    public int[] m_nMaxExp61To90;
    public int[] m_nMaxExp91To100;

    public int m_nCharAtkOpt1;
    public int m_nCharAtkOpt2;
    public int m_nCharAtkOpt3;

    public float m_fCharHpOpt1;
    public int m_nCharHpOpt2;
    public int m_nCharHpOpt3;

    public int m_nCharExpOpt1;
    public int m_nCharExpOpt2;
    public int m_nCharExpOpt3;
    public int m_nCharExpOpt4;

    public float m_fAttackOpt1; //공격 별 1개
    public float m_fAttackOpt2;
    public float m_fAttackOpt3;
    public float m_fAttackOpt4;
    public float m_fAttackOpt5;

    public int m_nMaxStar3; //콤보 평균이 이 이상이면 별 3개
    public int m_nMaxStar2;
}
