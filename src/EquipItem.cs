/*
 * Pairs an Item with its EquipAttrib table row, looked up by the item's Base ID.
 */
using UnityEngine;

public class EquipItem
{
    public EquipItem(Item item)
    {
        mItem = item;
        mEquipAttrib = Singleton<EquipAttribManager>.Instance.GetItem(item.Base);

        // A missing row is only logged, and EquipAttrib stays null.
        if (mEquipAttrib == null)
        {
            Debug.LogErrorFormat("EquipItem: 找不到表格数据EquipAttribManager ID[{0}]", item.Base);
        }
    }

    public Item Item
    {
        get { return mItem; }
    }

    public ItemBase ItemBase
    {
        // Read from the Item, so it is null until Item.Init has run.
        get { return mItem.ItemBase; }
    }

    public EquipAttrib EquipAttrib
    {
        get { return mEquipAttrib; }
    }

    private Item mItem;
    private EquipAttrib mEquipAttrib;
}
