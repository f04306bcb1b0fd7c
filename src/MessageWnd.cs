/*
 * A confirm/cancel dialog. The SetMessage overloads localize title and content keys, optionally
 * format the content with arguments, and choose which buttons show. Each button runs its optional
 * handler before closing the window.
 */
using UnityEngine;

public class MessageWnd : BaseWindow
{
    private UILabel mLabelTitle;
    private UILabel mLabelContent;
    private Transform mButtonConfirm;
    private Transform mButtonCancel;
    public delegate void OnClickConfirmHandler();
    public OnClickConfirmHandler ConfirmHandler;
    public delegate void OnClickCancleHandler();
    public OnClickCancleHandler CancleHandler;

    private void Awake()
    {
        mLabelTitle = transform.GetComponent<UILabel>("AnchorCenter/LabelTitle");
        mLabelContent = transform.GetComponent<UILabel>("AnchorCenter/LabelContent");
        mButtonConfirm = transform.Find("AnchorCenter/ItemGrid/ButtonConfirm");
        mButtonCancel = transform.Find("AnchorCenter/ItemGrid/ButtonCancel");
    }

    public void SetMessage(string content)
    {
        mLabelContent.text = Localization.Get(content);
        // A call with only string arguments binds to these non-params overloads, which reset the
        // style to OK_CANCEL.
        SetWindowStyle(EMessageStyle.OK_CANCEL);
    }

	public void SetMessage(string title, string content)
	{
        mLabelTitle.text = Localization.Get(title);
        mLabelContent.text = Localization.Get(content);
        SetWindowStyle(EMessageStyle.OK_CANCEL);
	}

	public void SetMessage(string content, EMessageStyle style)
	{
		mLabelContent.text = Localization.Get(content);
		SetWindowStyle(style);
	}

	public void SetMessage(string title, string content, EMessageStyle style)
	{
		mLabelTitle.text = Localization.Get(title);
		mLabelContent.text = Localization.Get(content);
		SetWindowStyle(style);
	}

    public void SetMessage(string content, params object[] args)
    {
        // The localized text is the format string: "Cost {0}" with args 50 gives "Cost 50". The
        // params overloads without a style leave the buttons as they are.
        mLabelContent.text = string.Format(Localization.Get(content), args);
    }

    public void SetMessage(string title, string content, params object[] args)
    {
        mLabelTitle.text = Localization.Get(title);
        mLabelContent.text = string.Format(Localization.Get(content), args);
    }

    public void SetMessage(string content, EMessageStyle style, params object[] args)
    {
        mLabelContent.text = string.Format(Localization.Get(content), args);
        SetWindowStyle(style);
    }

    public void SetMessage(string title, string content, EMessageStyle style, params object[] args)
    {
        mLabelTitle.text = Localization.Get(title);
        mLabelContent.text = string.Format(Localization.Get(content), args);
        SetWindowStyle(style);
    }


    /// <summary>
    /// OK_CANCEL shows both buttons; OK only hides cancel and CANCLE only hides confirm, so the
    /// other button keeps its current state.
    /// </summary>
    private void SetWindowStyle(EMessageStyle style)
    {
        switch (style)
        {
            case EMessageStyle.OK_CANCEL:
                NGUITools.SetActive(mButtonConfirm.gameObject, true);
                NGUITools.SetActive(mButtonCancel.gameObject, true);
                break;
            case EMessageStyle.OK:
                NGUITools.SetActive(mButtonCancel.gameObject, false);
                break;
            case EMessageStyle.CANCLE:
                NGUITools.SetActive(mButtonConfirm.gameObject, false);
                break;
        }
    }

    public void OnClickButtonConfirm()
    {
        if (ConfirmHandler != null)
        {
            // The handler runs while this window is still Window<MessageWnd>.Instance; the close
            // comes after.
            ConfirmHandler();
        }

        Window<MessageWnd>.Close();
    }

    public void OnClickButtonCancle()
    {
        if (CancleHandler != null)
        {
            CancleHandler();
        }

		Window<MessageWnd>.Close();
    }

}
