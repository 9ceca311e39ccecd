// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): records each call and its arguments, and answers a purchase request that has a receiver in the game unpaid, on the next frame, as the host's UnitySendMessage would.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();
		// the host's answers still to be sent: receiving object and method; a test may take one away before the next frame
		public static readonly List<string[]> Answers = new List<string[]>();
		// the game's receiver for a refused payment, by request (its numbered forms share it)
		static readonly Dictionary<string, string[]> s_Refusals = new Dictionary<string, string[]>
		{
			{ "ItemBuyMessageNormal", new[] { "GameTypeNormalNBlock", "FailBuyItem" } },
			{ "SaveFirstLifeNormalMessage", new[] { "GameTypeNormalNBlock", "SaveLifeFail" } },
			{ "SaveLifeNormalMessage", new[] { "GameTypeNormalNBlock", "SaveLifeFail" } },
			{ "StageBuyMessage", new[] { "NativeHelper", "FailBuyStage" } },
			{ "UpgradeRewardMessage", new[] { "NativeHelper", "FailUpgradeReward" } },
			{ "MagicStoneBuyMessage", new[] { "NativeHelper", "FailBuyMagicStone" } },
			{ "CoinBuyMessage", new[] { "NativeHelper", "FailBuyCoin" } },
			{ "WechatShare", new[] { "NativeHelper", "FailWechatShare" } },
		};
		readonly string m_Name;

		public AndroidJavaObject(string name) { m_Name = name; }

		public void Call(string methodName, params object[] args)
		{
			string call = methodName + "(" + string.Join(", ", args) + ")";
			Calls.Add(call);
			Debug.Log("Android " + m_Name + "." + call);
			string[] refusal;
			if (s_Refusals.TryGetValue(methodName.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9'), out refusal)) Answers.Add(refusal);
		}

		// UnitySendMessage: each answer goes to the active object of that name
		internal static void SendAnswers()
		{
			foreach (string[] answer in Answers.ToArray())
			{
				Answers.Remove(answer);
				GameObject receiver = GameObject.Find(answer[0]);
				if (receiver != null) receiver.SendMessage(answer[1], string.Empty);
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string m_ClassName;

		public AndroidJavaClass(string className) : base(className) { m_ClassName = className; }

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			return (T)new AndroidJavaObject(m_ClassName + "." + fieldName);
		}
	}
}
