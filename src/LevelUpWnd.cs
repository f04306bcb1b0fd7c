/*
 * Plays the account level-up sequence. Awake hides the close button, the name, the road texture
 * and the unlock label, and blows the labels up to 5× scale. Start fills in the level text, the
 * account name and the unlocked road texture from the first item of the level's clear reward.
 * Chained tweens then shrink the level label, reveal and shrink the name, show the road and switch
 * GameLevel to it, and finally show the unlock label and the close button. Each stage starts only
 * from the previous stage's OnComplete.
 */
using DG.Tweening;

/// <summary>
/// 升级窗口
/// </summary>
public class LevelUpWnd : BaseWindow
{
    private UIButton mButtonClose;
    private UILabel mLabelLv;
    private UILabel mLabelName;
    private UITexture mTextureRoad;
    private UILabel mUnlockLabel;

    private void Awake()
    {
        mButtonClose = transform.GetComponent<UIButton>("AnchorCenter/ButtonClose");
        mLabelLv = transform.GetComponent<UILabel>("AnchorCenter/LabelLv");
        mLabelName = transform.GetComponent<UILabel>("AnchorCenter/LabelLv/LabelName");
        mTextureRoad = transform.GetComponent<UITexture>("AnchorCenter/Unlock/TextureRoad");
        mUnlockLabel = transform.GetComponent<UILabel>("AnchorCenter/Unlock/Label");

        NGUITools.SetActive(mButtonClose.gameObject, false);
        NGUITools.SetActive(mLabelName.gameObject, false);
        NGUITools.SetActive(mTextureRoad.gameObject, false);
        NGUITools.SetActive(mUnlockLabel.gameObject, false);

        // The labels start at five times their size so Init's tweens can shrink them back to 1.
        float size = 5;

        mLabelLv.transform.localScale = new UnityEngine.Vector3(size, size, 1);
        mLabelName.transform.localScale = new UnityEngine.Vector3(size, size, 1);
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        mLabelLv.text = string.Format(Localization.Get("ui_title_level"), Singleton<PlayerDataManager>.Instance.UserAttrib.AccountLevel);

        // The current account level's row supplies the title name and its ClearReward; the first
        // item of that reward is the road being unlocked.
        var accountAttrib = Singleton<AccountAttribManager>.Instance.GetItem(Singleton<PlayerDataManager>.Instance.UserAttrib.AccountLevel);
        mLabelName.text = Localization.Get(accountAttrib.Name);

        var rewardBase = Singleton<RewardBaseManager>.Instance.GetItem(accountAttrib.ClearReward);
        // Items[0] must parse as an integer item ID, otherwise int.Parse throws.
        ItemBase itemBase = Singleton<ItemBaseManager>.Instance.GetItem(int.Parse(rewardBase.Items[0]));

        UnityEngine.Debug.Log("accountAttrib.ClearReward=" + accountAttrib.ClearReward + " rewardBase.Items[0]=" + rewardBase.Items[0]);

        UnityEngine.Texture2D unlockTexture = UnityEngine.Resources.Load<UnityEngine.Texture2D>("Road/" + itemBase.Model);

        if (unlockTexture == null)
        {
            UnityEngine.Debug.LogErrorFormat("CarsWnd: 找不到Texture2D[{0}]", itemBase.Model);
        }

        // A missing texture is logged, and the null is still assigned.
        mTextureRoad.mainTexture = unlockTexture;

        // DOVirtual.Float(5, 1, 0.5f) feeds values from 5 down to 1 over half a second with
        // OutCirc easing.
        DOVirtual.Float(5, 1, 0.5f, value =>
        {
            mLabelLv.transform.localScale = new UnityEngine.Vector3(value, value, 1);
        })
             .OnComplete(() =>
             {
                 NGUITools.SetActive(mLabelName.gameObject, true);
                 DOVirtual.Float(5, 1, 0.5f, value =>
                 {
                     mLabelName.transform.localScale = new UnityEngine.Vector3(value, value, 1);
                 }).OnComplete(() =>
                 {
                     NGUITools.SetActive(mTextureRoad.gameObject, true);
                     // The road switch and the RoadWnd refresh happen only once the animation
                     // reaches this stage.
                     GameLevel.Instance.ChangeRoad(itemBase.ID);
                     Window<RoadWnd>.Instance.OnWindowReopen();

                     //开启文本动画
                     foreach (var temp in mTextureRoad.GetComponentsInChildren<UITweener>())
                     {
                         temp.enabled = true;
                         // ResetToBeginning before PlayForward replays each tween from its start.
                         temp.ResetToBeginning();
                         temp.PlayForward();
                     }

                     DOVirtual.DelayedCall(0.5f, () =>
                    {
                        NGUITools.SetActive(mUnlockLabel.gameObject, true);

                        //开启文本动画
                        foreach (var temp in mUnlockLabel.GetComponentsInChildren<UITweener>())
                        {
                            temp.enabled = true;
                            temp.ResetToBeginning();
                            temp.PlayForward();
                        }

                         // The close button appears last, so the window cannot be dismissed
                         // mid-animation.
                         NGUITools.SetActive(mButtonClose.gameObject, true);
                     });
                 }).SetEase(Ease.OutCirc);
             }).SetEase(Ease.OutCirc);
    }

    private void OnClickButtonClose(UnityEngine.GameObject sender)
    {
        Window<InGameMainWnd>.Instance.UpdateGoldExp(false);

        Window<LevelUpWnd>.Close();
    }
}
