/*
 * Turns Unity layer names into bitmasks for physics queries and tests whether a layer index falls
 * inside a mask.
 */
using UnityEngine;

public static class LayerMaskHelper
{
    public static int UnitLayerMask
    {
        get { return GetLayerMask("Unit"); }
    }

    public static int ObstructMask
    {
        get { return GetLayerMask("Obstruct"); }
    }

    public static int GroundMask
    {
        get { return GetLayerMask("Ground"); }
    }

    public static int RandomItemLayerMask
    {
        get { return GetLayerMask("Unit","RandomItem"); }
    }

    public static int GetLayerMask(params string[] layerNames)
    {
        int mask = 0;

        foreach (var layerName in layerNames)
        {
            var id = LayerMask.NameToLayer(layerName);
            // NameToLayer returns -1 for unknown names, which are skipped, so a list of only
            // unknown names gives a mask of 0.
            if (id >= 0)
            {
                mask |= 1 << id;
            }
        }

        return mask;
    }

    public static bool CompareLayer(int layer1, int layer2)
    {
        // layer1 is a layer index and layer2 a mask: layer 8 with mask 0x100 gives true.
        return ((1 << layer1) & layer2) != 0;
    }
}
