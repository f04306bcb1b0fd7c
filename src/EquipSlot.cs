/*
 * Component that holds a GameObject reference through EquipObject, with no further logic.
 */
using UnityEngine;

public class EquipSlot : MonoBehaviour
{
    public EquipSlot()
    {
    }
    
    public GameObject EquipObject
    {
        get
        {
            return mEquipObject;
        }
        set
        {
            mEquipObject = value;
        }
    }
    
    private GameObject mEquipObject;
}
