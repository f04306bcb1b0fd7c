// Stand-in for NGUI: event plumbing. UICamera marks the camera that renders the UI;
// UIButtonMessage turns a click into a message to a target; UIForwardEvents passes clicks,
// presses and drags on to another object.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> sList = new List<UICamera>();

	// The Camera on the object of the first enabled UICamera, or null.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera uiCamera in sList)
			{
				Camera cam;
				if (uiCamera != null && uiCamera.enabled && uiCamera.gameObject.TryGetComponent<Camera>(out cam))
					return cam;
			}
			return null;
		}
	}

	void OnEnable()
	{
		sList.Add(this);
	}

	void OnDisable()
	{
		sList.Remove(this);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// Sends functionName to target with this object as the argument.
	void OnClick()
	{
		if (enabled && target != null && !string.IsNullOrEmpty(functionName))
			target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onClick;
	public bool onDrag;
	public bool onPress;

	void OnClick()
	{
		if (onClick && target != null) target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	void OnPress(bool pressed)
	{
		if (onPress && target != null) target.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag && target != null) target.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}
}
