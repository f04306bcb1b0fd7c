using UnityEngine;

public static class InputHelper
{
    /// <summary>
    /// Drops the touches and keys still pending, so a press made before a scene change does not act
    /// in the new scene.
    /// </summary>
    public static void Clear()
    {
        Input.ResetInputAxes();
    }
}
