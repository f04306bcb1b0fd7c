/*
 * A dialogue window that freezes game time while enabled and steps through a TalkBase's lines with
 * a typewriter effect. The next button first finishes the line being typed, then advances. After
 * the last line it asks the server to complete the quest, closing on success and showing ErrorWnd
 * otherwise.
 */
using ProtoBuf;
using DG.Tweening;

public class TalkWnd : BaseWindow
{
	private UILabel mName;
	private UILabel mText;
	private UISprite mSpriteIcon;
	private TypewriterEffect mEffect;
	private TalkBase mTalkBase;
	private int mIndex;
	private static MainScript.OnResponse mw = null;

	public void Bind(TalkBase talkBase)
	{
		mTalkBase = talkBase;
		Effect();
	}

	private void Awake()
	{
		mName = transform.GetComponent<UILabel>("AnchorBottomLeft/LabelName");
		mText = transform.GetComponent<UILabel>("AnchorBottomLeft/LabelText");
		mSpriteIcon = transform.GetComponent<UISprite>("AnchorBottomLeft/SpriteIcon");
		mEffect = mText.GetComponent<TypewriterEffect>();
	}

	private void OnEnable()
	{
		// Sets timeScale to 0 on enable and to 1 on disable, whatever value it held before.
		UnityEngine.Time.timeScale = 0f;
	}

	private void OnDisable()
	{
		UnityEngine.Time.timeScale = 1f;
	}

	private void OnClickButtonNext()
	{
		// The first press only completes the current line; the next press advances.
		if (mEffect.isActive)
		{
			mEffect.Finish();
			return;
		}

		Effect();
	}

	private void Effect()
	{
        if (mIndex >= mTalkBase.Text.Length)
        {
            GlobalScript.ShowLoadingStart();
            Singleton<PlayerDataManager>.Instance.Register(EOpCode.RequestComplteQuestCmd, new RequestComplteQuestCmd(mTalkBase.QuestID), (string err) =>
                 {
                     GlobalScript.ShowLoadingEnd();
                     if (!string.IsNullOrEmpty(err))
                     {
                         Window<ErrorWnd>.Open().SetMessage(err);
                     }
                     else
                     {
						 Window<TalkWnd>.Close();
                     }
                 });

			return;
        }		

		// "0" stands for the player's own name, and in Icon the player's own icon.
		if (mTalkBase.Name[mIndex] != "0")
		{
			mName.text = mTalkBase.Name[mIndex];
		}
		else
		{
			mName.text = Singleton<PlayerDataManager>.Instance.UserAttrib.Name;
		}

		mText.text = mTalkBase.Text[mIndex];

		if (mTalkBase.Icon[mIndex] != "0")
		{
			mSpriteIcon.spriteName = mTalkBase.Icon[mIndex];
		}
		else
		{
			mSpriteIcon.spriteName = Singleton<PlayerDataManager>.Instance.UserAttrib.Icon;
		}

		mEffect.ResetToBeginning();
		// The index advances after the line is shown, so it always points at the next line.
		mIndex++;
	}
}
