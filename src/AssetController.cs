/*
 * Keeps one AssetBundle slot per integer id. InitializeAssetController must run first to size the
 * array. LoadBundle unloads the slot's current bundle before loading the new one. GetAllAssets
 * returns null when the slot holds nothing.
 */
using UnityEngine;
using UnityEngine.UI;




public static class AssetController {
        
	private static AssetBundle[] assetBundles;
    
    public static void InitializeAssetController(int types)
    {
        assetBundles = new AssetBundle[types];
    }

    /// <summary>
    /// Ucita se bundle sa zadanim imenom.
    /// </summary>
    /// <param name="id">Tip load bundle-a.</param>
    public static void LoadBundle(int id, string name)
    {
        // Unload(true) also releases objects already loaded from the previous bundle.
        UnloadBundle(id);

        if (name != null)
        {
            // The path points inside the Android package's assets/Android folder, with a .unity3d
            // extension added.
            assetBundles[id] = AssetBundle.LoadFromFile("jar:file://" + Application.dataPath + "!/assets/Android/" + name + ".unity3d");

        }
    }

    /// <summary>
    /// Unload neki postojeci bundle.
    /// </summary>
    public static void UnloadBundle(int id)
    {
        if (assetBundles[id] != null)
        {
            assetBundles[id].Unload(true);
        }
    }

    public static T[] GetAllAssets<T>(int id) where T : UnityEngine.Object
    {
        if (assetBundles[id] != null)
        {
            return assetBundles[id].LoadAllAssets<T>();
        }

        return null;
    }
}
