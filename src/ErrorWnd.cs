/*
 * Shows a localized message and, on confirm, runs an optional callback before closing itself.
 */
using UnityEngine;

public class ErrorWnd : BaseWindow
{
    public delegate void OnClickConfirmHandler();
    public OnClickConfirmHandler ConfirmHandler;

    private UILabel mLabelContent;

    private void Awake()
    {
        mLabelContent = transform.GetComponent<UILabel>("AnchorCenter/LabelContent");
    }

    public void SetMessage(string content)
    {
        mLabelContent.text = Localization.Get(content, true);
    }

    public void SetMessage(string content, params object[] args)
    {
        // The localized text is the format string, so its placeholders take args in order.
        mLabelContent.text = string.Format(Localization.Get(content, true), args);
    }

    public void OnClickButtonConfirm()
    {
        // The handler runs first, and the window then closes whether or not a handler is set.
        if (ConfirmHandler != null)
        {
            ConfirmHandler();
        }
        Window<ErrorWnd>.Close();
    }
}
