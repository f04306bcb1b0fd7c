/*
 * Runs one step of the new-player guide on top of another window. Bind stores the target window
 * and GuideManager's current step, then the BeginGuide coroutine finds the step's control, may
 * pause time, clones the control under this window, points an arrow at it and sets the skip and
 * dim options. Input on the clone is relayed back here to OnClick, OnPress and OnDrag, which
 * decide whether the step's operation happened. The mDone flag keeps the action, LateUpdate, close
 * and skip paths from reporting completion to GuideManager twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 新手引导界面
/// </summary>
public class GuideWnd : BaseWindow
{
	/// <summary>
	/// 完成类型
	/// </summary>
	public enum EDoneType
	{
		/// <summary>
		/// 当前控件被点击一次后，done
		/// </summary>
		ControlAction,

		/// <summary>
		/// 当前控件被销毁后，done
		/// </summary>
		ControlDestroy,

		/// <summary>
		/// 解决没有该控件时一直等待问题
		/// </summary>
		WindowClose
	}

	private NewGuideBase mCurrentGuide;                     // 当前步骤
	private GameObject mWindow;                             // 父级窗口，保持和FindControl的引用一致
	private GameObject mCloneControl;                       // 克隆的当前控件
	private UIButtonMessage mCloneButtonMessage;            // 克隆的当前控件的消息绑定
	private Transform mControl;                             // 当前控件
	private bool mStarted;                                  // 是否完成Start
	private bool mBegined;                                  // 是否开始新手步骤
	/// <summary>
	/// Set before each Close plus Process or Skip call, so a close that fires OnClose or OnDestroy
	/// finds it true and ProcessClosed does not report again.
	/// </summary>
	private bool mDone;                                     // 是否完成新手引导
	private bool mPaused;                                   // 是否暂停时间

	private const float FunctionStayTime = 2.5f;
	private const float FunctionAnimTime = 1.5f;


	/// <summary>
	/// 绑定新手引导界面
	/// </summary>
	public void Bind(GameObject window)
	{
		mWindow = window;
		mCurrentGuide = Singleton<GuideManager>.Instance.CurrentGuide;

		NGUITools.SetActive(transform.Find("Arrow").gameObject, false);
		NGUITools.SetActive(transform.Find("ButtonSkip").gameObject, false);
		NGUITools.SetActive(transform.GetComponent<UISprite>("Frame/Ground").gameObject, false);

		StartCoroutine(BeginGuide());
	}

	private void Start()
	{
		mStarted = true;
		// If BeginGuide has already resolved the control by now, it is made active again.
		if (mControl)
		{
			NGUITools.SetActive(mControl.gameObject, true);
		}
	}

	private void LateUpdate()
	{
		// 防止由于消息执行顺序不同，导致当前引导结束后，下一个引导打开失败(GuideWnd和reward,dialog同级)
		if (mBegined && !mDone)
		{
			// 由于窗口可能被关闭，GuideWnd会被销毁
			if ((mCurrentGuide.DoneType == (int)EDoneType.ControlDestroy && !mControl) ||
				(mCurrentGuide.DoneType == (int)EDoneType.WindowClose && !mWindow))
			{
				// The step counts as finished because its control (ControlDestroy) or its window
				// (WindowClose) is gone; mDone is set first so the close path does not call
				// Process a second time.
				mDone = true;
				Window<GuideWnd>.Close();
				Singleton<GuideManager>.Instance.Process();
			}
		}
	}

	private void ProcessClosed()
	{
		// 回复时间流逝
		if (mPaused)
		{
			mPaused = false;
			// Restores normal speed if this step paused the game and no press has already undone
			// the pause.
			Time.timeScale = 1f;
		}

		// 如果是非完成类型的，仅在完成Start后才会销毁本窗口(要确保control是显示的)
		if (mStarted && !mDone)
		{
			mDone = true;
			Singleton<GuideManager>.Instance.Process();
		}
	}

	/// <summary>
	/// Both OnClose and OnDestroy land in ProcessClosed; mPaused and mDone make the second call do
	/// nothing.
	/// </summary>
	private void OnClose()
	{
		ProcessClosed();
	}

	private void OnDestroy()
	{
		ProcessClosed();
	}

	private Transform FindControl(GameObject window, NewGuideBase guideBase)
	{
		// Resolves the step's Control path under mWindow, so a value such as 'A/B' names a nested
		// child.
		Transform control = mWindow.transform.Find(mCurrentGuide.Control);
		if (!control)
		{
			string rootName = mCurrentGuide.Control;
			string childName = null;

			int index = mCurrentGuide.Control.IndexOf('/');
			if (index > 0)
			{
				rootName = mCurrentGuide.Control.Substring(0, index);
				childName = mCurrentGuide.Control.Substring(index + 1);
			}

			if (control && !string.IsNullOrEmpty(childName))
			{
				control = control.Find(childName);
			}
		}
		return control;
	}

	private IEnumerator BeginGuide()
	{
		// 等一帧，为了在聚焦控件时，窗口信息已经初始化完成
		yield return null;

		// 没有绑定控件时，自动完成当前新手引导
		if (string.IsNullOrEmpty(mCurrentGuide.Control))
		{
			Window<GuideWnd>.Close();
			yield break;
		}

		// 执行当前引导的初始化方法
		if (!string.IsNullOrEmpty(mCurrentGuide.SendMessage) && mWindow)
		{
			mWindow.SendMessage(mCurrentGuide.SendMessage, mCurrentGuide,
				SendMessageOptions.DontRequireReceiver);
		}

		// 执行初始化方法可能等引起child层结构变化，重新查找一次
		if (mWindow)
		{
			FindControl(mWindow, mCurrentGuide);
		}

		// 等待控制消息结束(某些界面的打开需要时间)
		yield return new WaitForSeconds(mCurrentGuide.Delay * Time.timeScale * 0.001f);

		// 暂停游戏
		mPaused = (mCurrentGuide.Pause != 0);
		// The pause is checked only after the Delay wait, which lasts Delay × timeScale × 0.001
		// seconds (500 at timeScale 1 gives 0.5 s); the first press on the clone or ProcessClosed
		// lifts it.
		if (mPaused)
		{
			Time.timeScale = 0f;
		}

		// A missing window or control sends the whole guide to GuideManager.Skip rather than
		// leaving this step waiting.
		mControl = mWindow ? FindControl(mWindow, mCurrentGuide) : null;
		if (!mControl)
		{
			// 继续后续引导
			Debug.LogError(string.Format("Can not find control in guide: id={0} step={1} control={2}", mCurrentGuide.ID, mCurrentGuide.Step, mCurrentGuide.Control));
			OnSkipClicked(null);
			Window<GuideWnd>.Close();
			yield break;
		}

		// From here on, LateUpdate can finish the step through its ControlDestroy and WindowClose
		// checks.
		mBegined = true;

		// 显示引导控件
		mControl.gameObject.SetActive(true);

		// 克隆一个控件
		mCloneControl = Instantiate(mControl.gameObject);

		// UIToggle有额外消息，需要去除(后续自动加一个UIForwardEvents消息组件中)
		UIToggle toggle = mCloneControl.GetComponent<UIToggle>();
		if(toggle)
			Destroy(toggle);

		// 克隆Transform克隆
		Transform cloneTransform = mCloneControl.transform;

		// 控件的中心点
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(WindowRoot.Instance.UI.transform, mControl);
		// Parenting the clone under the original first copies the original's local pose; the later
		// parent change to this window keeps the world pose, so the clone lands on top of the
		// original.
		cloneTransform.parent = mControl.parent;
		cloneTransform.localPosition = mControl.localPosition;
		cloneTransform.localRotation = mControl.localRotation;
		cloneTransform.localScale = mControl.localScale;
		cloneTransform.parent = transform;

		// 有的控件没有pos
		if (bounds.center == Vector3.zero)
		{
			// Fallback when the widget bounds come back centred at the origin: a 100×100 box
			// around the clone's local position.
			bounds.center = cloneTransform.localPosition;
			bounds.size = new Vector3(100f, 100f, 1f);
		}

		// 屏幕矩形
		Camera uiCamera = NGUITools.FindInParents<Camera>(mControl);
		Rect cameraRect = uiCamera.pixelRect;

		// 控件的中心点
		Vector3 curScreenPoint = uiCamera.WorldToScreenPoint(transform.TransformPoint(bounds.center));
		Vector3 minScreenPoint = uiCamera.WorldToScreenPoint(transform.TransformPoint(bounds.min));
		Vector3 maxScreenPoint = uiCamera.WorldToScreenPoint(transform.TransformPoint(bounds.max));
		// The step is skipped only when the center, min and max all fall outside the camera's
		// pixel rectangle; one visible point is enough to go on.
		if (!cameraRect.Contains(curScreenPoint) && !cameraRect.Contains(minScreenPoint) && !cameraRect.Contains(maxScreenPoint))
		{
			Debug.LogError(string.Format("The control is outside screen: id={0} step={1} control={2}", mCurrentGuide.ID, mCurrentGuide.Step, mCurrentGuide.Control));
			OnSkipClicked(null);
			Window<GuideWnd>.Close();
			yield break;
		}

		// 取消克隆控件上的消息监听
		mCloneButtonMessage = mCloneControl.GetComponent<UIButtonMessage>();
		if (mCloneButtonMessage)
		{
			// The clone's own button handler is muted; OnControlAction resends that message with
			// the real control as the argument.
			mCloneButtonMessage.enabled = false;
		}

		// 附加自定义消息监听
		UIForwardEvents buttonMessage = mCloneControl.AddComponent<UIForwardEvents>();
		// Relays the clone's click, drag and press events to this object's OnClick, OnDrag and
		// OnPress.
		buttonMessage.target = this.gameObject;
		buttonMessage.onClick = true;
		buttonMessage.onDrag = true;
		buttonMessage.onPress = true;

		// uibutton按钮捕获事件
		UIButton uiButton = mCloneControl.GetComponent<UIButton>();
		if (uiButton && !uiButton.isEnabled)
		{
			// Enables the clone so it reacts to input even when the real control is disabled.
			uiButton.isEnabled = true;
		}

		// 显示引导箭头
		Transform arrowRoot = this.transform.Find("Arrow");
		arrowRoot.gameObject.SetActive(true);

		// The arrow child is picked by the step's Arrow number; its local offset decides which
		// edge of the control the arrow root moves to.
		Transform childNode = arrowRoot.Find(string.Format("Arrow{0}", mCurrentGuide.Arrow));
		if (childNode)
		{
			NGUITools.SetActive(childNode.gameObject, true);

			// 按控件的位置和大小算出箭头出现的位置
			Vector3 toPos = childNode.localPosition;
			Vector3 itemPos = bounds.center;
			if (mCurrentGuide.NoMove == 0)
			{
				// Worked case: the child is at (-80, 20), the bounds are centred on (0, 0) with
				// size (200, 60). |x| is larger and x is negative, so the root moves to (-100, 0),
				// the left edge. A non-zero NoMove keeps the center.
				if (Mathf.Abs(toPos.x) > Mathf.Abs(toPos.y))
				{
					if (toPos.x > 0)
					{
						itemPos.x += bounds.size.x * 0.5f;
					}
					else
					{
						itemPos.x -= bounds.size.x * 0.5f;
					}
				}
				else
				{
					if (toPos.y > 0)
					{
						itemPos.y += bounds.size.y * 0.5f;
					}
					else
					{
						itemPos.y -= bounds.size.y * 0.5f;
					}
				}
			}

			arrowRoot.localPosition = itemPos;

			// 箭头文本
			UILabel label = childNode.GetComponentInChildren<UILabel>();
			if (label)
			{
				label.text = Localization.Get(mCurrentGuide.Text);
			}
		}

		// 隐藏其他箭头
		for (int i = 0; i < arrowRoot.childCount; i++)
		{
			// Every other arrow variant is destroyed; with no matching child, all of them go.
			Transform child = arrowRoot.GetChild(i);
			if (child != childNode)
			{
				Destroy(child.gameObject);
			}
		}

		// 显示跳过按钮
		transform.Find("ButtonSkip").gameObject.SetActive(mCurrentGuide.NoSkip == 0);

		// 显示灰色的底
		NGUITools.SetActive(transform.GetComponent<UISprite>("Frame/Ground").gameObject, mCurrentGuide.HideBG == 0);

		// 经过多少时间，自动关闭
		if (mCurrentGuide.KeepTime > 0)
		{
			// KeepTime is in thousandths of a second: 3000 destroys this window after 3 s, and
			// OnDestroy then finishes the step through ProcessClosed.
			Destroy(gameObject, mCurrentGuide.KeepTime * 0.001f);
		}
	}

	private void OnClick()
	{
		// 状态切换按钮被点击检测
		UIToggle uitoggle = mControl ? mControl.GetComponent<UIToggle>() : null;
		if (uitoggle && uitoggle.enabled)
		{
			uitoggle.value = !uitoggle.value;
		}

		// 按钮动画播放检测
		UIPlayTween uiplaytween = mControl ? mControl.GetComponent<UIPlayTween>() : null;
		if (uiplaytween && uiplaytween.enabled)
		{
			uiplaytween.Play(true);
		}

		// 完成控制切换按钮UIToggle, 普通按钮UIButton, 动画按钮UIPlayTween
		if (string.IsNullOrEmpty(mCurrentGuide.Operation) || mCurrentGuide.Operation == "OnClick")
		{
			// An empty Operation counts as OnClick.
			OnControlAction();
		}
	}

	private void OnPress(bool pressed)
	{
		// 引导暂停下，恢复游戏
		if (mPaused)
		{
			Time.timeScale = 1f;
			mPaused = false;
		}

		// && binds tighter than ||, so an OnPress step completes on press-down and an OnRelease
		// step on release.
		if (pressed && mCurrentGuide.Operation == "OnPress" ||
			!pressed && mCurrentGuide.Operation == "OnRelease")
		{
			OnControlAction();
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (mCurrentGuide.Operation == "OnDrag")
		{
			OnControlAction();
		}
	}

	private void OnControlAction()
	{
		// 改变状态，解决首次按钮还有延时
		if (!mDone && mCurrentGuide.DoneType == (int)EDoneType.ControlAction)
		{
			// Only ControlAction steps finish here; steps of other done types still get the button
			// message below.
			mDone = true;
			Window<GuideWnd>.Close();
			Singleton<GuideManager>.Instance.Process();
		}

		// 执行按钮消息
		if (mCloneButtonMessage && mCloneButtonMessage.target)
		{
			// Sends the original button's function to its target with the real control as the
			// argument, so the underlying window acts as if its own button was clicked.
			mCloneButtonMessage.target.SendMessage(mCloneButtonMessage.functionName, mControl ? mControl.gameObject : null, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnSkipClicked(GameObject go)
	{
		// BeginGuide's failure paths call this with null. It ends the guide through
		// GuideManager.Skip instead of Process, and mDone stops ProcessClosed from also
		// processing.
		mDone = true;
		Window<GuideWnd>.Close();
		Singleton<GuideManager>.Instance.Skip();
	}
}
