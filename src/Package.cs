using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 物品栏. Items are keyed by their unique ID; items of one base stack onto a single entry.
/// </summary>
[ProtoContract]
public class Package
{
    [ProtoMember(1)]
    public Dictionary<int, Item> Items = new Dictionary<int, Item>();

    /// <summary>
    /// Adds num of baseId and returns the item holding it. A new item gets the next unique ID
    /// (highest in use plus one) and is Init()ed.
    /// </summary>
    public Item AddItem(int baseId, int num)
    {
        Item item = FindItemWaitBase(baseId);
        if (item == null)
        {
            int id = 1;
            foreach (var key in Items.Keys)
            {
                if (key >= id)
                    id = key + 1;
            }
            item = new Item();
            item.ID = id;
            item.Base = baseId;
            item.Init();
            Items.Add(id, item);
        }
        item.Num += num;
        return item;
    }

    public Item FindItemWaitBase(int baseId)
    {
        foreach (var item in Items.Values)
        {
            if (item.Base == baseId)
                return item;
        }
        return null;
    }

    public bool ExistItemWaitBase(int baseId)
    {
        return FindItemWaitBase(baseId) != null;
    }

    /// <summary>
    /// The equipped item of the given sub type, or null.
    /// </summary>
    public Item FindEquipItemWaitSub(int subType)
    {
        foreach (var item in Items.Values)
        {
            if (item.Attrib.PlayerEquiped && item.ItemBase != null && item.ItemBase.SubType == subType)
                return item;
        }
        return null;
    }

    public List<Item> FindEquipItems()
    {
        var list = new List<Item>();
        foreach (var item in Items.Values)
        {
            if (item.Attrib.PlayerEquiped)
                list.Add(item);
        }
        return list;
    }

    public void Init()
    {
        foreach (var item in Items.Values)
        {
            item.Init();
        }
    }
}
