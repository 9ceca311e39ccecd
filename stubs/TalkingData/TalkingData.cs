// Stand-in for the TalkingData game-analytics SDK: logs each event it is given, with its values.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Calls here only write to the log and send nothing. GetDeviceId gives a new random id on each run
/// rather than the device's own id, as the SDK does.
/// </summary>
public static class TalkingDataGA
{
	static readonly string s_DeviceId = Guid.NewGuid().ToString("N");

	public static void OnStart(string appId, string channelId) { Log("OnStart", appId, channelId); }

	public static string GetDeviceId() { return s_DeviceId; }

	public static void OnEvent(string actionId, Dictionary<string, object> parameters)
	{
		Log("OnEvent", actionId, string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
	}

	internal static void Log(string name, params object[] values)
	{
		Debug.Log("TalkingData " + name + "(" + string.Join(", ", values) + ")");
	}
}

public class TDGAAccount
{
	readonly string m_AccountId;
	TDGAAccount(string accountId) { m_AccountId = accountId; }

	public static TDGAAccount SetAccount(string accountId)
	{
		TalkingDataGA.Log("SetAccount", accountId);
		return new TDGAAccount(accountId);
	}

	public void SetLevel(int level) { TalkingDataGA.Log("SetLevel", m_AccountId, level); }
}

public static class TDGAItem
{
	public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
	{
		TalkingDataGA.Log("OnPurchase", item, itemNumber, priceInVirtualCurrency);
	}
}

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{
		TalkingDataGA.Log("OnChargeRequest", orderId, iapId, currencyAmount, currencyType, virtualCurrencyAmount, paymentType);
	}

	public static void OnChargeSuccess(string orderId) { TalkingDataGA.Log("OnChargeSuccess", orderId); }
}
