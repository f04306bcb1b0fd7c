/*
 * Runs the step-by-step tutorial, one step at a time, and holds the active step row. OnWindowOpen
 * is the entry point when a UI window opens. It starts the active step when its window appears,
 * drops the guide when a cancel window appears, or asks CheckNewGuide for a first step that is
 * ready. StartGuide opens GuideWnd over the target window. Process then moves to the next step of
 * the same guide ID, and Skip abandons it. Completion goes through RequestGuideFinish into
 * PlayerDataManager, which also answers the GuideFinished and QuestFinished lookups.
 */
using UnityEngine;

public class GuideManager : Singleton<GuideManager>
{
    /// <summary>
    /// The active step row, or null when no guide is running; CheckNewGuide only searches while it
    /// is null.
    /// </summary>
    private NewGuideBase mCurrentGuide;
    public NewGuideBase CurrentGuide
    {
        get { return mCurrentGuide; }
    }

    /// <summary>
    /// With a guide running, only two kinds of window matter: the step's own window, matched by
    /// name, or one listed in CancelWindows. Any other window leaves the guide untouched.
    /// </summary>
    public void OnWindowOpen(GameObject window, string name)
    {
        Debug.Log("GuideManager OnWindowOpen =" + name + " mCurrentGuide=" + mCurrentGuide);
        if (mCurrentGuide != null)
        {
            if (mCurrentGuide.Window == name)
            {
                StartGuide(window);
            }
            else if (mCurrentGuide.CancelWindows != null && System.Array.Exists(mCurrentGuide.CancelWindows, (x) =>
            {
                return x == name;
            }))
            {
                // Cleared first because CheckNewGuide returns false at once while a guide is
                // current.
                mCurrentGuide = null;
                CheckNewGuide(window);
            }
        }
        else
        {
            CheckNewGuide(window);
        }
    }

    /// <summary>
    /// Returns true only when a step was started. Nothing starts while the MainScript Guide switch
    /// is off, a guide is active, or player data has not been loaded yet.
    /// </summary>
    public bool CheckNewGuide(GameObject window)
    {
        if (!MainScript.Instance.Guide)
        {
            return false;
        }
 
        if (mCurrentGuide != null)
            return false;

        if (Singleton<PlayerDataManager>.Instance.Data == null)
            return false;

        var guides = Singleton<NewGuideBaseManager>.Instance.GetAllItem();
        foreach (var guide in guides)
        {
            // Only first steps (Step 0 or 1) can begin a guide; later steps are reached only
            // through Process.
            if (guide.Step > 1)
                continue;

            bool result = true;

            if (result && GuideFinished(guide.ID))
                result = false;

            if (result && guide.PreGuide > 0 && !GuideFinished(guide.PreGuide))
                result = false;

            if (result && guide.Quest > 0 && !QuestFinished(guide.Quest))
                result = false;

            if (result)
            {
                GameObject gameObject = window;
                string name = guide.Window;
                // A passed window qualifies only if its GameObject name equals the step's window
                // name; with no window, that name is looked up with Transform.Find under the UI
                // root.
                if (window)
                {
                    if (window.name != name)
                    {
                        gameObject = null;
                    }
                }
                else
                {
                    Transform localtransform = WindowRoot.Instance.UI.transform.Find(name);
                    gameObject = localtransform ? localtransform.gameObject : null;
                }

                if (gameObject)
                {
                    // The first ready guide in table order wins and stops the search.
                    mCurrentGuide = guide;
                    StartGuide(gameObject);
                    return true;
                }
            }
        }

        return false;
    }

    private void StartGuide(GameObject window)
    {
        Debug.LogWarningFormat("新手引导步骤: ID[{0}] Name[{1}] Step[{2}]", mCurrentGuide.ID, mCurrentGuide.Name, mCurrentGuide.Step);

        Window<GuideWnd>.Open().Bind(window);
    }

    /// <summary>
    /// Ends the guide when the current step is flagged Finished or no row exists for (ID, Step +
    /// 1). Otherwise the next step becomes current even if its window is not open yet. OnWindowOpen
    /// then starts it once that window opens.
    /// </summary>
    public void Process()
    {
        if (mCurrentGuide == null)
            return;

        if (mCurrentGuide.Finished > 0)
        {
            RequestGuideFinish(mCurrentGuide.ID);
            return;
        }

        int id = mCurrentGuide.ID;
        mCurrentGuide = Singleton<NewGuideBaseManager>.Instance.GetItem(id, mCurrentGuide.Step + 1);
        if (mCurrentGuide == null)
        {
            RequestGuideFinish(id);
            return;
        }
        Transform localtransform = WindowRoot.Instance.UI.transform.Find(mCurrentGuide.Window);
        if (localtransform)
        {
            StartGuide(localtransform.gameObject);
        }

    }

    /// <summary>
    /// Records the guide as finished before clearing it, so CheckNewGuide will not offer it again.
    /// </summary>
    public void Skip()
    {
        if (mCurrentGuide != null)
            RequestGuideFinish(mCurrentGuide.ID);
        mCurrentGuide = null;
    }

    /// <summary>
    /// Clears the active step first. A guide already recorded as finished is not sent to
    /// PlayerDataManager a second time.
    /// </summary>
    private void RequestGuideFinish(int id)
    {
        mCurrentGuide = null;
        if (GuideFinished(id))
            return;
        Singleton<PlayerDataManager>.Instance.RequestGuideFinish(id);
        Debug.LogWarningFormat("完成引导: ID[{0}]", id);
    }

    /// <summary>
    /// Linear search of the saved guide records by ID; PlayerDataManager's data must be loaded.
    /// </summary>
    public bool GuideFinished(int id)
    {
        return Singleton<PlayerDataManager>.Instance.Guides.List.Exists((x) =>
        {
            return x.ID == id;
        });
    }

    public bool QuestFinished(int id)
    {
        return Singleton<PlayerDataManager>.Instance.Quests.List.Exists((x) =>
        {
            return x.ID == id;
        });
    }


}
