/*
 * Builds a scrollable grid with one slot per unit, each showing a 3D model, a lock mark when the
 * unit is not in the backpack and a quality-tinted emission, and lets the player pick an owned
 * unit or buy a random ball. Start and OnWindowReopen both rebuild the grid with Init and then
 * select the player's current role with InitUnit, so the slot names set in Init must exist before
 * InitUnit looks them up. Selection state lives in mUnitBase and mCenteredObject. Purchases change
 * gold, backpack, roll count and experience in PlayerDataManager before saving.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class BallWnd : BaseWindow
{
	UIScrollView mScrollView;
	UIScrollBar mScrollBar;
	UIGrid mItemGrid;
	private Transform mItemControl;
	UnitBase mUnitBase;
	private Transform mCenteredObject;
	UILabel mLabelColor;
	UILabel mLabelPrice;
	UILabel mLabelSize;
	UIToggle mToggleRandom;

	private void Awake()
	{
		mScrollView = transform.GetComponent<UIScrollView>("AnchorCenter/Scroll View");
		mItemGrid = transform.GetComponent<UIGrid>("AnchorCenter/Scroll View/ItemGrid");
		mItemControl = transform.Find("AnchorCenter/Scroll View/ItemGrid/ItemControl");
		mScrollBar = transform.GetComponent<UIScrollBar>("AnchorCenter/ScrollBar");
		mLabelColor = transform.GetComponent<UILabel>("AnchorCenter/LabelName/Label/LabelColor");
		mLabelSize = transform.GetComponent<UILabel>("AnchorCenter/LabelName/Label");
		mLabelPrice = transform.GetComponent<UILabel>("AnchorBottom/SpriteBottom/ButtonRight/Label");
		mToggleRandom = transform.GetComponent<UIToggle>("AnchorBottom/SpriteBottom/ToggleRandom");

		// The item template stays hidden; Init clones it once per unit with NGUITools.AddChild and
		// activates each clone.
		NGUITools.SetActive(mItemControl.gameObject, false);
	}

	public void SetParent(Transform t)
	{
		transform.parent = t;
	}

	public override void OnWindowReopen()
	{
		base.OnWindowReopen();
		Init();
		InitUnit(PlayerDataManager.Instance.UserAttrib.Role);
	}

	void Start()
	{
		Init();
		InitUnit(PlayerDataManager.Instance.UserAttrib.Role);
	}

	private void Init()
	{
		// Price label and random toggle are refreshed from player data on every open, so values
		// saved by OnClickRandomBall and OnClickToggleRandom show up here.
		mLabelPrice.text = PlayerDataManager.Instance.GetRandomABallGold().ToString();
		mToggleRandom.value = PlayerDataManager.Instance.UserAttrib.RandBall > 0;

		int count = 0;
		foreach (UnitBase unit in UnitBaseManager.Instance.GetAllItem())
		{
			if (PlayerDataManager.Instance.BackPack.ExistItemWaitBase(unit.ID))
			{
				count++;
			}
		}

		// Shows owned over total: 3 owned of 10 units gives "3/10".
		mLabelSize.text = count + "/" + UnitBaseManager.Instance.GetAllItem().Length;

		// Old slots are removed first so a reopen does not duplicate the grid.
		foreach (Transform child in mItemGrid.GetChildList())
		{
			NGUITools.Destroy(child.gameObject);
		}

		foreach (UnitBase unit in UnitBaseManager.Instance.GetAllItem())
		{
			GameObject go = NGUITools.AddChild(mItemGrid.gameObject, mItemControl.gameObject);
			NGUITools.SetActive(go, true);

			// Slot name is the unit ID; InitUnit finds slots by this name and OnClickButtonCar
			// parses it back.
			go.name = unit.ID.ToString();

			GameObject g = null;

			Transform rotation = go.transform.Find("Rotation");
			// A clone whose Rotation already holds a model reuses it; otherwise the unit's
			// ShowPrefab is loaded from Resources.
			if (rotation.childCount > 0)
			{
				g = rotation.GetChild(0).gameObject;
			}
			else
			{
				GameObject prefab = Resources.Load<GameObject>(unit.ShowPrefab);
				if(prefab == null)
				{
					Debug.LogErrorFormat("CarsWnd: 找不到预设体[{0}]", unit.ShowPrefab);
					// A missing prefab is logged and the rest of this slot's setup is skipped,
					// leaving the slot without a model.
					continue;
				}
				g = NGUITools.AddChild(rotation.gameObject, prefab);
				Transform[] childs = g.GetComponentsInChildren<Transform>();
				foreach(Transform child in childs)
				{
					// Every descendant is moved to the UI layer so the model renders with the NGUI
					// widgets.
					child.gameObject.layer = LayerMask.NameToLayer("UI");
				}

				Transform p = g.transform.Find("Particle");
				if(p)
				{
					p.gameObject.SetActive(false);
				}
			}

			g.transform.localPosition = Vector3.zero;
			g.transform.localRotation = Quaternion.identity;
			g.transform.localScale = new Vector3(360, 360, 360);

			// The Animator is disabled so the model stays in its placed pose.
			Animator animator = g.transform.GetComponentInChildren<Animator>();
			animator.enabled = false;

			UISprite lockSprite = go.transform.GetComponent<UISprite>("SpriteLock");
			if(PlayerDataManager.Instance.BackPack.ExistItemWaitBase(unit.ID))
			{
				NGUITools.SetActive(lockSprite.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(lockSprite.gameObject, true);
			}

			// The unit ID doubles as the item ID here, and that item's quality colour tints the
			// _Emission of every mesh in the model.
			Color color = UIHelper.GetQualityColor(ItemBaseManager.Instance.GetItem(unit.ID).Quality);
			MeshRenderer[] mrs = g.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer mr in mrs)
			{
				mr.material.SetColor("_Emission", color);
			}
		}

		// Grid and scroll view are laid out once, after all slots exist.
		mItemGrid.Reposition();
		mScrollView.ResetPosition();
		mScrollView.RestrictWithinBounds(false);
	}

	/// <summary>
	/// Selects a unit, returning without changes if the ID has no unit, no item or is not in the
	/// backpack. Picking the slot already centered switches the main window to its start button;
	/// picking another stops and rewinds the old slot's tweens. Then it shows the quality name in
	/// its colour, centers the new slot, tells GameLevel to change the ball and replays the new
	/// slot's tweens.
	/// </summary>
	public void InitUnit(int id)
	{
		UnitBase unit = UnitBaseManager.Instance.GetItem(id);
		if(unit == null)
		{
			return;
		}

		ItemBase item = ItemBaseManager.Instance.GetItem(unit.ID);
		if(item == null)
		{
			return;
		}

		switch((EItemQuality)item.Quality)
		{
			case EItemQuality.BLUE:
				break;
			case EItemQuality.PURPLE:
				break;
			case EItemQuality.ORANGE:
				break;
		}
		
		if(!PlayerDataManager.Instance.BackPack.ExistItemWaitBase(item.ID))
		{
			return;
		}

		mUnitBase = unit;

		if(mCenteredObject != null)
		{
			if(mCenteredObject.name.Equals(id.ToString()))
			{
				Window<InGameMainWnd>.Instance.SwitchToStartButton();
			}
			else
			{
				UITweener[] uiTweeners = mCenteredObject.GetComponentsInChildren<UITweener>();
				foreach(UITweener uiTweener in uiTweeners)
				{
					uiTweener.ResetToBeginning();
					uiTweener.enabled = false;
				}
			}
		}

		mLabelColor.text = string.Format("[{0}]{1}[-]", UIHelper.GetQualityColorString(item.Quality), Localization.Get(UIHelper.GetQualityName(item.Quality), true));
		mCenteredObject = mItemGrid.transform.Find(id.ToString());
		GameLevel.Instance.ChangeBall(id, false);
		UITweener[] tweeners = mCenteredObject.GetComponentsInChildren<UITweener>();
		foreach(UITweener tw in tweeners)
		{
			tw.enabled = true;
			tw.ResetToBeginning();
			tw.PlayForward();
		}
	}

	private void OnClickButtonCar(GameObject sender)
	{
		// The button sits directly under the slot, whose name is the unit ID set in Init.
		int id = int.Parse(sender.transform.parent.name);
		InitUnit(id);
	}

	/// <summary>
	/// Buys a random ball: refuses when gold is below the price, draws an item from the weights of
	/// chest entry 1, then charges the price, adds the ball only if not already owned, counts the
	/// roll, grants experience equal to the price and saves before showing the result window.
	/// </summary>
	private void OnClickRandomBall(GameObject sender)
	{
		int value = PlayerDataManager.Instance.GetRandomABallGold();
		if(PlayerDataManager.Instance.UserAttrib.Gold < value)
		{
			Window<ErrorWnd>.Open().SetMessage("钻石不够");
			return;
		}

		int[] random = ChestRandomManager.Instance.GetItem(1).Random;
		ItemBase target = ItemBaseManager.Instance.GetItem(RandomUnitBaseID(random));

		// Gold is deducted once the draw gave a ball, so a null target costs nothing.
		if (target == null)
		{
			return;
		}
		PlayerDataManager.Instance.UserAttrib.Gold -= value;

		bool first = !PlayerDataManager.Instance.BackPack.ExistItemWaitBase(target.ID);

		if(!PlayerDataManager.Instance.BackPack.ExistItemWaitBase(target.ID))
		{
			PlayerDataManager.Instance.BackPack.AddItem(target.ID, 1);
		}

		PlayerDataManager.Instance.UserAttrib.RollCount++;
	
		bool levelUp =PlayerDataManager.Instance.AddExp(value, false);

		PlayerDataManager.Instance.Save();

		Window<InGameMainWnd>.Instance.UpdateGold(true);
		Window<RandomBallWnd>.Open().Bind(target, value, levelUp);
	}

	/// <summary>
	/// Draws in two steps: a quality by weight, then a uniform pick among ball items of that
	/// quality. Weight i maps to quality i + 1; with weights {50, 30, 20} the sum is 100, and a
	/// roll of 65 becomes 15 after the first weight and -15 after the second, so quality 2 is
	/// chosen. An empty weight array leaves GREEN, and a quality with no balls returns 0.
	/// </summary>
	private int RandomUnitBaseID(int[] random)
	{
		EItemQuality quality = EItemQuality.GREEN;

		//根据品质权值随机出一个品质
		int sum = 0;
		for(int i = 0; i < random.Length; i++)
		{
			sum = sum + random[i];
		}

		int rnd = UnityEngine.Random.Range(0, sum);
		for (int i = 0; i < random.Length; i++)
		{
			rnd = rnd - random[i];

			if (rnd < 0)
			{
				quality = (EItemQuality)(i + 1);
				break;
			}
		}

		//获得所有该品质的球
		List<ItemBase> all = new List<ItemBase>();
		foreach (ItemBase ib in ItemBaseManager.Instance.GetAllItem())
		{
			if (ib.SubType != (int)EItemSubType.BALL)
			{
				continue;
			}

			if (ib.Quality != (int)quality)
			{
				continue;
			}

			all.Add(ib);
		}

		//随机出一个球
		if (all.Count <= 0)
		{
			return 0;
		}

		ItemBase rndItem = all[UnityEngine.Random.Range(0, all.Count)];
		return rndItem.ID;
	}
	
	public void SetAnthorBottomLocPos(Vector3 pos)
	{
		Transform anchorBottom = transform.Find("AnchorBottom");
		anchorBottom.localPosition = pos;
	}

	/// <summary>
	/// Stores the toggle as RandBall 1 or 0 and saves; Init turns it back into the toggle with
	/// RandBall &gt; 0.
	/// </summary>
	private void OnClickToggleRandom(GameObject sender)
	{
		Debug.Log("OnClickToggleRandom.value=" + mToggleRandom.value);
		if(mToggleRandom.value)
		{
			PlayerDataManager.Instance.UserAttrib.RandBall = 1;
		}
		else
		{
			PlayerDataManager.Instance.UserAttrib.RandBall = 0;
		}

		PlayerDataManager.Instance.Save();
	}
}
