using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 窗口管理
/// </summary>
/// <typeparam name="T"></typeparam>
public class Window<T> where T : BaseWindow
{
	private static T mInstance;
	
	/// <summary>
	/// 窗口关闭事件(关闭时执行完消息再回调)
	/// </summary>
	public static Action OnClose = null;
	
	/// <summary>
	/// 窗口对象(static)
	/// </summary>
	public static T Instance
	{
		get
		{
			return mInstance;
		}
	}

	/// <summary>
	/// 窗口是否存在(static)
	/// </summary>
	public static bool Exist
	{
		get
		{
			return mInstance != null;
		}
	}

	/// <summary>
	/// 打开窗口
    /// </summary>
    public static T Open()
    {
        return OpenWindow();
    }

    /// <summary>
    /// 打开窗口
    /// </summary>
    public static T Open(Action handler)
    {
        // Replaces any handler set earlier for this window type; the handler lives in a static
        // shared by every instance of T.
        OnClose = handler;
        return OpenWindow();
	}

	/// <summary>
	/// 打开窗口
	/// </summary>
	public static T OpenWindow()
	{
		// The prefab is loaded from Resources under the class name, so the prefab name must match
		// the type name exactly.
		string name = typeof(T).ToString();		
		GameObject prefab = Resources.Load<GameObject>(name);
		if (!prefab)
		{
			Debug.LogErrorFormat("Window: 找不到预设体[{0}]", name);
			return null;
		}

		// Only one instance per type: a second Open destroys the first without running
		// OnWindowClose.
		if (mInstance)
		{
			if (WindowRoot.Instance.BaseWindows.Contains(mInstance))
			{
				WindowRoot.Instance.BaseWindows.Remove(mInstance);
			}

			NGUITools.Destroy(mInstance.gameObject);
		}

		GameObject go = WindowRoot.Instance.UI.AddChild(prefab);
		if (go == null)
		{
			return null;
		}

		mInstance = go.GetComponent<T>();
		if (mInstance == null)
		{
			mInstance = go.AddComponent<T>();
		}

		if (!WindowRoot.Instance.BaseWindows.Contains(mInstance))
		{
			WindowRoot.Instance.BaseWindows.Add(mInstance);
		}

        Singleton<GuideManager>.Instance.OnWindowOpen(go, name);
        mInstance.OnWindowOpen();
        return mInstance;
	}

	/// <summary>
	/// 关闭窗口
	/// </summary>	
	public static void Close()
	{
		if (mInstance == null)
		{
			return;
		}

		if (WindowRoot.Instance.BaseWindows.Contains(mInstance))
		{
			WindowRoot.Instance.BaseWindows.Remove(mInstance);
		}

		// The instance and the handler are cleared before OnClose runs, so the callback can open
		// this window type again with a handler of its own.
		mInstance.OnWindowClose();
		mInstance = null;
		Action onClose = OnClose;
		OnClose = null;
		if (onClose != null)
		{
			onClose();
		}
	}

	/// <summary>
	/// 显示窗口
	/// </summary>
	public static void Show()
	{
		if (mInstance == null)
		{
			return;
		}

		NGUITools.SetActive(mInstance.gameObject, true);

        Singleton<GuideManager>.Instance.OnWindowOpen(mInstance.gameObject, mInstance.name);
    }

	/// <summary>
	/// 隐藏窗口
	/// </summary>
	public static void Hide()
	{
		if (mInstance == null)
		{
			return;
		}

		NGUITools.SetActive(mInstance.gameObject, false);
	}

	/// <summary>
	/// 关闭所有窗口
	/// </summary>
	public static void CloseAll()
	{
		// Destroys windows without resetting any Window<T>.mInstance; Exist can still be true
		// until the object is actually destroyed.
		foreach (BaseWindow window in WindowRoot.Instance.BaseWindows)
		{
			window.SendMessage("OnClose", SendMessageOptions.DontRequireReceiver);
            NGUITools.Destroy(window.gameObject);
		}
		WindowRoot.Instance.BaseWindows.Clear();
	}
	
    /// <summary>
    /// 释放所有资源
    /// </summary>
	public static void ResourcesAll()
	{
		foreach (BaseWindow window in WindowRoot.Instance.BaseWindows)
		{
			window.OnWindowResources();
		}
	}
}
