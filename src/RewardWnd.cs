/// <summary>
/// 领取奖励
/// </summary>
public class RewardWnd : BaseWindow
{
    private UILabel mLabelName;
    private UIGrid mItemGrid;
    /// <summary>
    /// Hidden template row; each reward line is a clone of it, and the clearing loop leaves it in
    /// place.
    /// </summary>
    private UnityEngine.Transform mItemControl;

    /// <summary>
    /// RewardBase管理奖励界面
    /// RewardWnd扩展界面(装备升级刷新时,奖励的显示方式不变)
    /// </summary>
    public void BindRewardBase(RewardBase rewardBase)
    {
        // Relies on Awake having filled the fields.
        mLabelName.text = rewardBase.RewardName;

        // Rows from an earlier reward are cleared; the hidden template is kept.
        for (int i = mItemGrid.transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Transform child = mItemGrid.transform.GetChild(i);
            if (child != mItemControl)
            {
                NGUITools.Destroy(child.gameObject);
            }
        }

        // Each positive amount adds one labelled row, gold first: Gold 100 with Exp 0 gives a
        // single gold row.
        if (rewardBase.Gold > 0)
        {
            UnityEngine.GameObject itemgo = NGUITools.AddChild(mItemGrid.gameObject, mItemControl.gameObject);
            NGUITools.SetActive(itemgo, true);
            UILabel labelItemName = itemgo.GetComponent<UILabel>();
            labelItemName.text = string.Format("金币: {0}", rewardBase.Gold);
        }

        if (rewardBase.Exp > 0)
        {
            UnityEngine.GameObject itemgo = NGUITools.AddChild(mItemGrid.gameObject, mItemControl.gameObject);
            NGUITools.SetActive(itemgo, true);
            UILabel labelItemName = itemgo.GetComponent<UILabel>();
            labelItemName.text = string.Format("经验: {0}", rewardBase.Exp);
        }

        // Lays out the newly added rows; the clones were activated as they were created.
        mItemGrid.Reposition();
    }

    private void Awake()
    {
        mLabelName = transform.GetComponent<UILabel>("AnchorCenter/LabelName");
        mItemGrid = transform.GetComponent<UIGrid>("AnchorCenter/ItemGrid");
        mItemControl = transform.Find("AnchorCenter/ItemGrid/ItemControl");

        // Only clones are shown; the template itself stays hidden.
        NGUITools.SetActive(mItemControl.gameObject, false);
	}

	private void OnClickButtonClose(UnityEngine.GameObject sender)
	{
		Window<RewardWnd>.Close();
    }
}
