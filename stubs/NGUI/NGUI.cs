// Stand-in for the NGUI user-interface library: widgets, button messages, tweens and NGUITools, called members only.
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	public static int RandomRange(int min, int max) { return Random.Range(min, max + 1); }

	// a copy of the prefab, with its children and components, under parent
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return ((GameObject)Object.Instantiate(prefab)).Parented(parent);
	}

	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	static GameObject Parented(this GameObject go, GameObject parent)
	{
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}
}

public class UIWidget : MonoBehaviour
{
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIImageButton : MonoBehaviour
{
	public bool isEnabled = true;
}

// sends functionName, with its own object, to target (itself when none) on a click or a press
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick() { if (trigger == Trigger.OnClick) Send(); }

	void OnPress(bool isPressed) { if (isPressed && trigger == Trigger.OnPress) Send(); }

	void Send()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject);
	}
}

// plays when added or enabled; after duration sends callWhenFinished to eventReceiver
public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float m_Time;
	bool m_Finished;

	void Update()
	{
		if (m_Finished) return;
		m_Time += Time.deltaTime;
		if (m_Time < duration) return;
		m_Finished = true;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this);
	}
}

public class TweenScale : UITweener
{
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;
}
