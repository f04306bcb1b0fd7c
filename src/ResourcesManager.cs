/*
 * Loads assets by a type key. When OnAssetBundle registered a bundle under that key, the asset
 * comes from it, possibly null; otherwise it comes from Resources. The bundle table is static, so
 * registrations are shared by every caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesManager : Singleton<ResourcesManager>
{
    public ResourcesManager()
    {
    }

    public static void OnAssetBundle(string name, AssetBundle assetBundle)
    {
        // Registering the same name again replaces the earlier bundle.
        mAssetBundles[name] = assetBundle;
    }

    public static T Load<T>(string type, string name) where T : UnityEngine.Object
    {
        AssetBundle assetBundle = null;
        if (mAssetBundles.TryGetValue(type, out assetBundle))
        {
            return assetBundle.LoadAsset(name, typeof(T)) as T;
        }
        return Resources.Load<T>(name);
    }

    public void Clear()
    {
        Resources.UnloadUnusedAssets();
    }

    static Dictionary<string, AssetBundle> mAssetBundles = new Dictionary<string, AssetBundle>();
}
