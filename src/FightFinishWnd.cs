/*
 * Runs the end-of-run screen. It either offers a six-second continue countdown backed by a video
 * ad, or saves at once, shows the finished and next challenge panels and fades back to the main
 * menu. Init picks the path once from Start. The countdown tween has the id "continue" so the
 * button handler and the two ad callbacks can pause, resume or kill it. When the countdown runs
 * out, or none is offered, UpdateUserDataToSave runs, CheckTask animates the panels if a task was
 * finished, and BackToMainMenu resets the level and swaps windows. Continuing instead closes this
 * window and calls GameLevel.Continue.
 */
using DG.Tweening;
using UnityEngine;

public class FightFinishWnd : BaseWindow
{
    private UISprite mCenterSpriteBg;
    private UISprite mSpriteBg;
    private UILabel mLabelTitle;
    private UILabel mLabelTaskName;
    private UILabel mLabelTaskDesc;
    /// <summary>
    /// The widgets ending in 1 make the second panel, which shows the next challenge; the widgets
    /// without the suffix show the finished one.
    /// </summary>
    private UISprite mSpriteBg1;
    private UILabel mLabelTitle1;
    private UILabel mLabelTaskName1;
    private UILabel mLabelTaskDesc1;

    private Transform mTask;

    private Transform mContinue;

    private UILabel mLabelContinueCount;
    private UISprite mContinueSpriteBg;
    /// <summary>
    /// Cleared when the countdown expires, so a late click cannot continue after saving and the
    /// menu return have started.
    /// </summary>
    private bool mCanPressContinueButton;

    private void Awake()
    {
        mCenterSpriteBg = transform.GetComponent<UISprite>("AnchorCenter/SpriteBg");

        mTask = transform.Find("AnchorCenter/Task");
        mContinue = transform.Find("AnchorCenter/Continue");

        mSpriteBg = transform.GetComponent<UISprite>("AnchorCenter/Task/SpriteBg");
        mLabelTitle = transform.GetComponent<UILabel>("AnchorCenter/Task/SpriteBg/LabelTitle");
        mLabelTaskName = transform.GetComponent<UILabel>("AnchorCenter/Task/SpriteBg/LabelTask");
        mLabelTaskDesc = transform.GetComponent<UILabel>("AnchorCenter/Task/SpriteBg/LabelTask/LabelDesc");
        mSpriteBg1 = transform.GetComponent<UISprite>("AnchorCenter/Task/SpriteBg1");
        mLabelTitle1 = transform.GetComponent<UILabel>("AnchorCenter/Task/SpriteBg1/LabelTitle");
        mLabelTaskName1 = transform.GetComponent<UILabel>("AnchorCenter/Task/SpriteBg1/LabelTask");
        mLabelTaskDesc1 = transform.GetComponent<UILabel>("AnchorCenter/Task/SpriteBg1/LabelTask/LabelDesc");
        // Both panels start hidden; CheckTask reveals and animates them.
        NGUITools.SetActive(mSpriteBg.gameObject, false);
        NGUITools.SetActive(mSpriteBg1.gameObject, false);

        mLabelContinueCount = transform.GetComponent<UILabel>("AnchorCenter/Continue/LabelCount");
        mContinueSpriteBg = transform.GetComponent<UISprite>("AnchorCenter/Continue/SpriteBg");

        // The task and continue groups stay hidden until Init decides which one to show.
        NGUITools.SetActive(mTask.gameObject, false);
        NGUITools.SetActive(mContinue.gameObject, false);

        mCanPressContinueButton = true;
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // Continue is offered only if it was not used this run, the total play count exceeds one,
        // a video is ready and mPassIdx is at least 10.
        if (!GameLevel.Instance.mHadContinue && Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount > 1 && BaiduGameSDK.VideoIsReady && GameLevel.Instance.mPassIdx >= 10)
        {
            Debug.Log("====>>Continue");
            NGUITools.SetActive(mContinue.gameObject, true);
            DOVirtual.Float(0, 1, 1f, (value) =>
            {
                mContinueSpriteBg.alpha = value;
            }).OnComplete(() =>
            {
                
            }).SetEase(Ease.OutCirc);

            // Counts 6 down to 0 over six seconds; the int cast truncates, so a value of 5.5 shows
            // 5 and the label reads 0 only at the end. The "continue" id is how the other handlers
            // reach this tween.
            DOVirtual.Float(6, 0, 6f, (value) =>
            {
                mLabelContinueCount.text = string.Format("{0}", (int)value);
            }).OnComplete(() =>
            {
                // On expiry the button is blocked, then the run is saved; passing 0 makes
                // BackToMainMenu skip its delay and fade.
                mCanPressContinueButton = false;
                NGUITools.SetActive(mContinue.gameObject, false);

                GameLevel.Instance.UpdateUserDataToSave();

                if (GameLevel.Instance.mFinishTaskId > 0)
                {
                    CheckTask();
                }
                else
                {
                    BackToMainMenu(0);
                }
            }).SetEase(Ease.Linear).SetId("continue");
        }
        else
        {
            // With no continue offered, the save happens at once; a menu return with no task uses
            // a one-second delay and then the fade.
            GameLevel.Instance.UpdateUserDataToSave();

            if (GameLevel.Instance.mFinishTaskId > 0)
            {
                CheckTask();
            }
            else
            {
                BackToMainMenu(1);
            }
        }

        Debug.Log("====>>Finish:" + BaiduGameSDK.VideoIsReady + " / " + GameLevel.Instance.mPassIdx);
        // Starts fetching a video when none is ready; the continue check above reads VideoIsReady.
        if (!BaiduGameSDK.VideoIsReady)
        {
            BaiduGameSDK.getVideoView();
        }
    }

