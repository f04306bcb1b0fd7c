/*
 * Plays the reveal of a won ball. A column of quality labels scrolls for three seconds, then the
 * item's model replaces the placeholder sprite and the experience reward pops in. When the pop
 * finishes, the ball is equipped, BallWnd is refreshed and the close button appears. Bind must
 * supply the item, the experience and the level-up flag before Start runs Init. Closing opens
 * LevelUpWnd when the flag was true.
 */
using UnityEngine;
using DG.Tweening;

public class RandomBallWnd : BaseWindow
{
    private UIGrid mItemGrid;
    private UILabel mItemControl;
    private ItemBase mItemBase;
    private int mExp;
    private bool mUpLevel;
    private UILabel mLabelExp;
    private Transform mRoatationObject;
    private UISprite mSpriteBall;
    private Transform mReward;

    private UIButton mButtonClose;

    private void Awake()
    {
        mItemGrid = transform.GetComponent<UIGrid>("AnchorCenter/RandomLabel/Scroll View/Grid");
        mItemControl = transform.GetComponent<UILabel>("AnchorCenter/RandomLabel/Scroll View/Grid/Label");
        // The template label stays hidden; Init clones it and activates each clone individually.
        NGUITools.SetActive(mItemControl.gameObject, false);

        mLabelExp = transform.GetComponent<UILabel>("AnchorCenter/Reward/LabelExp");

        mRoatationObject = transform.Find("AnchorCenter/SpriteBallLight/RotationBall");
        mSpriteBall = transform.GetComponent<UISprite>("AnchorCenter/SpriteBallLight/SpriteBall");

        mReward = transform.Find("AnchorCenter/Reward");

        mButtonClose = transform.GetComponent<UIButton>("AnchorCenter/ButtonClose");

        // The reward and the close button stay hidden until the delayed reward animation finishes.
        NGUITools.SetActive(mReward.gameObject, false);
        NGUITools.SetActive(mButtonClose.gameObject, false);
    }

    public void Bind(ItemBase itemBase, int exp, bool up) 
    {
        mItemBase = itemBase;
        mExp = exp;
        mUpLevel = up;
    }

    void Start()
    {
        Init();
    }

    private void Init()
    {
        mLabelExp.text = mExp.ToString();

        // Clones from an earlier Init are removed before new ones are added.
        foreach (Transform trans in mItemGrid.GetChildList())
        {
            NGUITools.Destroy(trans.gameObject);
        }

        // Labels cycle through qualities 1 to 5 via i % 5 + 1. The last label, index count - 1,
        // gets (19 + Quality) % 5 + 1, which equals Quality for qualities 1 to 5. For example,
        // Quality 3 gives count 23, and label 22 shows quality 3, the label the scroll below ends
        // on.
        int count = 20 + mItemBase.Quality;
        for (int i = 0; i < count; i++)
        {
            GameObject go = NGUITools.AddChild(mItemGrid.gameObject, mItemControl.gameObject);
            NGUITools.SetActive(go, true);
            UILabel label = go.transform.GetComponent<UILabel>();
            label.text = string.Format("[{0}]{1}[-]", UIHelper.GetQualityColorString(i % 5 + 1), Localization.Get(UIHelper.GetQualityName(i % 5 + 1), true));
        }

        mItemGrid.Reposition();

        UnitBase attrib = Singleton<UnitBaseManager>.Instance.GetItem(mItemBase.ID);
        GameObject obj = Resources.Load<GameObject>(attrib.ShowPrefab);

        // Returning here also skips the scroll and the reward, so the close button stays hidden.
        if (obj == null)
        {
            Debug.LogErrorFormat("CarsWnd: 找不到预设体[{0}]", attrib.ShowPrefab);
            return;
        }

        GameObject ins = NGUITools.AddChild(mRoatationObject.gameObject, obj);

        Transform[] temp = ins.GetComponentsInChildren<Transform>();
        foreach (Transform t in temp)
        {
            // Every transform in the model is moved to the UI layer, not only the root.
            t.gameObject.layer = LayerMask.NameToLayer("UI");
        }

        ins.transform.localPosition = Vector3.zero;
        ins.transform.localRotation = Quaternion.identity;
        ins.transform.localScale = new Vector3(1500, 1500, 1500);

        Animator animator = ins.transform.GetComponentInChildren<Animator>();
        animator.enabled = false;

        Color color = UIHelper.GetQualityColor(Singleton<ItemBaseManager>.Instance.GetItem(attrib.ID).Quality);

        // Reading material gives each renderer its own material instance, so setting the emission
        // color leaves the shared asset unchanged.
        MeshRenderer[] renders = ins.GetComponentsInChildren<MeshRenderer>();
        foreach (var render in renders)
        {
            render.material.SetColor("_Emission", color);
        }

        // The model stays hidden while the grid scrolls by cellHeight * (count - 1), which brings
        // the last label into the first label's place. The placeholder sprite is then swapped for
        // the model, and the model's tweens restart from their beginning.
        mRoatationObject.gameObject.SetActive(false);
        mItemGrid.transform.DOLocalMoveY(mItemGrid.cellHeight * (count - 1), 3f).OnComplete(delegate()
        {
            NGUITools.SetActive(mSpriteBall.gameObject, false);
            mRoatationObject.gameObject.SetActive(true);
            foreach (UITweener tween in mRoatationObject.GetComponentsInChildren<UITweener>())
            {
                tween.enabled = true;
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }).SetEase(Ease.OutSine);


        // This fires 0.5 s after the 3 s scroll ends, and the true argument makes the delay ignore
        // Time.timeScale. The reward scales from 3 down to 1 over 0.5 s. Only when that finishes
        // is the ball switched, BallWnd refreshed and the close button shown.
        DOVirtual.DelayedCall(3.5f, delegate ()
        {
            NGUITools.SetActive(mReward.gameObject, true);
            DOVirtual.Float(3, 1, 0.5f, delegate (float value)
            {
                mReward.localScale = new Vector3(value, value, 1);
            }).OnComplete(delegate ()
            {
                GameLevel.Instance.ChangeBall(mItemBase.ID, false);
                Window<BallWnd>.Instance.OnWindowReopen();
                Window<InGameMainWnd>.Instance.playGotExpAnim(mReward.position, 0);
                NGUITools.SetActive(mButtonClose.gameObject, true);
            }).SetEase(Ease.OutCirc);
        }, true);
    }

    private void OnClickButtonClose(GameObject sender)
    {
        // LevelUpWnd opens only after this window has closed, and only when Bind received up as
        // true.
        Window<RandomBallWnd>.Close();
        Window<InGameMainWnd>.Instance.StopGotAnimExp();

        if (mUpLevel)
            Window<LevelUpWnd>.Open();
    }
}
