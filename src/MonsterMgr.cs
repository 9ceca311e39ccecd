/*
 * Holds monster tables that are filled in the inspector. Each grade, type and class entry is an
 * index into its matching Value array, so it must stay below that array's length.
 */
using UnityEngine;

public class MonsterMgr : MonoBehaviour {

    public int[] m_nMonHp;
    public int[] m_nMonAttack;
    public int[] m_nMonLv;
    public int[] m_nMonGrade; //m_nMonGradeValue의 인덱스
    public int[] m_nMonType; //m_nMonTypeValue의 인덱스
    public int[] m_nMonClass; //m_nMonClassValue의 인덱스

    public int[] m_nMonGradeValue;
    public int[] m_nMonTypeValue;
    public int[] m_nMonClassValue;
}