    private void CheckTask()
    {
        // When no task was finished the method does nothing, not even the menu return; both
        // callers check mFinishTaskId before calling.
        int delayCloseTime = 0;
        if (GameLevel.Instance.mFinishTaskId > 0)
        {
            NGUITools.SetActive(mContinue.gameObject, false);
            NGUITools.SetActive(mTask.gameObject, true);
            NGUITools.SetActive(mSpriteBg.gameObject, false);
            NGUITools.SetActive(mSpriteBg1.gameObject, false);

            // A null FinishTask shows the cleared text in the first panel, just as a null NextTask
            // does in the second.
            Task FinishTask = Singleton<TaskManager>.Instance.GetItem(GameLevel.Instance.mFinishTaskId);
            TaskItemData NewTask = Singleton<PlayerDataManager>.Instance.CurrentTask();
            // NewTask is null once every challenge is cleared; the cleared text is shown then.
            Task NextTask = NewTask != null ? Singleton<TaskManager>.Instance.GetItem(NewTask.ID) : null;

            if (FinishTask != null)
            {
                // ui_challenge2 is formatted with the task Id; the task type's Desc is itself a
                // localization key, whose format takes Target, Target2 and Count as its arguments
                // in that order.
                mLabelTaskName.text = string.Format(Localization.Get("ui_challenge2", true), FinishTask.Id);
                mLabelTaskDesc.text = string.Format(Localization.Get(Singleton<TaskTypeManager>.Instance.GetItem(FinishTask.Type).Desc, true), FinishTask.Target, FinishTask.Target2, FinishTask.Count);
            }
            else
            {
                mLabelTaskName.text = string.Format(Localization.Get("ui_title_finish", true));
                mLabelTaskDesc.text = string.Format(Localization.Get("ui_desc_cleared", true));
            }
            if (NextTask != null)
            {
                mLabelTaskName1.text = string.Format(Localization.Get("ui_challenge2", true), NextTask.Id);
                mLabelTaskDesc1.text = string.Format(Localization.Get(Singleton<TaskTypeManager>.Instance.GetItem(NextTask.Type).Desc, true), NextTask.Target, NextTask.Target2, NextTask.Count);
            }
            else
            {
                mLabelTaskName1.text = string.Format(Localization.Get("ui_title_finish", true));
                mLabelTaskDesc1.text = string.Format(Localization.Get("ui_desc_cleared", true));
            }

            // First panel: the background grows vertically over 0.5 s, then the title shrinks from
            // 5x to 1x over 0.5 s, then name and description fade in over 0.5 s, for 1.5 s in
            // total.
            NGUITools.SetActive(mSpriteBg.gameObject, true);
            NGUITools.SetActive(mLabelTitle.gameObject, false);
            NGUITools.SetActive(mLabelTaskDesc.gameObject, false);
            NGUITools.SetActive(mLabelTaskName.gameObject, false);
            DOVirtual.Float(0, 1, 0.5f, (value) =>
            {
                mSpriteBg.transform.localScale = new Vector3(1, value, 1);
            }).OnComplete(() =>
            {
                NGUITools.SetActive(mLabelTitle.gameObject, true);
                DOVirtual.Float(5, 1, 0.5f, (value) =>
                {
                    mLabelTitle.transform.localScale = new Vector3(value , value, 1);
                }).OnComplete(() =>
                {
                    DOVirtual.Float(0, 1, 0.5f, (value) =>
                    {
                        // The labels are activated inside the fade's update while their alpha
                        // starts at 0, so they appear only as they fade in.
                        NGUITools.SetActive(mLabelTaskName.gameObject, true);
                        NGUITools.SetActive(mLabelTaskDesc.gameObject, true);
                        mLabelTaskName.alpha = value;
                        mLabelTaskDesc.alpha = value;
                    }).OnComplete(() =>
                    {
                        
                    }).SetEase(Ease.OutCirc);
                }).SetEase(Ease.OutCirc);
            }).SetEase(Ease.OutCirc);

            // The second panel starts at 2 s and runs the same 1.5 s sequence, ending at 3.5 s;
            // the true argument makes the delay ignore Time.timeScale.
            DOVirtual.DelayedCall(2f, () =>
            {
                NGUITools.SetActive(mSpriteBg1.gameObject, true);
                NGUITools.SetActive(mLabelTitle1.gameObject, false);
                NGUITools.SetActive(mLabelTaskDesc1.gameObject, false);
                NGUITools.SetActive(mLabelTaskName1.gameObject, false);
                DOVirtual.Float(0, 1, 0.5f, (value) =>
                {
                    mSpriteBg1.transform.localScale = new Vector3(1, value, 1);
                }).OnComplete(() =>
                {
                    NGUITools.SetActive(mLabelTitle1.gameObject, true);
                    DOVirtual.Float(5, 1, 0.5f, (value) =>
                    {
                        mLabelTitle1.transform.localScale = new Vector3(value, value, 1);
                    }).OnComplete(() =>
                    {
                        DOVirtual.Float(0, 1, 0.5f, (value) =>
                        {
                            NGUITools.SetActive(mLabelTaskName1.gameObject, true);
                            NGUITools.SetActive(mLabelTaskDesc1.gameObject, true);
                            mLabelTaskName1.alpha = value;
                            mLabelTaskDesc1.alpha = value;
                        }).OnComplete(() =>
                        {
                            
                        }).SetEase(Ease.OutCirc);
                    }).SetEase(Ease.OutCirc);
                }).SetEase(Ease.OutCirc);
            }, true);

            // The 4 s close delay counts from now, so the fade to the menu starts at 4 s, half a
            // second after the second panel finishes.
            delayCloseTime = 4;
            BackToMainMenu(delayCloseTime);
        }
    }

