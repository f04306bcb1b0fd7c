/// <summary>
/// Shows the localized "ui_loading" tip in the bottom label when the window starts.
/// </summary>
public class LoadingWnd : BaseWindow
{
	private UILabel mLabelTip;

	private void Awake()
	{
		mLabelTip = transform.GetComponent<UILabel>("AnchorBottom/LabelTip");
	}

	private void Start()
	{
		ShowTip();
	}

	private void ShowTip()
	{
		mLabelTip.text = Localization.Get("ui_loading");
	}
}
