/*
 * Checks NativeHelper's link to the Android host and the billing object. Each request method must
 * make exactly one Android call of its own name. CMBilling's results become fail or success calls
 * that depend on the scene. The host's success messages change the profile and open popups, while
 * refusals show the fail popup a frame later. Calls are read from AndroidJavaObject.Calls, which
 * Play.Start clears, host messages are sent with SendMessage, and analytics are checked in the
 * console output of TalkingDataGA.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// purchase requests, billing, the host's results, share, analytics and popups
public class PurchaseTests
{
	static GameObject Helper() { return NativeHelper.Instance.gameObject; }

	/// <summary>
	/// Sums items 1 to 6, so a test can check how many were granted in all.
	/// </summary>
	static int Items()
	{
		int n = 0;
		for (int i = 1; i <= 6; i++) n += MyInfo.Instance.GetItemCount(i);
		return n;
	}

	[Fact]
	public void EveryRequestMakesOneAndroidCallOfItsName()
	{
		Play.Start();
		// Requests are found by reflection: public instance methods without parameters whose names
		// contain Message or start with GiftItem, plus WechatShare and PhoneCall; there must be
		// 47.
		MethodInfo[] requests = typeof(NativeHelper).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
			.Where(m => m.GetParameters().Length == 0 && (m.Name.Contains("Message") || m.Name.StartsWith("GiftItem") || m.Name == "WechatShare" || m.Name == "PhoneCall"))
			.ToArray();
		Assert.Equal(47, requests.Length);
		int jewels = MyInfo.Instance.GetJewel();
		foreach (MethodInfo request in requests)
		{
			// Clearing before each call lets Assert.Single count only that request's calls.
			AndroidJavaObject.Calls.Clear();
			request.Invoke(NativeHelper.Instance, null);
			Assert.Single(AndroidJavaObject.Calls);
			Assert.StartsWith(request.Name + "(", AndroidJavaObject.Calls[0]);
		}
		// Sending the requests alone must not change the jewels or items.
		Assert.Equal(jewels, MyInfo.Instance.GetJewel());
		Assert.Equal(0, Items());
	}

	[Fact]
	public void BillingAnswersUnpaidToTheFailCallOfTheScreen()
	{
		Play.Start();
		// On the map, code 006 fails as the map's item purchase; inside a stage the same code
		// becomes the stage's Normal call, and codes 012 and 001 map to the life and magic-stone
		// fails.
		CMBilling.Billing("006");
		Assert.Equal(new[] { "CMFailBuy1Item()" }, AndroidJavaObject.Calls);

		Play.Do("stage 1");
		AndroidJavaObject.Calls.Clear();
		Play.Do("click Btn (Start)");
		CMBilling.Billing("006");
		CMBilling.Billing("012");
		CMBilling.Billing("001");
		Assert.Equal(new[] { "CMFailBuyItem1Normal()", "CMSaveLifeFailNormal()", "CMFailBuyMagicStone()" }, AndroidJavaObject.Calls);

		// After losing and going back to Map, code 011 maps to the map's sixth-item fail.
		Play.Do("click Btn (CloseLife)", "key B", "click Btn (CloseLife)", "click Button (Menu)", "wait 0.1");
		AndroidJavaObject.Calls.Clear();
		CMBilling.Billing("011");
		Assert.Equal(new[] { "CMFailBuy6Item()" }, AndroidJavaObject.Calls);
	}

	[Fact]
	public void PaidAndExitAnswersReachTheSuccessCallsAndExit()
	{
		Play.Start();
		GameObject billing = GameObject.Find("CMBillingObj");
		// Results are code|status: status 1 reports a paid purchase and the code picks the success
		// call, while status 3 exits through ExitWithUI with no Android call.
		billing.SendMessage("OnBillingResult", "003|1");
		billing.SendMessage("OnBillingResult", "014|1");
		billing.SendMessage("OnBillingResult", "001|1");
		Assert.Equal(new[] { "CMSuccessGiftItem1()", "CMSuccessUpgradeReward()", "CMSuccessBuyMagicStone2()" }, AndroidJavaObject.Calls);
		AndroidJavaObject.Calls.Clear();
		Assert.Contains("ExitWithUI", Play.Log(() => billing.SendMessage("OnBillingResult", "006|3")));
		Assert.Empty(AndroidJavaObject.Calls);
	}

	[Fact]
	public void HostResultsUpdateTheProfileAndShowThePopup()
	{
		Play.Start();
		// From 5 hearts and 0 jewels, a bought stage adds 5 hearts, 5 jewels and 3 of each of the
		// 6 items (18), then marks the purchase and refreshes the heart label.
		Helper().SendMessage("SuccessBuyStage", "");
		Assert.Equal(10, MyInfo.Instance.GetHeart());
		Assert.Equal(5, MyInfo.Instance.GetJewel());
		Assert.Equal(18, Items());
		Assert.Equal(1, MyInfo.Instance.SaveBuyStage);
		Assert.Equal("10", Play.Label("Label (Heart)"));
		Assert.NotNull(GameObject.Find("Popup (Success)"));
		Play.Do("click Btn (OK)");
		Assert.Null(GameObject.Find("Popup (Success)"));

		// The upgrade reward adds another 18 items, 90 jewels and 9 hearts, and marks the reward
		// as taken.
		Helper().SendMessage("SuccessUpgradeReward", "");
		Assert.Equal(36, Items());
		Assert.Equal(95, MyInfo.Instance.GetJewel());
		Assert.Equal(19, MyInfo.Instance.GetHeart());
		Assert.Equal(1, MyInfo.Instance.SaveUpgradeReward);

		// The magic-stone pack adds 32 jewels, 95 to 127, and updates the label.
		Helper().SendMessage("SuccessBuyMagicStone", "");
		Assert.Equal(127, MyInfo.Instance.GetJewel());
		Assert.Equal("127", Play.Label("Label (Jewel)"));
		Play.Do("click Btn (OK)");

		// the host refuses each request on the next frame
		foreach (string request in new[] { "StageBuyMessage", "UpgradeRewardMessage", "CoinBuyMessage3", "MagicStoneBuyMessage2" })
		{
			// The fail popup is absent on the same frame and present after 0.02 s, and no refusal
			// changes the jewels.
			typeof(NativeHelper).GetMethod(request).Invoke(NativeHelper.Instance, null);
			Assert.Null(GameObject.Find("Popup (Fail)"));
			Play.Do("wait 0.02");
			Assert.NotNull(GameObject.Find("Popup (Fail)"));
			Play.Do("click Btn (OK)");
			Assert.Null(GameObject.Find("Popup (Fail)"));
		}
		Assert.Equal(127, MyInfo.Instance.GetJewel());
	}

	[Fact]
	public void HostResultsInAStageGiveTheItemOrTheLife()
	{
		Board.Open(1);
		// With no item 2 the click opens the buy popup; SuccessBuyItem sent to the stage gives 3
		// of the item and turns updates back on.
		Play.Do("click Item-2");
		GameObject game = GameObject.Find("GameTypeNormalNBlock");
		game.SendMessage("SuccessBuyItem", "");
		Assert.Equal(3, MyInfo.Instance.GetItemCount(2));
		Assert.Equal("3", Play.Label("Label (Item-2)"));
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);

		// the host pays instead of refusing
		Play.Do("click Btn (OK)", "key B");
		GameObject.Find("Btn (Life)").SendMessage("OnClick");
		Assert.Contains("SaveFirstLifeNormalMessage(SaveFirstLife)", AndroidJavaObject.Calls);
		AndroidJavaObject.Answers.Clear();
		// The paid life restores 80% of 108 (86.4, expected as 86), keeps the stage going, sets
		// hearts to 7 and marks the first life as used.
		game.SendMessage("SetSaveLife", "");
		Assert.Equal(86f, GameTypeNormalNBlock.m_fCharHp);
		Assert.False(GameTypeNormalNBlock.m_IsEnd);
		Assert.Equal(7, MyInfo.Instance.GetHeart());
		Assert.Equal(1, MyInfo.Instance.SaveFirstLife);

		// The second loss sends the later-life request and shows the result popup.
		Play.Do("key B", "click Btn (Life)");
		Assert.Contains("SaveLifeNormalMessage(SaveLife)", AndroidJavaObject.Calls);
		Assert.NotNull(GameObject.Find("Popup (Result)"));
	}

	[Fact]
	public void ShareGivesHeartsOnlyWhenOfferedAndTheResultShareButtonOpensItsPopup()
	{
		Play.Start();
		// Without an offer a share gives no hearts; with m_IsShare set it adds 3 and clears the
		// offer.
		Helper().SendMessage("SuccessWechatShare", "");
		Assert.Equal(5, MyInfo.Instance.GetHeart());
		Assert.NotNull(GameObject.Find("Popup (ShareSuccess)"));
		Play.Do("click Btn (OK)");
		MyInfo.Instance.m_IsShare = true;
		Helper().SendMessage("SuccessWechatShare", "");
		Assert.Equal(8, MyInfo.Instance.GetHeart());
		Assert.False(MyInfo.Instance.m_IsShare);

		Board.Open(1);
		// On the result screen, Share opens NoShare until an offer exists; after that it opens the
		// share popup, whose rewards button sends WechatShare.
		Play.Do("key B", "click Btn (CloseLife)", "click Button (Share)");
		Assert.NotNull(GameObject.Find("Popup (NoShare)"));
		Play.Do("click Btn (CloseWNotice)");
		Assert.Null(GameObject.Find("Popup (NoShare)"));
		MyInfo.Instance.m_IsShare = true;
		Play.Do("click Button (Share)");
		Assert.NotNull(GameObject.Find("Popup (Share)"));
		Play.Do("click Button (rewords)");
		Assert.Null(GameObject.Find("Popup (Share)"));
		Assert.Equal("WechatShare(WechatShare)", AndroidJavaObject.Calls.Last());
	}

	[Fact]
	public void AnalyticsEventsReachTalkingDataWithTheirValues()
	{
		Play.Start();
		string text = Play.Log(() =>
		{
			// Each analytics call writes its event to the console: stage and level events, a
			// charge request and success whose order id includes the device id, and a purchase of
			// one item at price 6.
			NativeHelper.Instance.TalkingDataStage(7);
			NativeHelper.Instance.TalkingDataLevel(8);
			NativeHelper.Instance.TalkingDataCharge(6.0);
			NativeHelper.Instance.TalkingDataItem("Item1", 6.0);
		});
		Assert.Contains("OnEvent(StageChange, Time=", text);
		Assert.Contains("Stage=7)", text);
		Assert.Contains("SetLevel(", text);
		Assert.Contains(", 8)", text);
		Assert.Contains("OnChargeRequest(Order" + TalkingDataGA.GetDeviceId(), text);
		Assert.Contains("iap, 6, CH, 6, PT)", text);
		Assert.Contains("OnChargeSuccess(Order", text);
		Assert.Contains("OnPurchase(Item1, 1, 6)", text);
	}

	[Fact]
	public void WaitCompleteMagicStoneAndCheckBuyPopupsClose()
	{
		Play.Start();
		// CloseWait closes the wait popup after a delay, checked after 0.1 s.
		NativeHelper.Instance.ShowWaitPopup();
		Assert.NotNull(GameObject.Find("Popup (Wait)"));
		NativeHelper.Instance.CloseWait();
		Play.Do("wait 0.1");
		Assert.Null(GameObject.Find("Popup (Wait)"));

		// the map's shop: an item for jewels; too few jewels open the magic-stone popup
		MethodInfo buy = typeof(NativeHelper).GetMethod("SetItemBuyToMgSt", BindingFlags.NonPublic | BindingFlags.Instance);
		// SetItemBuyToMgSt is private and called by reflection with 10 and 2; with no jewels it
		// opens the magic-stone popup instead, which can be closed or used to send the magic-stone
		// request.
		buy.Invoke(NativeHelper.Instance, new object[] { 10, 2 });
		Assert.NotNull(GameObject.Find("Popup (BuyMagicStone)"));
		Play.Do("click Btn (CloseBuyMagicStone)");
		Assert.Null(GameObject.Find("Popup (BuyMagicStone)"));
		buy.Invoke(NativeHelper.Instance, new object[] { 10, 2 });
		Play.Do("click Btn (BuyMagicStone)-2");
		Assert.Null(GameObject.Find("Popup (BuyMagicStone)"));
		Assert.Equal("MagicStoneBuyMessage(MagicStoneBuy)", AndroidJavaObject.Calls.Last());
		Play.Do("click Btn (OK)");
		Assert.Null(GameObject.Find("Popup (Fail)"));

		// With 12 jewels the same call takes 10, leaving 2, and the item 2 label shows 3.
		MyInfo.Instance.UpdateJewel(12);
		buy.Invoke(NativeHelper.Instance, new object[] { 10, 2 });
		Assert.Equal(2, MyInfo.Instance.GetJewel());
		Assert.Equal("3", Play.Label("Label (Item-2)"));
		Play.Do("click Btn (OK)");
		Assert.Null(GameObject.Find("Popup (Success)"));

		Board.Open(1);
		Play.Do("click Item-1");
		// Inside a stage, the first close resumes updates and the second sends the SaveLife
		// request.
		NativeHelper.Instance.OnCloseCheckBuy();
		Assert.True(GameTypeNormalNBlock.m_IsUpdate);
		NativeHelper.Instance.OnCloseCheckBuy2();
		Assert.Equal("SaveLifeNormalMessage(SaveLife)", AndroidJavaObject.Calls.Last());
	}
}