    /// <summary>
    /// With 0, the center background is set to full alpha and the level resets at once; otherwise
    /// the method waits delayCloseTime seconds and fades the background in over one second before
    /// resetting. In both cases the windows are swapped 0.1 s after CallReset, so a delay of 4
    /// fades from 4 s to 5 s and swaps at 5.1 s.
    /// </summary>
    private void BackToMainMenu(int delayCloseTime)
    {
        if (delayCloseTime == 0)
        {
            mCenterSpriteBg.alpha = 1;
            GameLevel.Instance.CallReset();

            DOVirtual.DelayedCall(0.1f, () =>
            {
                Window<FightMainWnd>.Close();
                Window<FightFinishWnd>.Close();

                Window<InGameMainWnd>.Show();
                Window<InGameMainWnd>.Instance.OnWindowReopen();
            }, true);
        }
        else
        {
            DOVirtual.DelayedCall(delayCloseTime, () =>
            {
                DOVirtual.Float(0, 1, 1f, (value) =>
                {
                    mCenterSpriteBg.alpha = value;
                }).OnComplete(() =>
                {
                    GameLevel.Instance.CallReset();

                    DOVirtual.DelayedCall(0.1f, () =>
                    {
                        Window<FightMainWnd>.Close();
                        Window<FightFinishWnd>.Close();

                        Window<InGameMainWnd>.Show();
                        Window<InGameMainWnd>.Instance.OnWindowReopen();
                    }, true);
                }).SetEase(Ease.OutCirc);
            }, true);
        }
    }

    /// <summary>
    /// Pauses the countdown first so it cannot expire while an ad plays. If no video is ready, a
    /// load is requested and the player continues without an ad. Otherwise the countdown stays
    /// paused until PlayVideoAdComplete kills it or PlayVideoAdIncomplete resumes it.
    /// </summary>
    private void OnClickButtonContinue(GameObject sender)
    {
        if (!mCanPressContinueButton)
        {
            return;
        }

        DOTween.Pause("continue");
        if (!BaiduGameSDK.VideoIsReady)
        {
            BaiduGameSDK.getVideoView();
            // The tween is killed rather than left paused, so its OnComplete can never save the
            // run or return to the menu after continuing.
            DOTween.Kill("continue");
            Window<FightFinishWnd>.Close();
            GameLevel.Instance.Continue();
        }
        else
        {
            BaiduGameSDK.showVideoView();
        }
    }

    public void PlayVideoAdComplete()
    {
        // Killing the countdown stops its completion from saving the run and leaving for the menu.
        DOTween.Kill("continue");

        Window<FightFinishWnd>.Close();
        GameLevel.Instance.Continue();
    }

    public void PlayVideoAdIncomplete()
    {
        // Resumes the paused countdown from where it stopped; the button stays usable until the
        // countdown expires.
        DOTween.Play("continue");
    }
}
