/*
 * Shows the end-of-round screen: last and best score, a line formatted from the last score, and
 * the current challenge with its progress bar. Awake caches widgets by child path. Init runs from
 * Start and again from OnWindowReopen; it fills those widgets and parks the score panel above the
 * view and the task panel below it. ToShow and ToHide slide the two panels in and out with
 * DOTween, and ToShow's finish callback plays the experience animation only after a reopen. The
 * video button grants gold through VedioButtonSuccess, and the share button hands off to
 * MainScript.
 */
using UnityEngine;
using DG.Tweening;
using System.IO;
using LitJson;

public class PlayWnd : BaseWindow
{
    private UILabel mLabelScore;
    private UILabel mLabelScoreBest;

    private UILabel mLabelJiBai;

    private UILabel mLabelTaskName;
    private UILabel mLabelTaskDesc;
    private UISlider mTaskSlider;

    private UIButton mButtonVedio;

    private UIButton mButtonShare;

    private TaskItemData mCurrentTaskData;

    /// <summary>
    /// OnWindowReopen sets this only after calling Init, so it is still false during Start's Init
    /// and during the first reopen's Init. It gates the video button in Init and the experience
    /// animation in ToShow.
    /// </summary>
    private bool reopen = false;

    public void SetParent(Transform t)
    {
        transform.parent = t;
    }

    public override void OnWindowReopen()
    {
        base.OnWindowReopen();
        Init();
        reopen = true;
    }

    private void Awake()
    {
        mLabelScore = transform.GetComponent<UILabel>("AnchorCenter/LabelScore/Label");
        mLabelScoreBest = transform.GetComponent<UILabel>("AnchorCenter/LabelScoreBest/Label");

        mLabelTaskName = transform.GetComponent<UILabel>("AnchorBottom/GameObject/SpriteTask/LabelName");
        mLabelTaskDesc = transform.GetComponent<UILabel>("AnchorBottom/GameObject/SpriteTask/LabelDesc");
        mTaskSlider = transform.GetComponent<UISlider>("AnchorBottom/GameObject/SpriteTask/Slider");
        mLabelJiBai = transform.GetComponent<UILabel>("AnchorCenter/LabelScore/LabelJiBai");

        mButtonVedio = transform.GetComponent<UIButton>("AnchorCenter/ButtonVedio");

        mButtonShare = transform.GetComponent<UIButton>("AnchorCenter/ButtonShare");

        mButtonShare.gameObject.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        Init();
    }

