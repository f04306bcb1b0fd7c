/*
 * Fills the player's statistics page: account level and title, collection progress for challenges,
 * balls and roads, a bar chart of buffered scores, and play totals. Awake caches widgets by path.
 * Init runs from Start and from OnWindowReopen and reads everything fresh from PlayerDataManager
 * and the configuration managers, so each reopen refreshes every figure.
 */
using UnityEngine;

public class RankWnd : BaseWindow
{
    private UILabel mLabelName;
    private UILabel mLabelLv;

    private UILabel mLabelProcessPercent;
    private UILabel mLabelProcessTiaoZhan;
    private UILabel mLabelProcessBall;
    private UILabel mLabelProcessRoad;

    private UIGrid mGridScoreBuffer;
    private UILabel mRankScore;

    private UILabel mLabelGameCount;
    private UILabel mLabelTotalScore;
    private UILabel mLabelHighScore;
    private UILabel mLabelAverageScore;

    public void SetParent(Transform t)
    {
        transform.parent = t;
    }

    public override void OnWindowReopen()
    {
        base.OnWindowReopen();
        Init();
    }

    private void Awake()
    {
        mLabelLv = transform.GetComponent<UILabel>("AnchorCenter/LabelName/Label");
        mLabelName = transform.GetComponent<UILabel>("AnchorCenter/LabelName");

        mLabelProcessPercent = transform.GetComponent<UILabel>("Scroll View/Process/SpritePercent/Label");
        mLabelProcessTiaoZhan = transform.GetComponent<UILabel>("Scroll View/Process/Grid/LabelTiaoZhan/Label");
        mLabelProcessBall = transform.GetComponent<UILabel>("Scroll View/Process/Grid/LabelBall/Label");
        mLabelProcessRoad = transform.GetComponent<UILabel>("Scroll View/Process/Grid/LabelRoad/Label");

        mGridScoreBuffer = transform.GetComponent<UIGrid>("Scroll View/Rank/Grid");
        mRankScore = transform.GetComponent<UILabel>("Scroll View/Rank/LabelScore");

        mLabelGameCount = transform.GetComponent<UILabel>("Scroll View/Desc/Grid/LabelGameCount/Label");
        mLabelTotalScore = transform.GetComponent<UILabel>("Scroll View/Desc/Grid/LabelTotalScore/Label");
        mLabelHighScore = transform.GetComponent<UILabel>("Scroll View/Desc/Grid/LabelHighScore/Label");
        mLabelAverageScore = transform.GetComponent<UILabel>("Scroll View/Desc/Grid/LabelAverageScroe/Label");
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    private void Init()
    {
        mLabelLv.text = string.Format(Localization.Get("ui_title_level", true), Singleton<PlayerDataManager>.Instance.UserAttrib.AccountLevel);
        mLabelName.text = Localization.Get(Singleton<AccountAttribManager>.Instance.GetItem(Singleton<PlayerDataManager>.Instance.UserAttrib.AccountLevel).Name, true);

        //process
        TaskItemData task = Singleton<PlayerDataManager>.Instance.CurrentTask();
        // Finished challenges are counted as the current task's ID minus one, or as all tasks when
        // no current task remains. The label below uses the same rule.
        int taskDone = task != null ? task.ID - 1 : Singleton<TaskManager>.Instance.GetAllItem().Length;
        if (task != null)
        {
            mLabelProcessTiaoZhan.text = (task.ID - 1) + "/" + Singleton<TaskManager>.Instance.GetAllItem().Length;
        }
        else
            mLabelProcessTiaoZhan.text = Singleton<TaskManager>.Instance.GetAllItem().Length + "/" + Singleton<TaskManager>.Instance.GetAllItem().Length;

        int unitCount = 0;

        foreach (var item in Singleton<UnitBaseManager>.Instance.GetAllItem())
        {
            // A ball counts as collected when the backpack reports its ID.
            if (Singleton<PlayerDataManager>.Instance.BackPack.ExistItemWaitBase(item.ID))
            {
                unitCount++;
            }
        }

        mLabelProcessBall.text = unitCount + "/" + Singleton<UnitBaseManager>.Instance.GetAllItem().Length;

        int roadCount = 0;
        int roadMax = 0;

        foreach (var item in Singleton<ItemBaseManager>.Instance.GetAllItem())
        {
            // Road items only, the same filter RoadWnd uses.
            if (item.SubType != (int)EItemSubType.ROAD)
                continue;
            roadMax++;

            if (Singleton<PlayerDataManager>.Instance.BackPack.ExistItemWaitBase(item.ID))
            {
                roadCount++;
            }
        }

        mLabelProcessRoad.text = roadCount + "/" + roadMax;

        // This is an integer percentage over all collectibles; multiplying by 100 before dividing
        // keeps small ratios from truncating to 0. For example, 4 tasks, 3 balls and 2 roads done
        // out of 10, 10 and 5 gives 9 * 100 / 25 = 36%.
        mLabelProcessPercent.text = ((taskDone + unitCount + roadCount) * 100 / (Singleton<TaskManager>.Instance.GetAllItem().Length + Singleton<UnitBaseManager>.Instance.GetAllItem().Length + roadMax)) + "%";

        // Starting at 1 keeps factor finite when the buffer is empty or holds only zeros; maxIndex
        // then stays 0. Because the comparison is strict, a tie keeps the earliest index.
        int maxScore = 1;
        int maxIndex = 0;
        for (int i = 0; i < Singleton<PlayerDataManager>.Instance.UserAttrib.ScoreBuffer.Count; i++)
        {
            int score = Singleton<PlayerDataManager>.Instance.UserAttrib.ScoreBuffer[i];

            if (maxScore < score)
            {
                maxScore = score;
                maxIndex = i;
            }
        }

        mRankScore.text = maxScore.ToString();
        // The best-score label is placed over the bar at maxIndex, so the grid needs at least
        // maxIndex + 1 children.
        mRankScore.transform.localPosition = new Vector3(mGridScoreBuffer.GetChild(maxIndex).localPosition.x, mRankScore.transform.localPosition.y, 0);

        // Bars are scaled so the best score is 200 units tall: scores 50 and 100 give factor 2 and
        // heights 100 and 200.
        float factor = 200.00f / maxScore;

        // Grid children beyond the buffer get score 0 and zero height. The bar at maxIndex is
        // raised to at least 1, so with an empty buffer bar 0 is drawn 200 units tall.
        for (int i = 0; i < mGridScoreBuffer.GetChildList().Count; i++)
        {
            int score = 0;
            if (i < Singleton<PlayerDataManager>.Instance.UserAttrib.ScoreBuffer.Count)
                score = Singleton<PlayerDataManager>.Instance.UserAttrib.ScoreBuffer[i];

            if (i == maxIndex && score == 0)
                score = 1;

            float height = factor * score;
            mGridScoreBuffer.GetChild(i).GetComponent<UISprite>().height = (int)height;
        }

        mLabelGameCount.text = Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount.ToString();
        mLabelTotalScore.text = Singleton<PlayerDataManager>.Instance.UserAttrib.TotalScore.ToString();
        mLabelHighScore.text = Singleton<PlayerDataManager>.Instance.UserAttrib.BestScore.ToString();
        int averageScore = 0;
        // The check avoids dividing by zero before any game is played. Integer division floors the
        // average: 250 points over 3 games shows 83.
        if (Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount > 0)
        {
            averageScore = Singleton<PlayerDataManager>.Instance.UserAttrib.TotalScore / Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount;
        }
        mLabelAverageScore.text = averageScore.ToString();
    }
}
