/*
 * Helpers that attach an arbitrary object to a GameObject through a UserData component, created on
 * first use, read it back cast to T, and find a component by child path.
 */
using UnityEngine;

public static class WindowExtensions
{
    /// <summary>
    /// 为GameObject绑定数据
    /// </summary>
    public static void SetUserData(this GameObject gameObject, object data)
    {
        UserData userData = gameObject.GetComponent<UserData>();
        if (!userData)
        {
            userData = gameObject.AddComponent<UserData>();
        }
        userData.Data = data;
    }

    /// <summary>
    /// 查找GameObject绑定的数据
    /// </summary>
    public static T GetUserData<T>(this GameObject gameObject)
    {
        UserData userData = gameObject.GetComponent<UserData>();
        // Returns default(T) when no data was set; a stored object of another type makes the cast
        // throw.
        return userData ? (T)userData.Data : default(T);
    }

    public static T GetComponent<T>(this Transform transform, string path) where T : UnityEngine.Component
    {
        var trans = transform.Find(path);
        if(!trans)
        {
            // A missing path yields null rather than an exception.
            return null;
        }
        return trans.GetComponent<T>();
    }
}
