using System;

/// <summary>
/// One instance per type, made on first use. Non-public constructors are allowed, so the table
/// managers can keep theirs internal. Not thread safe.
/// </summary>
public class Singleton<T>
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return mInstance;
        }
    }
}
