/*
 * Runs the main menu screen: it shows the player's level, experience bar and gold, and a bottom
 * row of buttons that picks one of five child windows laid out in a horizontally scrolled grid. On
 * wake it finds its widgets, opens the five child windows under the grid, shows the current stats
 * and grants the daily sign-in reward when the stored sign-in date is not today. Init runs from
 * Start and on reopen: it selects the start button at once, parks the top and bottom panels
 * off-screen and slides them in after 0.3 s. SwitchButton records the selected index that
 * OnClickButtonStart checks, and a start click hides the panels and, one second later, hides this
 * window and starts the level.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class InGameMainWnd : BaseWindow
{
	UILabel mLabelLv;
	UISlider mSliderExp;
	UILabel mLabelZuan;
	UITable mTable;
	UIGrid mGridWnd;
	UIScrollBar mBottomScrollBar;
	UISprite mSpriteBlackBg;

	/// <summary>
	/// Sibling index of the selected button in the table. It starts at 2, the value
	/// OnClickButtonStart treats as the start button, and it also sets the grid offset, the scroll
	/// bar value, the background dimming and the camera move.
	/// </summary>
	int mSelectButtonIdx = 2;

	/// <summary>
	/// Cleared until the first Update, which passes the bottom anchor position to BallWnd and
	/// RoadWnd once, on the first frame rather than in Awake.
	/// </summary>
	bool mInitAnthorBottom = false;
	Transform mAnchorBottom;
	/// <summary>
	/// Read only by Init. When it is set before Init runs, Init clears it and opens WaitLevelUpWnd.
	/// Awake resets it to false.
	/// </summary>
	public bool mShowLevelUpWndAtInit = false;
	//---------------------------------------------------------------------
	public InGameMainWnd() : base()
	{
	}
	//---------------------------------------------------------------------
	public override void OnWindowReopen()
	{
		// Reinitialises this window, then forwards the reopen to each child window so they refresh
		// as well.
		base.OnWindowReopen();
		this.Init();

		Window<RoadWnd>.Instance.OnWindowReopen();
		Window<BallWnd>.Instance.OnWindowReopen();
		Window<PlayWnd>.Instance.OnWindowReopen();
		Window<RankWnd>.Instance.OnWindowReopen();
		Window<GameSettingWnd>.Instance.OnWindowReopen();
	}
	//---------------------------------------------------------------------
	void Awake()
	{
		this.mLabelLv = transform.GetComponent<UILabel>("AnchorTop/GameObject/SpriteLv/LabelLv");
		this.mSliderExp = transform.GetComponent<UISlider>("AnchorTop/GameObject/SpriteLv/Slider");
		this.mLabelZuan = transform.GetComponent<UILabel>("AnchorTop/GameObject/SpriteZuan/LabelZuan");
		this.mTable = transform.GetComponent<UITable>("AnchorBottom/GameObject/Table");
		this.mBottomScrollBar = transform.GetComponent<UIScrollBar>("AnchorBottom/GameObject/HScrollBar");
		this.mGridWnd = transform.GetComponent<UIGrid>("HScrollView/GridWnd");
		this.mSpriteBlackBg = transform.GetComponent<UISprite>("AnchorCenter/BlackBg");

		// Each child window is opened and placed under the grid, so moving the grid's local
		// position scrolls from one to another.
		Window<RoadWnd>    .Open().SetParent(mGridWnd.transform);
		Window<BallWnd>    .Open().SetParent(mGridWnd.transform);
		Window<PlayWnd>    .Open().SetParent(mGridWnd.transform);
		Window<RankWnd>    .Open().SetParent(mGridWnd.transform);
		Window<GameSettingWnd>.Open().SetParent(mGridWnd.transform);

		mAnchorBottom = transform.Find("AnchorBottom");
		mShowLevelUpWndAtInit = false;

		// Writes the stats without animation so the labels hold current values before any animated
		// update. UpdateGold parses the label text as its starting value.
		this.UpdateGoldExp(false);

		var time = Singleton<PlayerDataManager>.Instance.LastSigninTime;
		// The calendar date is compared. The reward is granted at most once per call of Awake
		// when the day changed, and the sign-in count is bumped before the lookup so the daily
		// table is indexed from the new count.
		if(time.Date != System.DateTime.Now.Date)
		{
			Singleton<PlayerDataManager>.Instance.UserAttrib.SigninCount++;
			Singleton<PlayerDataManager>.Instance.UserAttrib.LastSigninTime = System.DateTime.Now.Ticks;
			// The sign-in count is the key into the daily table. When it has no entry, no reward
			// is given, but the new count and time are still saved and DailyWnd still opens.
			var daily = Singleton<DailyBaseManager>.Instance.GetItem(Singleton<PlayerDataManager>.Instance.UserAttrib.SigninCount);
			if(daily != null)
			{
				var reward = Singleton<RewardBaseManager>.Instance.GetItem(daily.Reward);
				Singleton<PlayerDataManager>.Instance.AddRewardBase(reward);
			}
            Singleton<PlayerDataManager>.Instance.Save();

			Window<DailyWnd>.Open();
		}
	}
	//---------------------------------------------------------------------
	void Start()
	{
		this.Init();
	}
	//---------------------------------------------------------------------
	void Init()
	{
		this.mLabelZuan.text = Singleton<PlayerDataManager>.Instance.UserAttrib.Gold.ToString();

		//default selected play button
		this.SwitchButton(mTable.transform.Find("ButtonStart").gameObject, true);

		// start off-screen with the tweeners disabled, then ToShow.
		var topTween = transform.GetComponent<UITweener>("AnchorTop/GameObject");
		// These are the same off-screen positions that ToHide moves to. Disabling the NGUI
		// tweeners leaves the DOTween moves in ToShow as the only thing moving the panels.
		topTween.transform.localPosition = new Vector3(0,760,0);
		topTween.enabled = false;

		var bottomTween = transform.GetComponent<UITweener>("AnchorBottom/GameObject");
		bottomTween.transform.localPosition = new Vector3(0,-500,0);
		bottomTween.enabled = false;

		MainScript.Instance.PlayBackgroundMusic("mainbg");
		if(mShowLevelUpWndAtInit)
		{
			mShowLevelUpWndAtInit = false;
			Window<WaitLevelUpWnd>.Open();
		}
		DOVirtual.DelayedCall(0.3f, ()=>{
			this.ToShow();
		});
	}
	//---------------------------------------------------------------------
	public void playGotExpAnim(Vector3 fromPos, int toType)
	{
		Debug.Log("playGotExpAnim");
		if(!Window<GotExpAnimWnd>.Exist)
		{
			Window<GotExpAnimWnd>.Open();
		}

		Vector3 toPos;
		if(toType == 0)
		{
			toPos = mSliderExp.transform.position;
			Window<GotExpAnimWnd>.Instance.SetAnimExpPosition(fromPos, toPos, 10);
			DOVirtual.DelayedCall(1.5f, ()=>{
				this.UpdateExp(true);
			});
		}
		else
		{
			toPos = this.mLabelZuan.transform.position;
			Window<GotExpAnimWnd>.Instance.SetAnimGoldPosition(fromPos, toPos, 10);
			DOVirtual.DelayedCall(1.5f, ()=>{
				this.UpdateGold(true);
			});
		}
	}
	//---------------------------------------------------------------------
	public void StopGotAnimExp()
	{
		// Does nothing when the animation window was never opened or was already closed, for
		// example by a start click.
		if(Window<GotExpAnimWnd>.Exist)
		{
			Window<GotExpAnimWnd>.Instance.ClossAllAnim();
		}
	}
	//---------------------------------------------------------------------
	void Update()
	{
		if(!this.mInitAnthorBottom)
		{
			this.mInitAnthorBottom = true;
			Window<BallWnd>.Instance.SetAnthorBottomLocPos(mAnchorBottom.localPosition);
			Window<RoadWnd>.Instance.SetAnthorBottomLocPos(mAnchorBottom.localPosition);
		}
	}
	//---------------------------------------------------------------------
	void OnClickButtonRoad(GameObject sender)
	{
		this.SwitchButton(sender, false);
	}
	//---------------------------------------------------------------------
	void OnClickButtonBall(GameObject sender)
	{
		this.SwitchButton(sender, false);
	}
	//---------------------------------------------------------------------
	public void ToHide()
	{
		// Moves both panels to the off-screen positions used by Init over 0.5 s, and hides PlayWnd
		// along with them.
		var topTween = transform.GetComponent<UITweener>("AnchorTop/GameObject");
		topTween.transform.DOLocalMove(new Vector3(0,760,0), 0.5f).SetEase(Ease.OutCirc).OnComplete(()=>{
		});

		var bottomTween = transform.GetComponent<UITweener>("AnchorBottom/GameObject");
		bottomTween.transform.DOLocalMove(new Vector3(0,-500,0), 0.5f).SetEase(Ease.OutCirc).OnComplete(()=>{
		});

		Window<PlayWnd>.Instance.ToHide();
	}
	//---------------------------------------------------------------------
	public void ToShow()
	{
		// Moves both panels back to their origin over 0.5 s, the reverse of ToHide, and shows
		// PlayWnd.
		var topTween = transform.GetComponent<UITweener>("AnchorTop/GameObject");
		topTween.transform.DOLocalMove(new Vector3(0,0,0), 0.5f).SetEase(Ease.OutCirc).OnComplete(()=>{
		});

		var bottomTween = transform.GetComponent<UITweener>("AnchorBottom/GameObject");
		bottomTween.transform.DOLocalMove(new Vector3(0,0,0), 0.5f).SetEase(Ease.OutCirc).OnComplete(()=>{
		});

		Window<PlayWnd>.Instance.ToShow();
	}
	//---------------------------------------------------------------------
	void OnClickButtonStart(GameObject sender)
	{
		// A click counts as start only while index 2 is selected. When another button is selected,
		// the first click on start only selects it, and a second click starts the round.
		if(mSelectButtonIdx == 2)
		{
			// Starting is refused until the level has placed the ball, so a click that comes too
			// early does nothing. A press takes the ball's ready flag, so a second click before the
			// round begins does nothing either.
			if(!GameLevel.Instance.mInitBallPos)
			{
				return;
			}
			GameLevel.Instance.mInitBallPos = false;
			// The panels take 0.5 s to leave, and the one-second delay lets them finish before
			// this window is hidden, the reward animation is closed, the fight window is opened if
			// needed and the level begins.
			this.ToHide();

			MainScript.Instance.StopBackgroundMusic();
			DOVirtual.DelayedCall(1f, ()=>{
				Window<InGameMainWnd>.Hide();

				if(Window<GotExpAnimWnd>.Exist)
				{
					Window<GotExpAnimWnd>.Close();
				}

				if(!Window<FightMainWnd>.Exist)
				{
					Window<FightMainWnd>.Open();
				}
				GameLevel.Instance.start();
			});
		}
		else
		{
			this.SwitchButton(sender, false);
		}
	}
	//---------------------------------------------------------------------
	void OnClickButtonRank(GameObject sender)
	{
		this.SwitchButton(sender, false);
	}
	//---------------------------------------------------------------------
	void OnClickButtonSetup(GameObject sender)
	{
		this.SwitchButton(sender, false);
	}
	//---------------------------------------------------------------------
	void SwitchButton(GameObject go, bool immediatly)
	{
		// Unselected buttons shrink to width 190 with the icon at half scale and the mark hidden,
		// while the selected one grows to 330 with the icon at full scale and the mark shown. With
		// immediatly set, the values are assigned at once; otherwise each is tweened over 0.4 s.
		foreach(var t in mTable.GetChildList())
		{
			var widget = t.GetComponent<UIWidget>("Background");
			var icon = t.GetComponent<UISprite>("Icon");
			var iconMark = t.GetComponent<UISprite>("Icon/IconMark");

			if(t != go.transform)
			{
				if(immediatly)
				{
					widget.width = 190;
					icon.transform.localScale = Vector3.one * 0.5f;
					iconMark.alpha = 0;
				}
				else
				{
					DOVirtual.Float(widget.width, 190, 0.4f, value=>{
						widget.width = (int)value;
						// The table is repositioned on every tween step so neighbouring buttons
						// follow the changing width.
						this.mTable.repositionNow = true;
						this.mTable.Reposition();
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
                
					DOVirtual.Float(icon.transform.localScale.x, 0.5f, 0.4f, value=>{
						icon.transform.localScale = Vector3.one * value;
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
					DOVirtual.Float(iconMark.alpha, 0, 0.4f, value=>{
						iconMark.alpha = value;
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
				}
			}
			else
			{
				// The selection is stored as the button's position among its siblings, so
				// reordering the table's children changes which window each button shows.
				this.mSelectButtonIdx = go.transform.GetSiblingIndex();

				if(immediatly)
				{
					widget.width = 330;
					icon.transform.localScale = Vector3.one * 1;
					iconMark.alpha = 1;
					// The grid offset is cellWidth * (2 - idx). Index 2 gives 0, index 0 gives +2
					// cells and index 4 gives -2 cells, so the selected child window always lands
					// where index 2 sits.
					mGridWnd.transform.localPosition = new Vector3(mGridWnd.cellWidth * 2 - this.mSelectButtonIdx * mGridWnd.cellWidth, 0, 0);

					// Each index step is a quarter of the bar, so indices 0 to 4 map to 0, 0.25,
					// 0.5, 0.75 and 1.
					this.mBottomScrollBar.value = this.mSelectButtonIdx * 0.25f;
				}
				else
				{
					DOVirtual.Float(widget.width, 330, 0.4f, value=>{
						widget.width = (int)value;
						this.mTable.repositionNow = true;
						this.mTable.Reposition();
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
					DOVirtual.Float(icon.transform.localScale.x, 1, 0.4f, value=>{
						icon.transform.localScale = Vector3.one * value;
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
					DOVirtual.Float(iconMark.alpha, 1, 0.4f, value=>{
						iconMark.alpha = value;
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
					DOVirtual.Float(this.mBottomScrollBar.value, this.mSelectButtonIdx * 0.25f, 0.4f,value=>{
						this.mBottomScrollBar.value = value;
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
					DOVirtual.Float(this.mBottomScrollBar.value, this.mSelectButtonIdx * 0.25f, 0.4f,value=>{
						this.mBottomScrollBar.value = value;
					}).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
					mGridWnd.transform.DOLocalMove(new Vector3(mGridWnd.cellWidth * 2 - this.mSelectButtonIdx * mGridWnd.cellWidth, 0, 0), 0.4f).OnComplete(()=>{
					}).SetEase(Ease.OutCirc);
				}
			}
		}

		// This final reposition lays out the widths that the immediate branch set directly.
		this.mTable.repositionNow = true;
		this.mTable.Reposition();

		// Indices 3 and 4 fade the black background up to 0.7 alpha, and every other index fades
		// it out to 0.
		if(mSelectButtonIdx == 3 || mSelectButtonIdx == 4){
			DOVirtual.Float(this.mSpriteBlackBg.alpha, 0.7f, 0.4f, value=>{
				this.mSpriteBlackBg.alpha = value;
			}).OnComplete(()=>{

			}).SetEase(Ease.OutCirc);
		}
		else
		{
			DOVirtual.Float(this.mSpriteBlackBg.alpha, 0, 0.4f, value=>{
				this.mSpriteBlackBg.alpha = value;
			}).OnComplete(()=>{
			}).SetEase(Ease.OutCirc);
		}

		GameLevel.Instance.MoveCameraForUi(this.mSelectButtonIdx);
	}
	//----------------------------------------------------------------------------
	public void SwitchToStartButton()
	{
		SwitchButton(mTable.transform.Find("ButtonStart").gameObject, false);
	}
	//----------------------------------------------------------------------------
	public void UpdateGoldExp(bool anim)
	{
		this.UpdateGold(anim);
		this.UpdateExp(anim);
	}
	//----------------------------------------------------------------------------
	public void UpdateGold(bool anim)
	{
		if(anim)
		{
			int oldGold = 0;
			// TryParse leaves oldGold at 0 when the label text is not a number, so the count then
			// runs up from zero. When the label already matches the stored gold, no tween is
			// started.
			int.TryParse(this.mLabelZuan.text, out oldGold);
			if(oldGold != Singleton<PlayerDataManager>.Instance.UserAttrib.Gold)
			{
				DOVirtual.Float(oldGold, Singleton<PlayerDataManager>.Instance.UserAttrib.Gold, 1f, value=>{
					this.mLabelZuan.text = ((int)value).ToString();
				}).OnComplete(()=>{
					// The tween writes truncated ints, so on completion the exact stored gold is
					// written again.
					this.mLabelZuan.text = Singleton<PlayerDataManager>.Instance.UserAttrib.Gold.ToString();
				}).SetEase(Ease.Linear);
			}
		}
		else
		{
			this.mLabelZuan.text = Singleton<PlayerDataManager>.Instance.UserAttrib.Gold.ToString();
		}
	}
	//----------------------------------------------------------------------------
	public void UpdateExp(bool anim)
	{
		// Looks up the level table entry for the current account level, whose Exp field is the
		// total needed for that level.
		var playerLevelUp = Singleton<AccountAttribManager>.Instance.GetItem(Singleton<PlayerDataManager>.Instance.UserAttrib.AccountLevel);
		if(anim)
		{ 
			// The * 1f forces float division. For example, an Exp of 30 against 120 needed gives
			// 0.25, where integer division would give 0.
			float to = Singleton<PlayerDataManager>.Instance.UserAttrib.Exp * 1f/ playerLevelUp.Exp;
			DOVirtual.Float(mSliderExp.value, to, 1f, value=>{
				this.mSliderExp.value = value;
			}).OnComplete(()=>{
				// In the animated path, the level label changes only when the bar finishes, and
				// the final fill is recomputed from the stored values at that moment.
				this.mLabelLv.text = Singleton<PlayerDataManager>.Instance.UserAttrib.AccountLevel.ToString();
				this.mSliderExp.value = Singleton<PlayerDataManager>.Instance.UserAttrib.Exp * 1f/ playerLevelUp.Exp;
			}).SetEase(Ease.Linear);
		}
		else
		{
			this.mLabelLv.text = Singleton<PlayerDataManager>.Instance.UserAttrib.AccountLevel.ToString();
			this.mSliderExp.value = Singleton<PlayerDataManager>.Instance.UserAttrib.Exp * 1f/ playerLevelUp.Exp;
		}
	}
}
