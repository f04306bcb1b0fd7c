/*
 * Base NGUI window behaviour whose open, reopen and close hooks activate or destroy its
 * GameObject. When a subclass returns true from ResourcesWnd, opening also attaches a bar built
 * from a prefab and shows the player's gold and gem counts on it.
 */
using UnityEngine;

public class BaseWindow : MonoBehaviour
{
	private GameObject mResourcesWnd;

	public virtual string Name
	{
		get { return string.Empty; }
	}

	public virtual bool ResourcesWnd
	{
		get { return false; }
	}

	public virtual void OnWindowReopen()
	{
		// Under Unity's equality a destroyed component compares equal to null, so reopening one
		// does nothing.
		if (this != null)
			NGUITools.SetActive(gameObject, true);
	}

	public virtual void OnWindowOpen()
	{
		if (ResourcesWnd)
		{
			var go = Resources.Load<GameObject>("ResourcesWnd");
			if (!go)
			{
				Debug.LogError("BaseWindow: 找不到预设体[ResourcesWnd]");
				return;
			}
			mResourcesWnd = NGUITools.AddChild(gameObject, go);
			// Three depth steps above this window's panel puts the bar on top of it; both objects
			// must carry a UIPanel.
			mResourcesWnd.GetComponent<UIPanel>().depth = transform.GetComponent<UIPanel>().depth + 3;
			OnWindowResources();
		}
	}

	public virtual void OnWindowClose()
	{
		NGUITools.Destroy(gameObject);
	}

    public virtual void OnWindowResources()
    {
		if (!ResourcesWnd)
			return;
		// mResourcesWnd is only set in OnWindowOpen, so this must not run before it.
		var userAttrib = PlayerDataManager.Instance.UserAttrib;
		var labelGold = mResourcesWnd.transform.GetComponent<UILabel>("AnchorTopRight/LabelGold");
		labelGold.text = userAttrib.Gold.ToString();
		var labelFragment = mResourcesWnd.transform.GetComponent<UILabel>("AnchorTopRight/LabelFragment");
		labelFragment.text = userAttrib.Gem.ToString();
    }
}
