using UnityEngine;

/// <summary>
/// Holds the data WindowExtensions binds to a GameObject.
/// </summary>
public class UserData : MonoBehaviour
{
    public object Data;
}
