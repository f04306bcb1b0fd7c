/*
 * Shows the daily sign-in window as five day cells from the page that holds the player's current
 * SigninCount, marking past days and today as checked and filling each cell from its reward.
 * Today's cell plays its check tweens and, through DOVirtual delayed calls, starts the main
 * window's experience and gold animations. The close button is hidden in Awake and appears three
 * seconds after Init.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;

public class DailyWnd : BaseWindow
{
	private UIButton mButtonClose;
	private Transform mItemControl;
	private UIGrid mItemGrid;

	void Awake()
	{
		mItemGrid = transform.GetComponent<UIGrid>("AnchorCenter/Grid");
		mItemControl = transform.Find("AnchorCenter/Grid/Day");
		mButtonClose = transform.GetComponent<UIButton>("AnchorCenter/ButtonClose");
		NGUITools.SetActive(mButtonClose.gameObject, false);
		NGUITools.SetActive(mItemControl.gameObject, false);
	}

	void Start()
	{
		Init();
	}

	void Init()
	{
		foreach (Transform child in mItemGrid.GetChildList())
		{
			NGUITools.Destroy(child.gameObject);
		}

		//显示连续签到的5天
		int page = (PlayerDataManager.Instance.UserAttrib.SigninCount - 1) / 5;
		for (int i = 0; i < 5; i++)
		{
			GameObject go = NGUITools.AddChild(mItemGrid.gameObject, mItemControl.gameObject);
			NGUITools.SetActive(go, true);
			UILabel label = go.transform.GetComponent<UILabel>("LabelDay");
			UILabel ball = go.transform.GetComponent<UILabel>("LabelDay/LabelBall");
			UILabel gold = go.transform.GetComponent<UILabel>("LabelDay/LabelGold");
			UILabel exp = go.transform.GetComponent<UILabel>("LabelDay/LabelExp");
			UISprite check = go.transform.GetComponent<UISprite>("LabelDay/SpriteCheck");
			UILabel today = go.transform.GetComponent<UILabel>("LabelDay/LabelToday");

			int dayPos = i + 1 + page * 5;
			label.text = string.Format(Localization.Get("ui_daily_reward_1", true), dayPos);
			// Days before today get only the check, today gets the check and the today label, and
			// the day after today shows the tomorrow label.
			if (dayPos < PlayerDataManager.Instance.UserAttrib.SigninCount)
			{
				NGUITools.SetActive(check.gameObject, true);
				NGUITools.SetActive(today.gameObject, false);
			}
			else if(dayPos == PlayerDataManager.Instance.UserAttrib.SigninCount)
			{
				NGUITools.SetActive(check.gameObject, true);
				NGUITools.SetActive(today.gameObject, true);
				today.text = Localization.Get("ui_daily_reward_7", true);//今日

				//播动画
				UITweener[] tweeners = check.GetComponents<UITweener>();
				foreach(UITweener tw in tweeners)
				{
					tw.enabled= true;
					tw.ResetToBeginning();
					tw.PlayForward();
				}

				// The delays stagger the experience animation at 2 seconds and the gold one at 2.5
				// seconds, each starting from this cell's label position.
				DOVirtual.DelayedCall(2f, () => {
					Window<InGameMainWnd>.Instance.playGotExpAnim(exp.transform.position, 0);
				});

				DOVirtual.DelayedCall(2.5f, () => {
					Window<InGameMainWnd>.Instance.playGotExpAnim(gold.transform.position, 1);
				});

			}
			else
			{
				NGUITools.SetActive(check.gameObject, false);
				NGUITools.SetActive(today.gameObject, false);
				if(dayPos == PlayerDataManager.Instance.UserAttrib.SigninCount + 1)
				{
					NGUITools.SetActive(today.gameObject, true);
					today.text = Localization.Get("ui_daily_reward_8", true);//明日
				}
			}

			//填充
			DailyBase daily = DailyBaseManager.Instance.GetItem(dayPos);
			RewardBase reward = RewardBaseManager.Instance.GetItem(daily.Reward);

			// A reward with items shows only the ball label; otherwise the gold and experience
			// amounts are written with a plus sign.
			if (reward.Items != null)
			{
				NGUITools.SetActive(ball.gameObject, true);
				NGUITools.SetActive(gold.gameObject, false);
				NGUITools.SetActive(exp.gameObject, false);
			}
			else
			{
				gold.text = "+" + reward.Gold;
				exp.text = "+" + reward.Exp;
			}
		}

		mItemGrid.Reposition();

		DOVirtual.DelayedCall(3f, () => {
			NGUITools.SetActive(mButtonClose.gameObject, true);
		});
	}

	private void OnClickButtonClose(GameObject sender)
	{
		Window<DailyWnd>.Close();
		// Closing also stops the experience animation started from today's cell.
		Window<InGameMainWnd>.Instance.StopGotAnimExp();
	}
}
