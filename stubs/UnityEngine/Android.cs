// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): records each call and its arguments, nothing more.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<string> Calls = new List<string>();
		readonly string m_Name;

		public AndroidJavaObject(string name) { m_Name = name; }

		public void Call(string methodName, params object[] args)
		{
			string call = methodName + "(" + string.Join(", ", args) + ")";
			Calls.Add(call);
			Debug.Log("Android " + m_Name + "." + call);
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
