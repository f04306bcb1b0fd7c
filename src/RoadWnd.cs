/*
 * Lists every road item in a scrolling grid, locks the roads the player does not own and shows
 * owned over total. It also lets the player pick an owned road or toggle random road selection.
 * Init rebuilds the grid and names each entry after its item ID. InitUnit uses that name to find
 * the entry, stops the previous selection's tweens, plays the new one's and switches the road in
 * GameLevel. Start and OnWindowReopen run Init before InitUnit with the saved road, so the lookup
 * sees the rebuilt grid.
 */
using UnityEngine;

public class RoadWnd : BaseWindow
{
    private UIScrollView mScrollView;
    private UIScrollBar mScrollBar;
    private UIGrid mItemGrid;
    private Transform mItemControl;
    private UnitBase mUnitBase;
    private Transform mCenteredObject;

    private UILabel mLabelSize;

    private UIToggle mToggleRandom;

    public void SetParent(Transform t)
    {
        transform.parent = t;
    }

    public override void OnWindowReopen()
    {
        base.OnWindowReopen();
        Init();
        InitUnit(Singleton<PlayerDataManager>.Instance.UserAttrib.Road);
    }

    private void Awake()
    {
        mScrollView = transform.GetComponent<UIScrollView>("AnchorCenter/Scroll View");
        mItemGrid = transform.GetComponent<UIGrid>("AnchorCenter/Scroll View/ItemGrid");
        mItemControl = transform.Find("AnchorCenter/Scroll View/ItemGrid/ItemControl");
        mScrollBar = transform.GetComponent<UIScrollBar>("AnchorCenter/ScrollBar");

        mLabelSize = transform.GetComponent<UILabel>("AnchorCenter/LabelName/Label");

        mToggleRandom = transform.GetComponent<UIToggle>("AnchorBottom/SpriteBottom/ToggleRandom");

        NGUITools.SetActive(mItemControl.gameObject, false);
    }

    // Use this for initialization
    void Start()
    {
        Init();
        InitUnit(Singleton<PlayerDataManager>.Instance.UserAttrib.Road);
    }

    private void Init()
    {
        // OnClickToggleRandom stores RandRoad as 1 or 0; any positive value reads as on here.
        mToggleRandom.value = Singleton<PlayerDataManager>.Instance.UserAttrib.RandRoad > 0;

        int count = 0;
        int max = 0;
        foreach (var item in Singleton<ItemBaseManager>.Instance.GetAllItem())
        {
            if (item.SubType != (int)EItemSubType.ROAD)
                continue;
            max++;

            if (Singleton<PlayerDataManager>.Instance.BackPack.ExistItemWaitBase(item.ID))
            {
                count++;
            }
        }

        mLabelSize.text = count + "/" + max;

        foreach (Transform trans in mItemGrid.GetChildList())
        {
            NGUITools.Destroy(trans.gameObject);
        }

        foreach (var attrib in Singleton<ItemBaseManager>.Instance.GetAllItem())
        {
            if (attrib.SubType != (int)EItemSubType.ROAD)
                continue;

            GameObject go = NGUITools.AddChild(mItemGrid.gameObject, mItemControl.gameObject);
            NGUITools.SetActive(go, true);
            // The entry is named after the item ID. OnClickButtonRoad parses that name back, and
            // InitUnit finds the entry by it.
            go.name = attrib.ID.ToString();
            
            Texture2D tex = Resources.Load<Texture2D>("Road/" + attrib.Model);

            // When the texture is missing, the entry stays in the grid under its ID name but gets
            // no texture or lock setup.
            if (tex == null)
            {
                Debug.LogErrorFormat("CarsWnd: 找不到Texture2D[{0}]", attrib.Model);
                continue;
            }

            Transform parentBtn = go.transform.Find("Button");

            UITexture imgTexture = parentBtn.GetComponent<UITexture>("Background");
            imgTexture.mainTexture = tex;

            UISprite spriteLock = go.transform.GetComponent<UISprite>("SpriteLock");

            // The lock sprite shows exactly when the backpack lacks the road.
            if (Singleton<PlayerDataManager>.Instance.BackPack.ExistItemWaitBase(attrib.ID))
            {
                NGUITools.SetActive(spriteLock.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(spriteLock.gameObject, true);
            }
        }

        // After the rebuild, the grid is laid out again and the scroll view returns to its start,
        // held within its content bounds.
        mItemGrid.Reposition();
        mScrollView.ResetPosition();
        mScrollView.RestrictWithinBounds(false);

    }

    private void InitUnit(int id)
    {
        ItemBase attrib = Singleton<ItemBaseManager>.Instance.GetItem(id);

        // An unknown ID, or a road not in the backpack, leaves the current selection as it is, so
        // clicking a locked entry does nothing.
        if (attrib == null)
        {
            return;
        }

        switch ((EItemQuality)(attrib.Quality))
        {
            case EItemQuality.BLUE:
                break;
            case EItemQuality.PURPLE:
                break;
            case EItemQuality.ORANGE:
                break;
            default:
                break;
        }

        if (!Singleton<PlayerDataManager>.Instance.BackPack.ExistItemWaitBase(attrib.ID))
        {
            return;
        }

        // The previous selection's tweens are reset and disabled only when it is a different ID.
        // Reselecting the same entry just restarts its tweens below.
        if (mCenteredObject != null)
        { 
            if (mCenteredObject.name.Equals(id.ToString()))
            { 
            }
            else
            {
                foreach (var tweener in mCenteredObject.GetComponentsInChildren<UITweener>())
                {
                    tweener.ResetToBeginning();
                    tweener.enabled = false;
                }
            }

        }
        mCenteredObject = mItemGrid.transform.Find(id.ToString());
        GameLevel.Instance.ChangeRoad(id);

        foreach (var tweener in mCenteredObject.GetComponentsInChildren<UITweener>())
        {
            tweener.enabled = true;
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    private void OnClickButtonRoad(GameObject sender)
    {
        // The clicked button's parent is the grid entry whose name Init set to the item ID.
        int id = int.Parse(sender.transform.parent.name);

        InitUnit(id);
    }

    public void SetAnthorBottomLocPos(Vector3 pos)
    {
        // This moves the AnchorBottom root directly, not any child inside it.
        Transform anchor = this.transform.Find("AnchorBottom");
        anchor.localPosition = pos; 
    }

    private void OnClickToggleRandom(GameObject sender)
    {
        Debug.Log("OnClickToggleRandom.value=" + mToggleRandom.value);
        // The toggle is stored as 1 or 0 and saved at once, in the form Init reads back with
        // RandRoad > 0.
        if (mToggleRandom.value)
        {
            Singleton<PlayerDataManager>.Instance.UserAttrib.RandRoad = 1;
        }
        else
        {
            Singleton<PlayerDataManager>.Instance.UserAttrib.RandRoad = 0;
        }
        Singleton<PlayerDataManager>.Instance.Save();
    }
}
