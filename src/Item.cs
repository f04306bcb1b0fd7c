/*
 * Protobuf-serialized inventory item. ID, Base, Num and Attrib are serialized, while ItemBase is
 * filled in afterwards by Init from ItemBaseManager using Base. ItemAttrib carries the equipped
 * state and the enhancement level.
 */
using ProtoBuf;

//个人物品栏
[ProtoContract]
public class Item : ICommand
{
    //唯一ID
    [ProtoMember(1)]
    public int ID
    {
        get;
        set;
    }
    //表格ID
    [ProtoMember(2)]
    public int Base
    {
        get;
        set;
    }
    //数量
    [ProtoMember(3)]
    public int Num
    {
        get;
        set;
    }
    [ProtoMember(4)]
    public ItemAttrib Attrib
    {
        get;
        set;
    }

    /// <summary>
    /// Has no ProtoMember, so it is not serialized and must be restored by calling Init after
    /// deserialization.
    /// </summary>
    public ItemBase ItemBase
    {
        get;
        set;
    }

    public Item ()
    {
        // Gives a newly built item a non-null Attrib.
        Attrib = new ItemAttrib ();
    }

    public bool Init ()
    {
        ItemBase = Singleton<ItemBaseManager>.Instance.GetItem (Base);

        if (ItemBase == null)
        {
            UnityEngine.Debug.LogErrorFormat ("Item: 找不到表格数据ItemBase[{0}]", Base);

            // Returns false and leaves ItemBase null when Base has no table row.
            return false;
        }

        return true;
    }

    public EquipItem ToEquipItem ()
    {
        // Only equipment items become EquipItems. Before Init it always returns null.
        return ItemBase != null && ItemBase.MainType == (int)ItemType.Equipment ? new EquipItem (this) : null;
    }
}

[ProtoContract]
public class ItemAttrib : ICommand
{
    //过程属性
    //是否配戴上栏 1(有装备)/0
    [ProtoMember(1)]
    public int Equiped
    {
        get;
        set;
    }
    //强化等级 装备使用属性
    [ProtoMember(2)]
    public int Level
    {
        get;
        set;
    }

    public bool PlayerEquiped
    {
        // Only Put_On counts as equipped.
        get { return Equiped == (int)PlayerEquipeState.Put_On; }
    }

    public ItemAttrib()
    {

    }
}
