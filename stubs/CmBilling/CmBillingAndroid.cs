// Stand-in for the China Mobile billing SDK (CmBillingAndroid): never bills; every request is answered unpaid (code 2).
using UnityEngine;

public class CmBillingAndroid
{
	static readonly CmBillingAndroid s_Instance = new CmBillingAndroid();
	public static CmBillingAndroid Instance { get { return s_Instance; } }

	public bool musicEnabled = true;

	public bool IsMusicEnabled() { return musicEnabled; }

	// nothing is activated (bought for good) here
	public bool GetActivateFlag(string billingIndex) { return false; }

	// answers "index|2" (not paid) to the named object's named method, as the SDK calls back
	public void DoBilling(bool useSms, bool isRepeated, string billingIndex, string cpParam, string gameObjectName, string methodName)
	{
		Debug.Log("CmBilling DoBilling " + billingIndex);
		GameObject receiver = GameObject.Find(gameObjectName);
		if (receiver != null) receiver.SendMessage(methodName, billingIndex + "|2");
	}

	public void ExitWithUI() { Debug.Log("CmBilling ExitWithUI"); }
}
