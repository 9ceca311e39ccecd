/*
 * Bridges the game to a native Android activity for purchases and other native actions, and
 * records spending and progress through the TalkingData analytics classes. Outgoing requests go
 * through activity.Call with a method name. The private Success and Fail methods take one string
 * and apply rewards to MyInfo, refresh StageMain, and show a result popup whose OK button is wired
 * back to OnCloseComplete. The cached StageMain, GameTypeBite and GameTypeDrop objects are looked
 * up again after each scene load, and they decide which scene-specific native method the CM
 * methods call. Several handlers set the m_IsUpdate flags on the three game-type classes once a
 * popup closes or a purchase settles.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NativeHelper : MonoBehaviour {
	
	/// <summary>
	/// Holds the account most recently set by TalkingDataLevel; it is replaced on every call there.
	/// </summary>
	private TDGAAccount account;
	
	/// <summary>
	/// The current Android activity, read from UnityPlayer.currentActivity in Awake. Every native
	/// request in this class is a Call on this object, so nothing here works before Awake has run.
	/// </summary>
	public AndroidJavaObject	activity;
	/// <summary>
	/// Destroyed by both OnCloseCheckBuy handlers.
	/// </summary>
	private GameObject m_CheckBuyPopup;
	/// <summary>
	/// The most recent success, fail or share-complete popup. OnCloseComplete destroys whichever
	/// one was stored last.
	/// </summary>
	private GameObject m_CompletePopup;
	/// <summary>
	/// Only the last popup created by ShowWaitPopup is remembered, so CloseWait removes just that
	/// one.
	/// </summary>
	private GameObject m_WaitPopup;
	/// <summary>
	/// The not-enough-magic-stones popup made by SetItemBuyToMgSt, destroyed by OnBuyMgSt or
	/// OnCloseBuyMgSt.
	/// </summary>
	private GameObject m_BuyMgStPopup;
	
	/// <summary>
	/// Scene roots found by name. Each is null when the loaded scene has no object of that name.
	/// The CM methods test them in the order StageMain, GameTypeBite, GameTypeDrop to pick a native
	/// method.
	/// </summary>
	private GameObject _StageMain;
	private GameObject _GameTypeBite;
	private GameObject _GameTypeDrop;
	
	private static NativeHelper _instance;
	
	/// <summary>
	/// Lazy singleton access. Unity's overloaded == treats a destroyed component as null, so a
	/// destroyed instance is looked up again. If no NativeHelper exists in any loaded scene, a new
	/// GameObject named NativeHelper is created to host one.
	/// </summary>
	public static NativeHelper Instance
	{
		get
		{
			if( _instance == null ){
				_instance = (NativeHelper)FindObjectOfType( typeof( NativeHelper ) );
				if( _instance == null) {
					_instance = new GameObject( "NativeHelper" ).AddComponent<NativeHelper>();
				}
			}
			return _instance;
		}
	}	

	void Awake()
	{
		// Keeps this helper alive across scene loads so the cached activity and the callbacks
		// persist. Because of this, Start alone would leave stale scene references.
		DontDestroyOnLoad( this );
		
		// Reads the static currentActivity field of the Unity player class through the JNI bridge.
		// The result is cached for every later activity.Call.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	}
	
	// Use this for initialization
	void Start () {
		
		// GameObject.Find returns only active objects, so a root that is inactive at this moment
		// is cached as null.
		_StageMain = GameObject.Find( "StageMain" );
		_GameTypeBite = GameObject.Find( "GameTypeBite" );
		_GameTypeDrop = GameObject.Find( "GameTypeDrop" );
	}
	
	// 씬이 바뀌면 다시 찾기
	void OnLevelWasLoaded( int level ) {
		// Runs the Start lookups again so the three cached scene roots match the newly loaded
		// scene instead of the previous one.
		Start();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnDestroy()
	{		
		// Only drops the references; the popup GameObjects themselves are not destroyed here.
		m_CheckBuyPopup = null;
		m_CompletePopup = null;
		m_WaitPopup = null;
		m_BuyMgStPopup = null;
	}
		
	public void TalkingDataItem( string strItem, double nMoney )
	{
		// Logs a purchase of one unit of strItem at price nMoney.
		TDGAItem.OnPurchase(strItem,1,nMoney); 
	}
	
	public void TalkingDataLevel( int _nStage )
	{
		// Each call starts the analytics session again and then sets the device ID as the account.
		// After that, the account's level is set to the stage number passed in.
		TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID","level");
		string DeviceID = TalkingDataGA.GetDeviceId();
		account = TDGAAccount.SetAccount(DeviceID);
		account.SetLevel(_nStage);
	}
	
	
	
	public void TalkingDataStage( int _nStage )
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		
		DateTime Now = DateTime.Now;
		string Year = Now.Year.ToString();
		string Month = Now.Month.ToString();
		string Day = Now.Day.ToString();
		string Hour = Now.Hour.ToString();
		string Minute = Now.Minute.ToString();
		string Second = Now.Second.ToString();
		// Fields are joined without zero padding. For example, 9 hours, 5 minutes and 7 seconds
		// become "9:5:7", so the strings do not sort in time order.
		string strTime = Year + "/" + Month + "/" + Day + " " + Hour + ":" + Minute + ":" + Second;
		
		parameters.Add("Time", strTime); 
		// The stage is boxed as an int in the object-valued dictionary, and the event is sent
		// under the name StageChange.
		parameters.Add("Stage", _nStage);
		TalkingDataGA.OnEvent("StageChange", parameters);
	}
	
	public void TalkingDataCharge( double nMoney )
	{
		string DeviceID = TalkingDataGA.GetDeviceId();
		
		int nRandumNumber = NGUITools.RandomRange(0, 10000000);
		int nSecond = System.DateTime.Now.Second;
		
		// The order ID joins "Order", the device ID, a random number and the current second (0 to
		// 59) with no separators. For example, device "abc", random 42 and second 7 give
		// "Orderabc427".
		string strOrder = "Order" + DeviceID + nRandumNumber.ToString() + nSecond.ToString();
		
		// A charge request and its success are reported back to back with the same order ID.
		// nMoney fills both the currency amount slot and the virtual currency amount slot.
		TDGAVirtualCurrency.OnChargeRequest(strOrder, "iap", nMoney, "CH", nMoney, "PT" );
		TDGAVirtualCurrency.OnChargeSuccess(strOrder);
	}
	
	public void WechatShare()
	{
		// Asks the activity to run its WechatShare method. The result comes back through
		// SuccessWechatShare or FailWechatShare.
		activity.Call("WechatShare",new object[]{"WechatShare"});
	}
	
	public void PhoneCall()
	{
		activity.Call("PhoneCall",new object[]{"PhoneCall"});
	}
	
	void SuccessWechatShare( string response )
	{
		// The 3-heart bonus is granted only while m_IsShare is set, and the flag is cleared right
		// after. A second success therefore gives nothing. For example, 2 hearts with the flag set
		// become 5.
		if( MyInfo.Instance.m_IsShare == true )
		{
			int n = MyInfo.Instance.GetHeart();
			MyInfo.Instance.UpdateHeart( n + 3 );
		}
		
		MyInfo.Instance.m_IsShare = false;
		
		// The share-complete popup is shown whether or not the heart bonus was granted.
		ShowShareCompletePopup();
	}
	
	void FailWechatShare( string response )
	{
		
	}
	
	public void UpgradeRewardMessage()
	{
		activity.Call("UpgradeRewardMessage",new object[]{"UpgradeReward"});
		
		// The native request is sent before ShowCheckBuy is called, so the request does not wait
		// on that dialog.
		ShowCheckBuy(13);
	}
	
	void SuccessUpgradeReward( string response )
	{
		// Items are indexed 1 through 6, and each one gains 3.
		for( int i = 1; i <= 6; i++ )
		{
			int n = MyInfo.Instance.GetItemCount(i);
			MyInfo.Instance.UpdateItemCount( i, n+3 );
		}
		StageMain.UpdateItemCount();
		
		int n2 = MyInfo.Instance.GetJewel();
		// 15 per item over 6 items adds 90 jewels. For example, 10 jewels become 100.
		MyInfo.Instance.UpdateJewel( n2 + (15*6) );
		StageMain.UpdateJewel();
		
		int n3 = MyInfo.Instance.GetHeart();
		// Adds 9 hearts and then stores the current time as the heart timestamp.
		// StageMain.RefreshHeart then redraws using the new count.
		MyInfo.Instance.UpdateHeart( n3 + (3*3) );
		MyInfo.Instance.SaveNowHeartTime();
		StageMain.RefreshHeart();
		
		// Set to 1 once the reward has been granted; this success path shows no popup.
		MyInfo.Instance.SaveUpgradeReward = 1;
		
		// The float literals widen to double. The charge and the item purchase are both logged at
		// 15.
		Instance.TalkingDataCharge( 15.0f );
		Instance.TalkingDataItem( "Lucky", 15.0f );
	}
	
	void FailUpgradeReward( string response )
	{
		ShowCompletePopup(false);
	}
	
	public void StageBuyMessage()
	{
		activity.Call("StageBuyMessage",new object[]{"StageBuy"});
	}
	
	void SuccessBuyStage( string response )
	{
		// Sets SaveBuyStage to 1 before any reward is added.
		MyInfo.Instance.SaveBuyStage = 1;
		
		int n = MyInfo.Instance.GetHeart();
		// Adds 5 hearts and refreshes the heart time, the same steps SuccessUpgradeReward uses,
		// then adds 5 jewels and 3 of each of items 1 to 6.
		MyInfo.Instance.UpdateHeart( n + 5 );
		MyInfo.Instance.SaveNowHeartTime();
		StageMain.RefreshHeart();
			
		int n2 = MyInfo.Instance.GetJewel();
		MyInfo.Instance.UpdateJewel( n2 + 5 );
		StageMain.UpdateJewel();
		
		for( int i = 1; i <= 6; i++ )
		{
			int n3 = MyInfo.Instance.GetItemCount(i);
			MyInfo.Instance.UpdateItemCount( i, n3+3 );
		}
		
		ShowCompletePopup(true);
		
		// Logged after the success popup is shown: a charge of 6 and an item called Unlock at 6.
		TalkingDataCharge ( 6.0f );
		TalkingDataItem ( "Unlock", 6.0f );
	}
	
	void FailBuyStage( string response )
	{
		ShowCompletePopup(false);
	}
	
	public void CoinBuyMessage1()
	{
		activity.Call("CoinBuyMessage1",new object[]{"CoinBuy"});
	}
	
	public void CoinBuyMessage()
	{
		activity.Call("CoinBuyMessage",new object[]{"CoinBuy"});
		
		// Among the coin requests, only this one opens ShowCheckBuy (type 1); the numbered
		// variants only call the activity.
		ShowCheckBuy(1);
	}
	
	public void CoinBuyMessage3()
	{
		activity.Call("CoinBuyMessage3",new object[]{"CoinBuy"});
	}
	
	public void CoinBuyMessage4()
	{
		activity.Call("CoinBuyMessage4",new object[]{"CoinBuy"});
	}
	
	public void CoinBuyMessage5()
	{
		activity.Call("CoinBuyMessage5",new object[]{"CoinBuy"});
	}
	
	void FailBuyCoin( string response )
	{	
		ShowCompletePopup(false);
	}
	
	public void SaveFirstLifeBiteMessage()
	{
		// The three save-first-life variants differ only in the native method name and all pass
		// type 12. The save-life variants pass type 11.
		activity.Call("SaveFirstLifeBiteMessage",new object[]{"SaveFirstLife"});
		
		ShowCheckBuy(12);
	}
	
	public void SaveLifeBiteMessage()
	{
		activity.Call("SaveLifeBiteMessage",new object[]{"SaveLife"});
		
		ShowCheckBuy(11);
	}
	
	public void SaveFirstLifeDropMessage()
	{
		activity.Call("SaveFirstLifeDropMessage",new object[]{"SaveFirstLife"});
		
		ShowCheckBuy(12);
	}
	
	public void SaveLifeDropMessage()
	{
		activity.Call("SaveLifeDropMessage",new object[]{"SaveLife"});
		
		ShowCheckBuy(11);
	}
	
	public void SaveFirstLifeNormalMessage()
	{
		activity.Call("SaveFirstLifeNormalMessage",new object[]{"SaveFirstLife"});
		
		ShowCheckBuy(12);
	}
	
	public void SaveLifeNormalMessage()
	{
		activity.Call("SaveLifeNormalMessage",new object[]{"SaveLife"});
		
		ShowCheckBuy(11);
	}
	
	void OnCloseBuyMgSt()
	{
		// Runs when the close button wired in SetItemBuyToMgSt is clicked. After the popup is
		// removed, the three game-type update flags are raised.
		NGUITools.Destroy( m_BuyMgStPopup );
		
		GameTypeBite.m_IsUpdate = true;
		GameTypeDrop.m_IsUpdate = true;
		GameTypeNormalNBlock.m_IsUpdate = true;
	}
	
	void OnBuyMgSt()
	{
		// Also runs from the OK button wired in SetItemBuyToMgSt, so the popup normally exists.
		// The null check covers a call made after OnCloseBuyMgSt has already destroyed it.
		if( null != m_BuyMgStPopup )
		{
			NGUITools.Destroy( m_BuyMgStPopup );
		}
		
		
		activity.Call("MagicStoneBuyMessage",new object[]{"MagicStoneBuy"});
	
		ShowCheckBuy(0);
	}
	
	void SuccessBuyMagicStone( string response )
	{
		int n = MyInfo.Instance.GetJewel();
		// Adds 32 jewels. For example, 5 jewels become 37.
		MyInfo.Instance.UpdateJewel( n + 32 );
		StageMain.UpdateJewel();
		
		ShowCompletePopup(true);
		
		// The charge is logged at 6, and after the update flags are set the item "magicstones" is
		// logged with the int 6 widened to double.
		TalkingDataCharge ( 6.0f );
		
		GameTypeBite.m_IsUpdate = true;
		GameTypeDrop.m_IsUpdate = true;
		GameTypeNormalNBlock.m_IsUpdate = true;
		
		TalkingDataItem("magicstones",6);
			
	}
	
	void FailBuyMagicStone( string response )
	{
		// After showing the fail popup, the same three update flags are set as on success, so the
		// game-type screens refresh either way.
		ShowCompletePopup(false);
		
		GameTypeBite.m_IsUpdate = true;
		GameTypeDrop.m_IsUpdate = true;
		GameTypeNormalNBlock.m_IsUpdate = true;
	}
	
	/// <summary>
	/// Spends nMgSt jewels to add 3 of item nSel. If there are too few jewels, it opens a popup
	/// offering to buy magic stones instead.
	/// </summary>
	void SetItemBuyToMgSt( int nMgSt, int nSel )
	{
		int n = MyInfo.Instance.GetJewel();
		
		// The comparison is inclusive. With 10 jewels a cost of 10 succeeds and leaves 0, while a
		// cost of 12 opens the purchase popup.
		if( nMgSt <= n )
		{
			MyInfo.Instance.UpdateJewel( n - nMgSt );
			StageMain.UpdateJewel();
			
			int n2 = MyInfo.Instance.GetItemCount(nSel);
			MyInfo.Instance.UpdateItemCount( nSel, n2+3 );
			StageMain.UpdateItemCount();
			GameTypeNormalNBlock.UpdateItemCount();
			
			ShowCompletePopup(true);
			
			GameTypeBite.m_IsUpdate = true;
			GameTypeDrop.m_IsUpdate = true;
			GameTypeNormalNBlock.m_IsUpdate = true;
		}
		else
		{
			GameObject Popup = GameObject.Find("Popup");
			
			// iPhone and every platform other than Android use the iOS prefab, and only Android
			// uses the other prefab.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				m_BuyMgStPopup = NGUITools.AddChild(Popup, MyInfo.Instance.GetPopupMgr().m_BuyMagicStonePopupIosPref);
			}
			else if(Application.platform == RuntimePlatform.Android)
			{
				m_BuyMgStPopup = NGUITools.AddChild(Popup, MyInfo.Instance.GetPopupMgr().m_BuyMagicStonePopupPref);
			}
			else
			{
				m_BuyMgStPopup = NGUITools.AddChild(Popup, MyInfo.Instance.GetPopupMgr().m_BuyMagicStonePopupIosPref);
			}
			
			// The buttons are found by name in the whole scene just after the prefab is added. The
			// prefab must contain active objects with exactly these names, or AddComponent is
			// called on null.
			GameObject BtnClose = GameObject.Find("Btn (CloseBuyMagicStone)");
			UIButtonMessage ClosePopupPause = BtnClose.AddComponent<UIButtonMessage>();
			ClosePopupPause.target = gameObject;
			ClosePopupPause.trigger = UIButtonMessage.Trigger.OnClick;
			// UIButtonMessage invokes the method by name on this GameObject, so renaming
			// OnCloseBuyMgSt or OnBuyMgSt breaks the button silently.
			ClosePopupPause.functionName = "OnCloseBuyMgSt";
			
			GameObject BtnOk = GameObject.Find("Btn (BuyMagicStone)-2");
			UIButtonMessage script = BtnOk.AddComponent<UIButtonMessage>();
			script.target = gameObject;
			script.trigger = UIButtonMessage.Trigger.OnClick;
			script.functionName = "OnBuyMgSt";
		}
	}
	
	public void ItemBuyMessage1()
	{
		activity.Call("ItemBuyMessage1",new object[]{"ItemBuyMessage1"});
	
		// Item N maps to ShowCheckBuy(N + 4), so items 1 to 6 give types 5 to 10. The Bite, Drop
		// and Normal variants below keep the same mapping and change only the native method name.
		ShowCheckBuy(5);
	}
	
	public void ItemBuyMessage2()
	{
		activity.Call("ItemBuyMessage2",new object[]{"ItemBuyMessage2"});
		
		ShowCheckBuy(6);
	}
	
	public void ItemBuyMessage3()
	{
		activity.Call("ItemBuyMessage3",new object[]{"ItemBuyMessage3"});
		
		ShowCheckBuy(7);
	}
	
	public void ItemBuyMessage4()
	{
		activity.Call("ItemBuyMessage4",new object[]{"ItemBuyMessage4"});
		
		ShowCheckBuy(8);
	}
	
	public void ItemBuyMessage5()
	{
		activity.Call("ItemBuyMessage5",new object[]{"ItemBuyMessage5"});
		
		ShowCheckBuy(9);
	}
	
	public void ItemBuyMessage6()
	{
		activity.Call("ItemBuyMessage6",new object[]{"ItemBuyMessage6"});
		
		ShowCheckBuy(10);
	}
	
	public void ItemBuyMessageBite1()
	{
		activity.Call("ItemBuyMessageBite1",new object[]{"ItemBuyMessageBite1"});
	
		ShowCheckBuy(5);
	}
	
	public void ItemBuyMessageBite2()
	{
		activity.Call("ItemBuyMessageBite2",new object[]{"ItemBuyMessageBite2"});
		
		ShowCheckBuy(6);
	}
	
	public void ItemBuyMessageBite3()
	{
		activity.Call("ItemBuyMessageBite3",new object[]{"ItemBuyMessageBite3"});
		
		ShowCheckBuy(7);
	}
	
	public void ItemBuyMessageBite4()
	{
		activity.Call("ItemBuyMessageBite4",new object[]{"ItemBuyMessageBite4"});
		
		ShowCheckBuy(8);
	}
	
	public void ItemBuyMessageBite5()
	{
		activity.Call("ItemBuyMessageBite5",new object[]{"ItemBuyMessageBite5"});
		
		ShowCheckBuy(9);
	}
	
	public void ItemBuyMessageBite6()
	{
		activity.Call("ItemBuyMessageBite6",new object[]{"ItemBuyMessageBite6"});
		
		ShowCheckBuy(10);
	}
	
	
	
	public void ItemBuyMessageDrop1()
	{
		activity.Call("ItemBuyMessageDrop1",new object[]{"ItemBuyMessageDrop1"});
	
		ShowCheckBuy(5);
	}
	
	public void ItemBuyMessageDrop2()
	{
		activity.Call("ItemBuyMessageDrop2",new object[]{"ItemBuyMessageDrop2"});
		
		ShowCheckBuy(6);
	}
	
	public void ItemBuyMessageDrop3()
	{
		activity.Call("ItemBuyMessageDrop3",new object[]{"ItemBuyMessageDrop3"});
		
		ShowCheckBuy(7);
	}
	
	public void ItemBuyMessageDrop4()
	{
		activity.Call("ItemBuyMessageDrop4",new object[]{"ItemBuyMessageDrop4"});
		
		ShowCheckBuy(8);
	}
	
	public void ItemBuyMessageDrop5()
	{
		activity.Call("ItemBuyMessageDrop5",new object[]{"ItemBuyMessageDrop5"});
		
		ShowCheckBuy(9);
	}
	
	public void ItemBuyMessageDrop6()
	{
		activity.Call("ItemBuyMessageDrop6",new object[]{"ItemBuyMessageDrop6"});
		
		ShowCheckBuy(10);
	}
	
	
	public void ItemBuyMessageNormal1()
	{
		activity.Call("ItemBuyMessageNormal1",new object[]{"ItemBuyMessageNormal1"});
	
		ShowCheckBuy(5);
	}
	
	public void ItemBuyMessageNormal2()
	{
		activity.Call("ItemBuyMessageNormal2",new object[]{"ItemBuyMessageNormal2"});
		
		ShowCheckBuy(6);
	}
	
	public void ItemBuyMessageNormal3()
	{
		activity.Call("ItemBuyMessageNormal3",new object[]{"ItemBuyMessageNormal3"});
		
		ShowCheckBuy(7);
	}
	
	public void ItemBuyMessageNormal4()
	{
		activity.Call("ItemBuyMessageNormal4",new object[]{"ItemBuyMessageNormal4"});
		
		ShowCheckBuy(8);
	}
	
	public void ItemBuyMessageNormal5()
	{
		activity.Call("ItemBuyMessageNormal5",new object[]{"ItemBuyMessageNormal5"});
		
		ShowCheckBuy(9);
	}
	
	public void ItemBuyMessageNormal6()
	{
		activity.Call("ItemBuyMessageNormal6",new object[]{"ItemBuyMessageNormal6"});
		
		ShowCheckBuy(10);
	}
	
	public void MagicStoneBuyMessage1()
	{
		// Among the magic-stone requests, only MagicStoneBuyMessage2 follows up with ShowCheckBuy
		// (type 0).
		activity.Call("MagicStoneBuyMessage1",new object[]{"MagicStoneBuy"});
	}
	
	public void MagicStoneBuyMessage2()
	{
		activity.Call("MagicStoneBuyMessage2",new object[]{"MagicStoneBuy"});
		
		ShowCheckBuy(0);
	}
	
	public void MagicStoneBuyMessage3()
	{
		activity.Call("MagicStoneBuyMessage3",new object[]{"MagicStoneBuy"});
	}
	
	public void MagicStoneBuyMessage4()
	{
		activity.Call("MagicStoneBuyMessage4",new object[]{"MagicStoneBuy"});
	}
	
	public void MagicStoneBuyMessage5()
	{
		activity.Call("MagicStoneBuyMessage5",new object[]{"MagicStoneBuy"});
	}
	
	public void GiftItem1()
	{
		activity.Call("GiftItem1", new object[]{"GiftItem"});
		
		// Gift items 1 to 3 map to check types 2 to 4.
		ShowCheckBuy(2);
	}
	
	public void GiftItem2()
	{
		activity.Call("GiftItem2", new object[]{"GiftItem"});
		
		ShowCheckBuy(3);
	}
	
	public void GiftItem3()
	{
		activity.Call("GiftItem3", new object[]{"GiftItem"});
		
		ShowCheckBuy(4);
	}
	
	
	public void ShowWaitPopup()
	{
		// New popups are parented under the active object named Popup in the current scene.
		GameObject Popup = GameObject.Find("Popup");

		m_WaitPopup = NGUITools.AddChild(Popup, MyInfo.Instance.GetPopupMgr().m_IosWaitPref);
	}
	
	public void CloseWait()
	{
		NGUITools.Destroy(m_WaitPopup);
	}
	
	public void ShowShareCompletePopup()
	{
		GameObject Popup = GameObject.Find("Popup");
		
		m_CompletePopup = NGUITools.AddChild(Popup, MyInfo.Instance.GetPopupMgr().m_ShareSuccessPopupPref);

		// As in ShowCompletePopup, the OK button is found by name and wired to OnCloseComplete by
		// method name.
		GameObject BtnOk = GameObject.Find("Btn (OK)");
		UIButtonMessage script = BtnOk.AddComponent<UIButtonMessage>();
		script.target = gameObject;
		script.trigger = UIButtonMessage.Trigger.OnClick;
		script.functionName = "OnCloseComplete";
	}
	
	public void ShowCompletePopup( bool IsSuccess )
	{
		GameObject Popup = GameObject.Find("Popup");
		
		// The success prefab or the fail prefab is chosen, and in either case the new instance is
		// stored in m_CompletePopup for OnCloseComplete to destroy.
		if( true == IsSuccess )
		{
			m_CompletePopup = NGUITools.AddChild(Popup, MyInfo.Instance.GetPopupMgr().m_SuccessPopupPref);
		}
		else
		{
			m_CompletePopup = NGUITools.AddChild(Popup, MyInfo.Instance.GetPopupMgr().m_FailPopupPref);
		}
		
		GameObject BtnOk = GameObject.Find("Btn (OK)");
		UIButtonMessage script = BtnOk.AddComponent<UIButtonMessage>();
		script.target = gameObject;
		script.trigger = UIButtonMessage.Trigger.OnClick;
		script.functionName = "OnCloseComplete";
	}
	
	public void OnCloseComplete()
	{
		NGUITools.Destroy(m_CompletePopup);
	}
	
	public void CMSuccessBuyMagicStone2()
	{
		// When the stage screen is loaded, the native method with suffix 2 is called; otherwise
		// the one without a suffix is called. The choice relies on the cache from the last scene
		// load.
		if( null != _StageMain )
		{
			activity.Call("CMSuccessBuyMagicStone2",new object[]{string.Empty});
			
			Debug.Log( "CMSuccessBuyMagicStone2" );
		}
		else
		{
			activity.Call("CMSuccessBuyMagicStone",new object[]{string.Empty});
			
			Debug.Log( "CMSuccessBuyMagicStone" );
		}
		
		

	}
	
	public void CMFailBuyMagicStone()
	{		
		if( null != _StageMain )
		{
			activity.Call("CMFailBuyMagicStone2",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMFailBuyMagicStone",new object[]{string.Empty});
		}
	}
	
	public void CMSuccessBuyCoin2()
	{
		activity.Call("CMSuccessBuyCoin2",new object[]{string.Empty});
	}
	
	public void CMFailBuyCoin()
	{
		activity.Call("CMFailBuyCoin",new object[]{string.Empty});
	}
	
	public void CMSuccessGiftItem1()
	{
		activity.Call("CMSuccessGiftItem1", new object[]{string.Empty});
	}
	
	public void CMFailBuyGiftItem()
	{
		activity.Call("CMFailBuyGiftItem",new object[]{string.Empty});
	}
	
	public void CMSuccessGiftItem2()
	{
		activity.Call("CMSuccessGiftItem2", new object[]{string.Empty});
	}
	
	public void CMSuccessGiftItem3()
	{
		activity.Call("CMSuccessGiftItem3", new object[]{string.Empty});
	}
	
	public void CMSetSaveLife()
	{
		// StageMain is not checked here. Any scene without the Bite or Drop roots, including the
		// stage screen, is routed to the Normal variant.
		if( null != _GameTypeBite )
		{
			activity.Call("CMSetSaveLifeBite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSetSaveLifeDrop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSetSaveLifeNormal",new object[]{string.Empty});
		}
	}
	
	public void CMSaveLifeFail()
	{
		if( null != _GameTypeBite )
		{
			activity.Call("CMSaveLifeFailBite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSaveLifeFailDrop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSaveLifeFailNormal",new object[]{string.Empty});
		}
	}
	
	public void CMSetSaveFirstLife()
	{
		if( null != _GameTypeBite )
		{
			activity.Call("CMSetSaveFirstLifeBite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSetSaveFirstLifeDrop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSetSaveFirstLifeNormal",new object[]{string.Empty});
		}
	}
	
	public void CMSaveFirstLifeFail()
	{
		if( null != _GameTypeBite )
		{
			activity.Call("CMSaveFirstLifeFailBite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSaveFirstLifeFailDrop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSaveFirstLifeFailNormal",new object[]{string.Empty});
		}
	}
	
	public void CMSuccessUpgradeReward()
	{
		activity.Call("CMSuccessUpgradeReward",new object[]{string.Empty});
	}
	
	public void CMFailUpgradeReward()
	{
		activity.Call("CMFailUpgradeReward",new object[]{string.Empty});
	}
	
	public void CMSuccessBuyItem1()
	{
		// Priority is StageMain, then Bite, then Drop, then Normal. For example, a scene holding
		// only GameTypeDrop calls CMSuccessBuyItem1Drop. The other item success and fail methods
		// use the same routing.
		if( null != _StageMain )
		{
			activity.Call("CMSuccessBuyItem1",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMSuccessBuyItem1Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSuccessBuyItem1Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSuccessBuyItem1Normal",new object[]{string.Empty});
		}
	}
	
	public void CMFailBuyItem1()
	{
		if( null != _StageMain )
		{
			// The native method names in the StageMain branch of the fail methods put the digit
			// before Item, so they must be matched exactly on the Java side.
			activity.Call("CMFailBuy1Item",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMFailBuyItem1Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMFailBuyItem1Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMFailBuyItem1Normal",new object[]{string.Empty});
		}
	}
	
	public void CMSuccessBuyItem2()
	{		
		if( null != _StageMain )
		{
			activity.Call("CMSuccessBuyItem2",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMSuccessBuyItem2Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSuccessBuyItem2Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSuccessBuyItem2Normal",new object[]{string.Empty});
		}
	}
	
	public void CMFailBuyItem2()
	{
		if( null != _StageMain )
		{
			activity.Call("CMFailBuy2Item",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMFailBuyItem2Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMFailBuyItem2Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMFailBuyItem2Normal",new object[]{string.Empty});
		}
	}
	
	public void CMSuccessBuyItem3()
	{
		if( null != _StageMain )
		{
			activity.Call("CMSuccessBuyItem3",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMSuccessBuyItem3Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSuccessBuyItem3Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSuccessBuyItem3Normal",new object[]{string.Empty});
		}
	}
	
	public void CMFailBuyItem3()
	{
		if( null != _StageMain )
		{
			activity.Call("CMFailBuy3Item",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMFailBuyItem3Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMFailBuyItem3Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMFailBuyItem3Normal",new object[]{string.Empty});
		}
	}
	
	public void CMSuccessBuyItem4()
	{
		if( null != _StageMain )
		{
			activity.Call("CMSuccessBuyItem4",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMSuccessBuyItem4Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSuccessBuyItem4Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSuccessBuyItem4Normal",new object[]{string.Empty});
		}
	}
	
	public void CMFailBuyItem4()
	{
		if( null != _StageMain )
		{
			activity.Call("CMFailBuy4Item",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMFailBuyItem4Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMFailBuyItem4Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMFailBuyItem4Normal",new object[]{string.Empty});
		}
	}
	
	public void CMSuccessBuyItem5()
	{
		if( null != _StageMain )
		{
			activity.Call("CMSuccessBuyItem5",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMSuccessBuyItem5Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSuccessBuyItem5Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSuccessBuyItem5Normal",new object[]{string.Empty});
		}
	}
	
	public void CMFailBuyItem5()
	{
		if( null != _StageMain )
		{
			activity.Call("CMFailBuy5Item",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMFailBuyItem5Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMFailBuyItem5Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMFailBuyItem5Normal",new object[]{string.Empty});
		}
	}
	
	public void CMSuccessBuyItem6()
	{
		if( null != _StageMain )
		{
			activity.Call("CMSuccessBuyItem6",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMSuccessBuyItem6Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMSuccessBuyItem6Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMSuccessBuyItem6Normal",new object[]{string.Empty});
		}
	}
	
	public void CMFailBuyItem6()
	{
		if( null != _StageMain )
		{
			activity.Call("CMFailBuy6Item",new object[]{string.Empty});
		}
		else if( null != _GameTypeBite )
		{
			activity.Call("CMFailBuyItem6Bite",new object[]{string.Empty});
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("CMFailBuyItem6Drop",new object[]{string.Empty});
		}
		else
		{
			activity.Call("CMFailBuyItem6Normal",new object[]{string.Empty});
		}
	}
	
	public void ShowCheckBuy( int nType )
	{
	}
	
	public void OnCloseCheckBuy2() // 생명구입 취소시에 메세지
	{
		// Refreshes the cached roots before choosing the variant, so the routing follows the
		// current scene even if the last scene-load callback did not run. This also updates the
		// fields used by the CM methods.
		_StageMain = GameObject.Find( "StageMain" );
		_GameTypeBite = GameObject.Find( "GameTypeBite" );
		_GameTypeDrop = GameObject.Find( "GameTypeDrop" );
		
		if( null != _GameTypeBite )
		{
			// Closing the dialog sends the save-life request to the activity again, for the
			// variant matching the current game type.
			activity.Call("SaveLifeBiteMessage",new object[]{"SaveLife"});
			
			Debug.Log( "SaveLifeBiteMessage" );
		}
		else if( null != _GameTypeDrop )
		{
			activity.Call("SaveLifeDropMessage",new object[]{"SaveLife"});
			
			Debug.Log( "SaveLifeDropMessage" );
		}
		else
		{
			activity.Call("SaveLifeNormalMessage",new object[]{"SaveLife"});
			
			Debug.Log( "SaveLifeNormalMessage" );
		}

		
		NGUITools.Destroy(m_CheckBuyPopup);
	}
	
	public void OnCloseCheckBuy()
	{		
		// The three game-type update flags are raised before the dialog is destroyed.
		GameTypeBite.m_IsUpdate = true;
		GameTypeDrop.m_IsUpdate = true;
		GameTypeNormalNBlock.m_IsUpdate = true;
		
		NGUITools.Destroy(m_CheckBuyPopup);
	}
}