    private void Init()
    {
        mLabelScore.text = Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore.ToString();
        mLabelScoreBest.text = Singleton<PlayerDataManager>.Instance.UserAttrib.BestScore.ToString();

        // The shown value is 1 + LastScore / 3 with the quotient capped at 99, so it tops out at
        // 100. A score of 30 shows 11; a score of 400 gives 133, which is clamped to 99 and shows
        // 100.
        int beaten = Singleton<PlayerDataManager>.Instance.UserAttrib.LastScore / 3;
        if (beaten > 99)
            beaten = 99;

        mLabelJiBai.text = string.Format(Localization.Get("ui_score_desc", true), 1 + beaten);

        // Both panels are parked off-screen with their tweeners disabled so ToShow can slide them
        // to the origin. These positions match the targets ToHide uses.
        UITweener animScore = transform.GetComponent<UITweener>("AnchorCenter");
        animScore.enabled = false;
        animScore.transform.localPosition = new Vector3(0, 760f, 0);

        UITweener animTask = transform.GetComponent<UITweener>("AnchorBottom/GameObject");
        animTask.enabled = false;
        animTask.transform.localPosition = new Vector3(0, -500, 0);

        // The logo tween restarts from its beginning on every Init, reopens included.
        UITweener animLogo = transform.GetComponent<UITweener>("TextureLogo");
        animLogo.enabled = true;
        animLogo.ResetToBeginning();
        animLogo.PlayForward();

        // A null current task means no challenge remains; the else branch then shows the finished
        // texts and a full slider.
        mCurrentTaskData = Singleton<PlayerDataManager>.Instance.CurrentTask();

        if (mCurrentTaskData != null)
        {
            Debug.Log("mCurrentTask.id=" + mCurrentTaskData.ID + " mCurrentTaskData.Count=" + mCurrentTaskData.Count);
            Task task = Singleton<TaskManager>.Instance.GetItem(mCurrentTaskData.ID);
            mLabelTaskName.text = string.Format(Localization.Get("ui_challenge2", true), task.Id);
            // The format string is the task type's localized description with progress such as "
            // (3/5)" appended before formatting. Target, Target2 and Count fill its placeholders.
            mLabelTaskDesc.text = string.Format((Localization.Get(Singleton<TaskTypeManager>.Instance.GetItem(task.Type).Desc, true) + " (" + mCurrentTaskData.Count + "/" + task.Count + ")"), task.Target, task.Target2, task.Count);
            // The float cast avoids integer division: 3 of 5 gives 0.6 rather than 0.
            mTaskSlider.value = (float)mCurrentTaskData.Count / task.Count;
        }
        else
        {
            mLabelTaskName.text = string.Format(Localization.Get("ui_title_finish", true));
            mLabelTaskDesc.text = string.Format(Localization.Get("ui_desc_cleared", true));
            mTaskSlider.value = 1;
        }

        // The button shows only when the window has been reopened before and the SDK reports a
        // video ready; every other Init hides it.
        if (reopen && BaiduGameSDK.VideoIsReady)
        {
            NGUITools.SetActive(mButtonVedio.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(mButtonVedio.gameObject, false);
        }
    }

    /// <summary>
    /// Converts the data.
    /// </summary>
    private void ConvertData()
    {
        // Serializes each configuration table's full item list to JSON with LitJson and hands it
        // to WriteData. Each table gets its own file, named after the table.
        string json = string.Empty;

        json = JsonMapper.ToJson(Singleton<ItemBaseManager>.Instance.GetAllItem());
        WriteData("ItemBase", json);

        json = JsonMapper.ToJson(Singleton<LevelSetupManager>.Instance.GetAllItem());
        WriteData("LevelSetup", json);

        json = JsonMapper.ToJson(Singleton<NewGuideBaseManager>.Instance.GetAllItem());
        WriteData("NewGuideBase", json);

        json = JsonMapper.ToJson(Singleton<UnitBaseManager>.Instance.GetAllItem());
        WriteData("UnitBase", json);

        json = JsonMapper.ToJson(Singleton<TaskManager>.Instance.GetAllItem());
        WriteData("Task", json);

        json = JsonMapper.ToJson(Singleton<TaskTypeManager>.Instance.GetAllItem());
        WriteData("TaskType", json);
    }

    /// <summary>
    /// Writes the data.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="data">Data.</param>
    private void WriteData(string path, string data)
    {
        // FileMode.Create replaces any existing file of the same name, so each call overwrites the
        // previous output in the fixed directory.
        FileStream fs = new FileStream(string.Format("/Users/selrolor/BricksAndRush/Rush/{0}.json", path), FileMode.Create);
        //把数据写入文件
        StreamWriter writer = new StreamWriter(fs);
        writer.Write(data);
        // Flush pushes the buffered text into the file before the writer and the stream are
        // closed.
        writer.Flush();
        writer.Close();
        fs.Close();
    }

    public Vector3 getLabelScorePos()
    {
        return mLabelScore.transform.position;
    }

    public void SetAnthorBottomLocPos(Vector3 pos)
    {
        // This moves the AnchorBottom root, not the tweened child group. The offset therefore adds
        // to whatever ToShow or ToHide sets.
        Transform anchor = this.transform.Find("AnchorBottom");
        anchor.localPosition = pos; 
    }

    public void ToHide()
    {
        UITweener animScore = transform.GetComponent<UITweener>("AnchorCenter");
        // Both panels slide back to the same off-screen positions Init uses, over 0.5 s with an
        // OutCirc ease.
        animScore.transform.DOLocalMove(new Vector3(0, 760f, 0), 0.5f).OnComplete(delegate()
        {
        }).SetEase(Ease.OutCirc);

        UITweener animTask = transform.GetComponent<UITweener>("AnchorBottom/GameObject");
        animTask.transform.DOLocalMove(new Vector3(0, -500, 0), 0.5f).OnComplete(delegate()
        {
        }).SetEase(Ease.OutCirc);
    }

    public void ToShow()
    {
        UITweener animScore = transform.GetComponent<UITweener>("AnchorCenter");
        animScore.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f).OnComplete(delegate()
        {
            // This runs when the score panel arrives, and only after a reopen. It plays the
            // experience animation from the score label. It also calls getBlockView when
            // TotalPlayCount is above 2 and a multiple of 3: plays 3, 6 and 9 qualify, while play
            // 4 does not.
            if (reopen)
            {
                Window<InGameMainWnd>.Instance.playGotExpAnim(mLabelScore.transform.position, 0);
                if (Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount > 2 && Singleton<PlayerDataManager>.Instance.UserAttrib.TotalPlayCount % 3 == 0)
                {
                    BaiduGameSDK.getBlockView();
                }
            }
        }).SetEase(Ease.OutCirc);

        UITweener animTask = transform.GetComponent<UITweener>("AnchorBottom/GameObject");
        animTask.transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f).OnComplete(delegate()
        {
        }).SetEase(Ease.OutCirc);
    }

    private void OnClickButtonShare(GameObject sender)
    {
        MainScript.Instance.startShare();
    }

    private void OnClickButtonVedio(GameObject sender)
    {
        // When no video is ready, getVideoView is called; when one is ready, showVideoView plays
        // it.
        if (!BaiduGameSDK.VideoIsReady)
        {
            BaiduGameSDK.getVideoView();
        }
        else
        {
            BaiduGameSDK.showVideoView();
        }
    }

    public void VedioButtonSuccess()
    {
        // Hiding the button first stops a second grant from this showing of the button. The 100
        // gold is saved at once, and the animation starts from the button with mode 1, where
        // ToShow passes 0.
        NGUITools.SetActive(mButtonVedio.gameObject, false);

        Singleton<PlayerDataManager>.Instance.UserAttrib.Gold += 100;
        Singleton<PlayerDataManager>.Instance.Save();

        Window<InGameMainWnd>.Instance.playGotExpAnim(mButtonVedio.transform.position,1);
    }
}
