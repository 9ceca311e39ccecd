/*
 * Bridges the game to the CmBillingAndroid plugin. Billing starts a purchase for a code string,
 * and the plugin answers through OnBillingResult, which turns a "code|status" string into a call
 * on NativeHelper.Instance. CheckGameBackgroundMusic and OnLoginResult only write to the log.
 */
using UnityEngine;

public class CMBilling : MonoBehaviour {
	
	void Awake () {
		
	}
	
	void Start ()
	{
		
	}
	
	#region 游戏声音
    /// <summary>
    /// Only logs the plugin's music flag; no audio setting in the game is changed here.
    /// </summary>
    public static void CheckGameBackgroundMusic()
    {
        if (CmBillingAndroid.Instance.IsMusicEnabled())
        {
            Debug.Log("IsMusicEnabled=true");
        }
        else
        {
            Debug.Log("IsMusicEnabled=false");
        }
    }
	#endregion
	
	#region 计费消息回调
    /// <summary>
    /// Keep this name, because Billing passes "OnBillingResult" to DoBilling as the callback
    /// method, together with the object name "CMBillingObj".
    /// </summary>
    void OnBillingResult(string result)
    {
        Debug.Log("BillingResult=" + result);
		
		// Field 0 is the item code and field 1 is the status, so a result with no '|' has no index
		// 1 to read. For example, "006|1" takes the success branch and calls CMSuccessBuyItem1.
		string[] communication = result.Split('|');
		// Status "3" exits through the plugin's UI whatever the code is; any status other than 1,
		// 2 or 3 does nothing.
		if("3" == communication[1])
		{
			CmBillingAndroid.Instance.ExitWithUI();
		}
		else if("2" == communication[1])
		{
			// Each failure code from 001 to 014 maps to one handler; an unlisted code falls
			// through with no call.
			if("001" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyMagicStone();
			}
			else if("002" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyCoin();
			}
			else if("003" == communication[0])//gitftItem1
			{
				NativeHelper.Instance.CMFailBuyGiftItem();
			}
			else if("004" == communication[0])//gitftItem2
			{
				NativeHelper.Instance.CMFailBuyGiftItem();
			}
			else if("005" == communication[0])//gitftItem3
			{
				NativeHelper.Instance.CMFailBuyGiftItem();
			}
			else if("006" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyItem1();
			}
			else if("007" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyItem2();
			}
			else if("008" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyItem3();
			}
			else if("009" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyItem4();
			}
			else if("010" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyItem5();
			}
			else if("011" == communication[0])
			{
				NativeHelper.Instance.CMFailBuyItem6();
			}
			else if("012" == communication[0])
			{
				NativeHelper.Instance.CMSaveLifeFail();
			}
			else if("013" == communication[0])
			{
				NativeHelper.Instance.CMSaveFirstLifeFail();
			}
			else if("014" == communication[0])
			{
				NativeHelper.Instance.CMFailUpgradeReward();
			}
		}
		else if("1" == communication[1])
		{
			// On success the same codes map to CMSuccess handlers, except 012 and 013, which call
			// CMSetSaveLife and CMSetSaveFirstLife.
			if("001" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyMagicStone2();
			}
			else if("002" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyCoin2();
			}
			else if("003" == communication[0])
			{
				NativeHelper.Instance.CMSuccessGiftItem1();
			}
			else if("004" == communication[0])
			{
				NativeHelper.Instance.CMSuccessGiftItem2();
			}
			else if("005" == communication[0])
			{
				NativeHelper.Instance.CMSuccessGiftItem3();
			}
			else if("006" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyItem1();
			}
			else if("007" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyItem2();
			}
			else if("008" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyItem3();
			}
			else if("009" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyItem4();
			}
			else if("010" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyItem5();
			}
			else if("011" == communication[0])
			{
				NativeHelper.Instance.CMSuccessBuyItem6();
			}
			else if("012" == communication[0])
			{
				NativeHelper.Instance.CMSetSaveLife();
			}
			else if("013" == communication[0])
			{
				NativeHelper.Instance.CMSetSaveFirstLife();
			}
			else if("014" == communication[0])
			{
				NativeHelper.Instance.CMSuccessUpgradeReward();
			}
			
		}
		
    }
	
	void OnLoginResult(string result)
    {
        Debug.Log("LoginResult=" + result);
	}
	#endregion
	
	#region 计费广播通知
	/// <summary>
	/// Requests a purchase for index only when GetActivateFlag reports false for it; otherwise
	/// nothing is logged or sent.
	/// </summary>
	public static void Billing(string index)
	{
		if(!CmBillingAndroid.Instance.GetActivateFlag(index))
		{
			Debug.Log("Billing=" + index);
			// The last two arguments name the object and method that receive the plugin's reply,
			// which OnBillingResult parses.
			CmBillingAndroid.Instance.DoBilling(true,false,index,string.Empty, "CMBillingObj", "OnBillingResult");
		}
	}
	#endregion
}
