/*
 * Loads a prefab by lower-cased path, spawns a copy as a child of this object and passes it to a
 * callback, caching loaded assets in a static dictionary shared by every ResObject. StartLoad or
 * StartLoadModel stores the path, and for models the class, weapon flag and effect path, then
 * starts LoadAsync unless a load already completed. LoadAsync checks the cache first; on a miss it
 * picks an asset bundle from the attached ObjectData or, without one, from classType and isWeapon,
 * and falls back to Resources when no bundle was picked. An optional effect prefab from vb_fx.dat
 * is spawned under the model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResObject : MonoBehaviour 
{
    public delegate void LoadingDoneCallback( GameObject obj );
    /// <summary>
    /// Keys are resource paths and effect paths; destroyed Unity objects compare equal to null, so
    /// LoadAsync removes such entries on lookup and loads them again.
    /// </summary>
    public static Dictionary<string, UnityEngine.Object> g_loadRes = new Dictionary<string, UnityEngine.Object>();

    public ObjectData   obj;
    public bool         isWeapon;
    public int   classType = -1;
    public int   itemGrade = 1;
    public int enchantlevel = 1;
    public string       effectPath;

    string              _resPath;
    public string resPath
    {
        get { return _resPath; }
        set { _resPath = value; }
    }

    bool _done = false;
    /// <summary>
    /// Becomes true only after the model has been spawned; while true both start methods skip
    /// loading, so reusing the component needs it set back to false.
    /// </summary>
    public bool isDone
    {
        get { return _done; }
        set { _done = value; }
    }

    public void StartLoad( string path, LoadingDoneCallback callback )
    {
        // path must not be null, since ToLower runs before the emptiness check, which therefore
        // only catches an empty string.
        _resPath = path.ToLower();

        if ( !string.IsNullOrEmpty(_resPath ) && !isDone )
        {
            // Started by name so the callback can be passed as the coroutine's single argument;
            // the string must match LoadAsync.
            StartCoroutine( "LoadAsync", callback );
        }
    }

    public void StartLoadModel( string path, int type, bool weapon, string effect, LoadingDoneCallback callback )
    {
        _resPath = path.ToLower();
        // classType and isWeapon steer the bundle choice only when obj is null; classType -1 means
        // no class.
        classType = type;
        isWeapon = weapon;
        effectPath = effect;

        if( !string.IsNullOrEmpty(_resPath ) && !isDone )
        {
            StartCoroutine( "LoadAsync", callback );
        }
    }

    IEnumerator LoadAsync( LoadingDoneCallback callback )
    {
        isDone = false;

        UnityEngine.Object resObj = null;
        UnityEngine.Object effectObj = null;
        // A destroyed cache entry is removed and resObj stays null, so the model is loaded again
        // below.
        if( g_loadRes.TryGetValue( resPath, out resObj ) )
        {
            if( resObj == null )
                g_loadRes.Remove( resPath );
        }

        if( !string.IsNullOrEmpty(effectPath) && g_loadRes.TryGetValue( effectPath, out effectObj ) )
        {
            if( effectObj == null )
                g_loadRes.Remove( effectPath );
        }
        AssetBundleManager.AssetInfo  asset = null;

        // With ObjectData, playerData decides by class, otherwise the monster, NPC or object flag;
        // without it, classType and isWeapon decide. A class outside those listed leaves asset
        // null, which sends the load to Resources.
        if( resObj == null )
        {
            if( obj != null )      // オブジェクトデータがある場合.
            {
                if( obj.playerData != null )
                {
                    if ( obj.playerData.charType.byClass == (byte)MiroZa.PC_CLASS.PC_EXILESS )        // 追放者.
                    {
                        asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_exile.dat");
                    }
                    else if ( obj.playerData.charType.byClass == (byte)MiroZa.PC_CLASS.PC_LANCER )        // ランサー.
                    {
                        asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_lancer.dat");
                    }
                    else if ( obj.playerData.charType.byClass == (byte)MiroZa.PC_CLASS.PC_EDGEWALKER )        // エッジ.
                    {
                        asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_edge.dat");
                    }
                    else if ( obj.playerData.charType.byClass == (byte)MiroZa.PC_CLASS.PC_GUNNER )        // ガンナー.
                    {
                        asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_gunner.dat");
                    }
                }
                else if( obj.isMonster )
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_monster_fantasy.dat");
                }
                else if( obj.isNPC )
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_npc_1.dat");
                }
                else if( obj.isObject )         // オブジェクト.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_fx.dat");
                }
            
                if( asset != null )
                {
                    // A prefab missing from the chosen bundle is retried in the monster bundle,
                    // which is not checked again; a miss there ends with the not-found log below.
                    if( asset.bundle.Contains(resPath + ".prefab") == false )
                    {
                        // 見つからない場合はモンスターバンドル.
                        asset = AssetBundleManager.instance.OpenAsssetBundle("vb_monster_fantasy.dat");
                    }
                }

            }
            else if( isWeapon == false )
            {
                if ( classType == (int)MiroZa.PC_CLASS.PC_EXILESS )        // 追放者.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_exile.dat");
                }
                else if ( classType == (int)MiroZa.PC_CLASS.PC_LANCER )        // ランサー.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_lancer.dat");
                }
                else if ( classType == (int)MiroZa.PC_CLASS.PC_EDGEWALKER )        // エッジ.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_edge.dat");
                }
                else if ( classType == (int)MiroZa.PC_CLASS.PC_GUNNER )        // ガンナー.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_gunner.dat");
                }
                else if ( classType == -1 )        // 無し （どのクラスも使われていない場合）.
                {
                    // -1 is the field default, so StartLoad without obj and without the weapon
                    // flag loads from the monster bundle.
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_monster_fantasy.dat");
                }
            }
            else         // 武器入る場合.
            {
                if ( classType == (int)MiroZa.PC_CLASS.PC_EXILESS )        // 追放者.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_exile_weapon.dat");
                }
                else if ( classType == (int)MiroZa.PC_CLASS.PC_LANCER )        // ランサー.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_lancer_weapon.dat");
                }
                else if ( classType == (int)MiroZa.PC_CLASS.PC_EDGEWALKER )        // エッジ.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_edge_weapon.dat");
                }
                else if ( classType == (int)MiroZa.PC_CLASS.PC_GUNNER )        // ガンナー.
                {
                    asset = AssetBundleManager.instance.OpenAsssetBundle("vb_player_gunner_weapon.dat");
                }
            }

            if( asset != null )
            {
                // Bundle entries are addressed by the lower-cased path plus .prefab; the loop
                // yields one frame at a time until loading completes.
                AssetBundleRequest req = asset.bundle.LoadAssetAsync( resPath + ".prefab" );

                while( !req.isDone )
                    yield return null;

                resObj = req.asset;
                if( resObj != null )
                {
                    if( g_loadRes.ContainsKey( resPath ) == false )
                        g_loadRes.Add( resPath, resObj );
                }
            }
            else
            {
                string resPath2 = resPath.Replace("assets/design", "temp");
                resPath2 = resPath2.Replace(".prefab", string.Empty);
                ResourceRequest req = Resources.LoadAsync( resPath2 );

                while( !req.isDone )
                    yield return null;

                // A missing Resources asset ends the coroutine silently: no effect load, no log,
                // no callback, and isDone stays false.
                if(req.asset == null)
                {
                    yield break;
                }

                resObj = req.asset;
                if( resObj != null )
                {
                    if( g_loadRes.ContainsKey( resPath ) == false )
                        g_loadRes.Add( resPath, resObj );
                }
            }
        }

        // Runs even when the model came from the cache; with no effectPath the effect bundle is
        // still opened but nothing is loaded from it.
        if( effectObj == null )
        {
            asset = AssetBundleManager.instance.OpenAsssetBundle("vb_fx.dat");
            if( asset != null )
            {
                if (!string.IsNullOrEmpty(effectPath) && effectObj == null)
                {
                    AssetBundleRequest req = asset.bundle.LoadAssetAsync(effectPath + ".prefab");

                    while (!req.isDone)
                        yield return null;

                    if (req.asset != null)
                    {
                        effectObj = req.asset;
                        if (effectObj != null && g_loadRes.ContainsKey(effectPath) == false)
                            g_loadRes.Add(effectPath, effectObj);
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(effectPath) && effectObj == null)
                {
                    if (effectObj != null)
                    {
                        if (g_loadRes.ContainsKey(effectPath) == false)
                            g_loadRes.Add(effectPath, effectObj);
                    }
                    else
                    {
                        Debug.Log("Find not File = " + effectPath);
                    }
                }
            }
        }


        // Without a model the callback is never called and isDone stays false, so a later start
        // call can try the load again.
        if( resObj == null )
        {
            Debug.Log( "Find Not File = " + resPath );
            yield break;
        }
        // The cached asset is left unchanged; each load spawns a fresh copy placed at this
        // object's local origin with identity rotation and unit scale.
        GameObject gameObj = Instantiate( resObj ) as GameObject;
        gameObj.transform.parent        = transform;
        gameObj.transform.localPosition = Vector3.zero;
        gameObj.transform.localRotation = Quaternion.identity;
        gameObj.transform.localScale    = Vector3.one;

        // The holder takes the spawned model's layer so both share one layer.
        gameObject.layer = gameObj.layer;



        if( effectObj != null )
        {
            // The effect is parented to the model, not to this holder.
            GameObject effectObj2   = Instantiate( effectObj ) as GameObject;
            effectObj2.transform.parent        = gameObj.transform;
            effectObj2.transform.localPosition = Vector3.zero;
            effectObj2.transform.localRotation = Quaternion.identity;
            effectObj2.transform.localScale    = Vector3.one;
        }

        // Set before the callback, so the callback sees a finished load and any start call made
        // from inside it loads nothing.
        isDone = true;

        if( callback != null )
            callback( gameObj );

        yield break;
    }
}
