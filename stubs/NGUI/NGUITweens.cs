// Stand-in for NGUI: UITweener (a factor running 0 -> 1, or back, over its duration while enabled;
// it moves nothing itself), UIPlayTween (plays the tweeners on its object) and TypewriterEffect
// (reveals its UILabel's text a few characters at a time).
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float mFactor;
	float mDirection = 1f;

	public float tweenFactor { get { return mFactor; } }

	public void ResetToBeginning()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	// Advances on unscaled time while enabled; reaching the end stops the tweener.
	void Update()
	{
		mFactor += (duration > 0f ? Time.unscaledDeltaTime / duration : 1f) * mDirection;
		if (mFactor >= 1f && mDirection > 0f || mFactor <= 0f && mDirection < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			enabled = false;
		}
	}
}

public class UIPlayTween : MonoBehaviour
{
	public void Play(bool forward)
	{
		foreach (UITweener tween in GetComponents<UITweener>())
			tween.Play(forward);
	}
}

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	UILabel mLabel;
	string mFullText = "";
	float mShown;
	bool mActive;

	public bool isActive { get { return mActive; } }

	// Starts revealing the label's current text from nothing.
	public void ResetToBeginning()
	{
		mLabel = GetComponent<UILabel>();
		if (mLabel == null) return;
		mFullText = mLabel.text ?? "";
		mShown = 0f;
		mActive = true;
		mLabel.text = "";
	}

	// Shows the whole text at once.
	public void Finish()
	{
		if (!mActive) return;
		mActive = false;
		if (mLabel != null) mLabel.text = mFullText;
	}

	// Unscaled time: the dialogue window stops game time while it types.
	void Update()
	{
		if (!mActive || mLabel == null) return;
		mShown += charsPerSecond * Time.unscaledDeltaTime;
		// Counts visible characters only: a colour tag such as [ff0000] or [-] comes out whole.
		int end = 0, visible = (int)mShown;
		while (end < mFullText.Length)
		{
			int close = mFullText[end] == '[' ? mFullText.IndexOf(']', end) : -1;
			if (close > end && close - end <= 9) { end = close + 1; continue; }
			if (visible-- <= 0) break;
			end++;
		}
		if (end >= mFullText.Length) Finish();
		else mLabel.text = mFullText.Substring(0, end);
	}
}
