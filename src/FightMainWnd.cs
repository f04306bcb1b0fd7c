/*
 * Runs the in-run overlay: a blinking logo at start, a guide tip for new players, and an
 * end-of-run label chosen by score type. Start blinks the logo, Update swaps the guide text once
 * the player has changed road enough times, and PlayAnim sets the label and replays its tweens.
 */
using DG.Tweening;
using UnityEngine;

public class FightMainWnd : BaseWindow
{
    private UILabel label;
    private Transform tip;
    private UITexture mTextureLogo;

    private Transform mNewerTip;

    private void Awake()
    {
        label = transform.GetComponent<UILabel>("AnchorCenter/Label");
        mTextureLogo = transform.GetComponent<UITexture>("AnchorCenter/TextureLogo");
        tip = transform.Find("AnchorBottom/tip");
        NGUITools.SetActive(label.gameObject, false);

        mNewerTip = transform.Find("AnchorCenter/NewerTip");
        NGUITools.SetActive(mNewerTip.gameObject, false);
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        // A NewerTip of 0 marks a player who has not seen the guide; the logo is hidden and the
        // tip shown instead.
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.NewerTip == 0)
        {
            NGUITools.SetActive(mTextureLogo.gameObject, false);
            NGUITools.SetActive(mNewerTip.gameObject, true);
        }

        // The value runs linearly from 100 to 0 over 1.2 s, so each 20-point band lasts 0.24 s:
        // hidden, shown, hidden, shown, hidden, which gives two blinks. On completion the logo
        // shows fully and then fades out over 0.2 s.
        DOVirtual.Float(100f, 0f, 1.2f, (value) =>
        {
            if (value > 80f)
            {
                mTextureLogo.alpha = 0f;
            }
            else if (value > 60f)
            {
                mTextureLogo.alpha = 1f;
            }
            else if (value > 40f)
            {
                mTextureLogo.alpha = 0f;
            }
            else if (value > 20f)
            {
                mTextureLogo.alpha = 1f;
            }
            else
            {
                mTextureLogo.alpha = 0f;
            }
        }).OnComplete(() =>
        {
            mTextureLogo.alpha = 1f;
            DOVirtual.Float(1, 0, 0.2f, (value) =>
            {
                mTextureLogo.alpha = value;
            }).OnComplete(() =>
            {
                mTextureLogo.alpha = 0f;
            }).SetEase(Ease.Linear);
        }).SetEase(Ease.Linear);
    }

    private void Update()
    {
        // Once mChangeRoadCount exceeds 3, the flag is set to 1 so this runs only once. The tip
        // then changes to the dodge guide text, centred horizontally, with the hand sprite hidden.
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.NewerTip == 0)
        {
            if (GameLevel.Instance.mChangeRoadCount > 3)
            {
                Singleton<PlayerDataManager>.Instance.UserAttrib.NewerTip = 1;
                UILabel label = mNewerTip.GetComponent<UILabel>("Label");
                label.text = Localization.Get("ui_guide_dodge", true);
                label.transform.localPosition = new Vector3(0f, label.transform.localPosition.y, label.transform.localPosition.z);
                UISprite shou = mNewerTip.GetComponent<UISprite>("SpriteShou");
                NGUITools.SetActive(shou.gameObject, false);
            }
        }
    }

    public void setName(string name)
    {
        label.text = name;
    }

    public void PlayAnim(int bestScoreType)
    {
        // Values outside 0 to 3 keep the previous text but still show the label and replay it.
        if (bestScoreType == 0)
        {
            setName(Localization.Get("ui_desc_over_pts0", true));
        }
        else if (bestScoreType == 1)
        {
            setName(Localization.Get("ui_desc_over_pts1", true));
        }
        else if (bestScoreType == 2)
        {
            setName(Localization.Get("ui_desc_over_pts2", true));
        }
        else if (bestScoreType == 3)
        {
            setName(Localization.Get("ui_desc_over_pts3", true));
        }
        NGUITools.SetActive(label.gameObject, true);
        // Every UITweener on the label is rewound and played forward, so a repeated call restarts
        // the animation.
        UITweener[] ts = label.GetComponents<UITweener>();
        foreach (var tween in ts)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
