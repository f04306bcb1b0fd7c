/*
 * Two toggles for sound and music, set from the current volumes on Start and on every reopen;
 * sound switches NGUITools.soundVolume between 1 and 0, and music sets the background music volume
 * to 0.35 or 0 through MainScript.
 */
using UnityEngine;
using LitJson;

public class GameSettingWnd : BaseWindow
{
	UIToggle mToggleSound;
	UIToggle mToggleMusic;

	private void Awake()
	{
		mToggleSound = transform.GetComponent<UIToggle>("AnchorCenter/ToggleSound");
		mToggleMusic = transform.GetComponent<UIToggle>("AnchorCenter/ToggleMusic");
	}

	public void SetParent(Transform t)
	{
		transform.parent = t;
	}

	public override void OnWindowReopen()
	{
		base.OnWindowReopen();
		Init();
	}

	void Start()
	{
		Init();
	}

	private void Init()
	{
		// The sound toggle reads the live NGUI volume, while the music toggle reads the saved
		// SoundVolume attribute.
		mToggleSound.value = NGUITools.soundVolume > 0f;
		mToggleMusic.value = PlayerDataManager.Instance.UserAttrib.SoundVolume > 0;
	}

	private void OnClickToggleSound(GameObject sender)
	{
		Debug.Log("mToggleSound.value=" + mToggleSound.value);
		if(mToggleSound.value)
		{
			NGUITools.soundVolume = 1;
		}
		else
		{
			NGUITools.soundVolume = 0;
		}
	}

	private void OnClickToggleMusic(GameObject sender)
	{
		Debug.Log("mToggleMusic.value=" + mToggleMusic.value);
		if(mToggleMusic.value)
		{
			MainScript.Instance.SetBackgroundMusicVolume(0.35f);
		}
		else
		{
			MainScript.Instance.SetBackgroundMusicVolume(0f);
		}
	}

	private void OnClickButtonClose(GameObject sender)
	{
		Window<GameSettingWnd>.Close();
	}
}
