/*
 * Builds a player's combined stats by copying a fixed list of named integer fields off arbitrary
 * objects through reflection and adding them up. CalcEquipAttrib reads each name in AttribNames
 * from a source object with GetAttribValue and writes it into a new PlayerAttrib with
 * SetAttribValue. AttribMerger adds one PlayerAttrib into another field by field. AttribEquip
 * deep-copies the base stats, then folds in the attributes of every equipped item and of every
 * talent found for the player's talent ids.
 */
using System.Reflection;
using System.ComponentModel;

public static class AttribHelper
{
    /// <summary>
    /// Each name must match a public field on PlayerAttrib and on the source objects; a name
    /// missing from the source reads as 0, and one missing from PlayerAttrib is skipped.
    /// </summary>
    public static readonly string[] AttribNames = new string[]{ 
        "NitrogenAcceleration"
        ,"EnginePower"
        ,"TireGrip"
        ,"Spring"
        ,"MaximumSpeed"
        ,"NitrogenMultiple"
        ,"FractionMultiple"
        ,"RewardExpMultiple"
        ,"RewardGoldMultiple",
    };

    public static string GetAttribDesc<T>(string name)
    {
        var type = typeof(T);
        FieldInfo info = type.GetField(name);
        if (info == null)
            return string.Empty;

        // The field must carry a DescriptionAttribute, because only the first entry of the result
        // is read.
        var atts = info.GetCustomAttributes(typeof(DescriptionAttribute), false);
        var description = atts[0] as DescriptionAttribute;
        return description.Description;
    }

    public static T GetAttribValue<T>(object obj, string name)
    {
        if (obj == null)
            return default(T);

        var type = obj.GetType();
        FieldInfo info = type.GetField(name);
        if (info == null)
            return default(T);

        // The cast unboxes, so the field's runtime type must be exactly T; for CalcEquipAttrib
        // that means int.
        return (T)info.GetValue(obj);
    }

    public static void SetAttribValue<T>(object obj, string name, T value)
    {
        if (obj == null)
            return;
        var type = obj.GetType();
        FieldInfo info = type.GetField(name);
        if (info == null)
            return;
        info.SetValue(obj, value);
    }

    public static PlayerAttrib CalcEquipAttrib(object obj)
    {
        PlayerAttrib attrib = new PlayerAttrib();
        for (int i=0; i<AttribNames.Length; ++i){
            var name = AttribNames[i];
            // An int field missing from obj comes back as default(int), so that stat is set to 0
            // rather than left out.
            SetAttribValue(attrib, name, GetAttribValue<int>(obj, name));
        }
        return attrib;
    }

    public static PlayerAttrib AttribMerger(PlayerAttrib source, PlayerAttrib value)
    {
        // Adds into source itself and returns it, so the first argument is changed in place.
        source.NitrogenAcceleration += value.NitrogenAcceleration;
        source.EnginePower += value.EnginePower;
        source.TireGrip += value.TireGrip;
        source.Spring += value.Spring;
        source.MaximumSpeed += value.MaximumSpeed;
        source.NitrogenMultiple += value.NitrogenMultiple;
        source.FractionMultiple += value.FractionMultiple;
        source.RewardExpMultiple += value.RewardExpMultiple;
        source.RewardGoldMultiple += value.RewardGoldMultiple;
        return source;
    }

    public static PlayerAttrib AttribEquip(PlayerAttrib playerAttrib, PlayerData playerData)
    {
        // The copy keeps the in-place additions of AttribMerger from changing the caller's
        // playerAttrib.
        PlayerAttrib pa = GlobalScript.DeepCopy(playerAttrib);

        var equips = playerData.Packages.BackPack.FindEquipItems();
        foreach (var item in equips)
        {
            var equip = item.ToEquipItem().EquipAttrib;
            if (equip == null)
                continue;

            var attr = AttribHelper.CalcEquipAttrib(equip);
            pa = AttribHelper.AttribMerger(pa, attr);
        }

        // Talent ids with no entry in TalentBaseManager are skipped rather than failing.
        foreach (var id in playerData.TalentDatas.List)
        {
            var talent = Singleton<TalentBaseManager>.Instance.GetItem(id);
            if (talent == null)
                continue;

            var attr = AttribHelper.CalcEquipAttrib(talent);
            pa = AttribHelper.AttribMerger(pa, attr);
        }
        return pa;
    }
}
