/*
 * Loads the game's data tables once at startup, deserializes each into its XML_Base subclass, and
 * keeps them in one dictionary keyed by the table's runtime type so callers can fetch any of them
 * with GetTable<T>. StartLoad clears isComplete and starts a coroutine that first asks the bundle
 * manager for vb_table.dat. If that returns an AssetInfo, the tables are read one after another
 * through asynchronous asset requests; if not, the same files are read synchronously from the
 * project's data folder. In both paths the string filter is handed to CSVLoader<StrFilterTable>
 * last, and isComplete turns true only after everything is in. A second coroutine fetches the
 * tables from StreamingAssets through WWW instead.
 */
using UnityEngine;
using System;
using LantaRex;
using System.Collections.Generic;

/// <summary>
/// Gets its shared instance and Init hook from MonoSingleton&lt;TableManager&gt;; every table lives
/// in this one component's dictionary.
/// </summary>
public class TableManager : MonoSingleton<TableManager>
{
    /// <summary>
    /// Callers poll this to know when loading has finished: it is false from StartLoad until the
    /// last table and the filter are in, and true afterwards. If any step throws, the coroutine
    /// stops and the flag stays false, so a caller waiting on it never proceeds.
    /// </summary>
    public bool isComplete;

    /// <summary>
    /// Maps each table's runtime type to its deserialized instance. Keys come from GetType() on the
    /// loaded object, and GetTable&lt;T&gt; looks up typeof(T) exactly, so a table is reachable
    /// only under its concrete class. The dictionary is never cleared, so each type can be added
    /// once per instance; a second Add for the same type throws ArgumentException.
    /// </summary>
    Dictionary<System.Type, XML_Base> tableList = new Dictionary<Type, XML_Base>();
    /// <summary>
    /// Does nothing; the dictionary comes from its field initializer and stays empty until a load
    /// coroutine runs.
    /// </summary>
    public TableManager()
    {
    }

    /// <summary>
    /// Overrides the MonoSingleton hook. It starts no loading, so StartLoad still has to be called
    /// separately.
    /// </summary>
    public override void Init()
    {
        // Keeps the GameObject alive across scene loads, so the loaded tables and isComplete
        // persist when the game changes scenes.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Returns the instance member inherited from MonoSingleton; nothing in this method creates a
    /// component.
    /// </summary>
    public static TableManager CreateInstance()
    {
        return instance;
    }

    public void StartLoad()
    {
        // Reset before starting, so a caller polling isComplete waits for this run.
        isComplete = false;
        // The coroutine is started by its method name as a string, so renaming RunLoadTableAync
        // without updating this literal fails at runtime, not at compile time. Unity runs a
        // coroutine immediately up to its first yield. The bundle is therefore opened during this
        // call, and in the fallback branch, which never yields, every table is loaded and
        // isComplete is true before StartLoad returns. Calling StartLoad again on the same
        // instance re-adds existing types and throws at the first Add.
        StartCoroutine("RunLoadTableAync");
    }

    /// <summary>
    /// Picks the source once: a non-null AssetInfo means the asset bundle, and null means loose
    /// files under Application.dataPath. Both paths register the same 28 table types and the
    /// filter. They differ only in whether the work is spread over frames.
    /// </summary>
    System.Collections.IEnumerator RunLoadTableAync() {

        // The open is requested synchronously, but the returned AssetInfo may not yet hold a
        // loaded bundle, which is why the loop below waits on its bundle field.
        AssetBundleManager.AssetInfo assetInfo = AssetBundleManager.instance.OpenAsssetBundle("vb_table.dat");

        // A null AssetInfo is taken to mean no bundle is available, and the else branch reads
        // loose files instead.
        if(assetInfo != null)
        {
            // Polls once per frame until the bundle manager assigns the bundle. Nothing limits
            // this wait, so if the bundle is never set, the coroutine keeps yielding and
            // isComplete stays false.
            while(assetInfo.bundle == null)
                yield return null;

            // Each table is requested by its project-relative asset name inside the bundle, and
            // each request finishes before the next one starts, so tables load strictly one at a
            // time. The else branch reads the same file names under Application.dataPath.
            AssetBundleRequest req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Char.bytes");
            // If the request is already done, the loop is skipped and no frame is spent; otherwise
            // one frame passes per check.
            while (!req.isDone)
            {
                yield return null;
            }
            // The as-cast yields null if the asset is missing or is not a TextAsset. The next line
            // then throws on txt.bytes, ending the coroutine with the later tables unloaded, the
            // bundle still open and isComplete false.
            var txt = req.asset as TextAsset;
            // The explicit cast requires DeSerializeBinary to return an XML_Char_Table or a
            // subclass of it; any other type throws InvalidCastException here.
            XML_Char_Table charTable = (XML_Char_Table)XML_Base.DeSerializeBinary(txt.bytes);
            // Registered under charTable.GetType(). If the deserializer returned a subclass,
            // GetTable<XML_Char_Table>() would miss it and return null.
            tableList.Add(charTable.GetType(), charTable);

            // The same request, wait, deserialize and register steps repeat for every table below,
            // reusing req and txt. Only the asset name and the target class change.
            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Skill.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Skill_Table skillTable = (XML_Skill_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(skillTable.GetType(), skillTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Map.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Map_Table mapTable = (XML_Map_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(mapTable.GetType(), mapTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Npc.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Npc_Table npcTable = (XML_Npc_Table)XML_Base.DeSerializeBinary(txt.bytes); 
            tableList.Add(npcTable.GetType(), npcTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Item.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Item_Table itemTable = (XML_Item_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(itemTable.GetType(), itemTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_ClassData.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_ClassDataTable classDataTable = (XML_ClassDataTable)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(classDataTable.GetType(), classDataTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Sound.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Sound_Table soundTable = (XML_Sound_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(soundTable.GetType(), soundTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_GameData.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_GameData_Table gameDataTable = (XML_GameData_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(gameDataTable.GetType(), gameDataTable);

            // The lookup is by exact asset name, so this string must match the name stored in the
            // bundle, whatever the class is called.
            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_mapoint.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_MapPoint_Table mapPointTable = (XML_MapPoint_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(mapPointTable.GetType(), mapPointTable);

            // Table_StringQuest.bytes is read as XML_String_Table, and Table_StringSystem.bytes,
            // further down, as XML_SystemString_Table. These are separate keys, so GetTable must
            // name the exact class for each.
            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_StringQuest.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_String_Table stringTable = (XML_String_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(stringTable.GetType(), stringTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Respawn.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Respawn_Table respawnTable = (XML_Respawn_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(respawnTable.GetType(), respawnTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_ItemStore.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Store_Table storeTable = (XML_Store_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(storeTable.GetType(), storeTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Buff.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Buff_Table buffTable = (XML_Buff_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(buffTable.GetType(), buffTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Plane_Dungeon.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Plane_Dungeon_Table planDungeonTable = (XML_Plane_Dungeon_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(planDungeonTable.GetType(), planDungeonTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Plane2_Dungeon.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Plane2_Dungeon_Table plan2DungeonTable = (XML_Plane2_Dungeon_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(plan2DungeonTable.GetType(), plan2DungeonTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_talk.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_GameTalk_Table gametalkTable = (XML_GameTalk_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(gametalkTable.GetType(), gametalkTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Craft.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Craft_Table craftTable = (XML_Craft_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(craftTable.GetType(), craftTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Guardian.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Guardian_Table guardianTable = (XML_Guardian_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(guardianTable.GetType(), guardianTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Shadow_Dungeon.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Shadow_Dungeon_Table shadowDungeonTable = (XML_Shadow_Dungeon_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(shadowDungeonTable.GetType(), shadowDungeonTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Single_Dungeon.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Single_Dungeon_Table singleDungeonTable = (XML_Single_Dungeon_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(singleDungeonTable.GetType(), singleDungeonTable);

            // Table_PvpDummy.bytes is registered as XML_DummyPlayer_Table; since keys are types,
            // lookups use the class name, not the file name.
            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_PvpDummy.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_DummyPlayer_Table dummyplayerTable = (XML_DummyPlayer_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(dummyplayerTable.GetType(), dummyplayerTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_StringToIndex.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_StringToIndex_Table stringToIndexTable = (XML_StringToIndex_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(stringToIndexTable.GetType(), stringToIndexTable);


            // Table_quest.bytes becomes XML_Quest2_Table, and callers fetch it under that class.
            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_quest.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Quest2_Table quest2Table = (XML_Quest2_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(quest2Table.GetType(), quest2Table);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Portal.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Portal_Table portalTable = (XML_Portal_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(portalTable.GetType(), portalTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_StringSystem.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            // Of the two coroutines, only this one loads Table_StringSystem.bytes; RunLoadingAync
            // below does not.
            XML_SystemString_Table systemStringTable = (XML_SystemString_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(systemStringTable.GetType(), systemStringTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_RandomBox.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_RandomBox_Table randomBoxTable = (XML_RandomBox_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(randomBoxTable.GetType(), randomBoxTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Achievement.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Achievement_Table achievementTable = (XML_Achievement_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(achievementTable.GetType(), achievementTable);

            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/Byte/Table_Trigger.bytes");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            XML_Trigger_Table triggerTable = (XML_Trigger_Table)XML_Base.DeSerializeBinary(txt.bytes);
            tableList.Add(triggerTable.GetType(), triggerTable);


            // The filter sits at Assets/Table/str_filter.txt, outside the Byte folder, and is read
            // as text rather than deserialized.
            req = assetInfo.bundle.LoadAssetAsync("Assets/Table/str_filter.txt");
            while (!req.isDone)
            {
                yield return null;
            }
            txt = req.asset as TextAsset;
            // Passes the file's text content through OnRead, whereas the else branch passes a file
            // path through OnLoad. The filter is not added to tableList, so GetTable cannot return
            // it.
            CSVLoader<StrFilterTable>.instance.OnRead(txt.text);

            // Closed only after the last asset request has finished, because every LoadAssetAsync
            // above needs the open bundle. If an exception occurs earlier in the sequence, this
            // line is never reached.
            AssetBundleManager.instance.CloseAsssetBundle("vb_table.dat");

            // Set last, after the filter, so a caller that sees true can read every table and the
            // filter.
            isComplete = true;
        }
        else
        {
   
            // Starts empty and receives the filter path just before it is used below.
            var path = string.Empty;

            // 바이너리 방식 일때 이거 추가
            XML_Char_Table charTable = (XML_Char_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Char.bytes");
            // These reads run synchronously with no yield, so all 28 files are read in the frame
            // StartLoad is called, blocking that frame until they are done.
            XML_Skill_Table skillTable = (XML_Skill_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Skill.bytes");
            XML_Map_Table mapTable = (XML_Map_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Map.bytes");
            XML_Npc_Table npcTable = (XML_Npc_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Npc.bytes");
            XML_Item_Table itemTable = (XML_Item_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Item.bytes");
            XML_ClassDataTable classDataTable = (XML_ClassDataTable)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_ClassData.bytes");
            XML_Sound_Table soundTable = (XML_Sound_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Sound.bytes");
            XML_GameData_Table gameDataTable = (XML_GameData_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_GameData.bytes");
            XML_MapPoint_Table mapPointTable = (XML_MapPoint_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_mapoint.bytes");
            XML_String_Table stringTable = (XML_String_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_StringQuest.bytes");
            XML_Respawn_Table respawnTable = (XML_Respawn_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Respawn.bytes");
            XML_Store_Table storeTable = (XML_Store_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_ItemStore.bytes");
            XML_Buff_Table buffTable = (XML_Buff_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Buff.bytes");
            XML_Plane_Dungeon_Table planDungeonTable = (XML_Plane_Dungeon_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Plane_Dungeon.bytes");
            XML_Plane2_Dungeon_Table plan2DungeonTable = (XML_Plane2_Dungeon_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Plane2_Dungeon.bytes");
            XML_GameTalk_Table gametalkTable = (XML_GameTalk_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_talk.bytes");
            XML_Craft_Table craftTable = (XML_Craft_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Craft.bytes");
            XML_Guardian_Table guardianTable = (XML_Guardian_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Guardian.bytes");
            XML_Shadow_Dungeon_Table shadowDungeonTable = (XML_Shadow_Dungeon_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Shadow_Dungeon.bytes");
            XML_Single_Dungeon_Table singleDungeonTable = (XML_Single_Dungeon_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Single_Dungeon.bytes");
            XML_DummyPlayer_Table dummyplayerTable = (XML_DummyPlayer_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_PvpDummy.bytes");
            XML_Portal_Table portalTable = (XML_Portal_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Portal.bytes");
            XML_RandomBox_Table randomBoxTable = (XML_RandomBox_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_RandomBox.bytes");
            XML_Achievement_Table achievementTable = (XML_Achievement_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Achievement.bytes");
            XML_Trigger_Table triggerTable = (XML_Trigger_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_Trigger.bytes");
            XML_StringToIndex_Table stringToIndexTable = (XML_StringToIndex_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_StringToIndex.bytes");
            XML_Quest2_Table quest2Table = (XML_Quest2_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_quest.bytes");
            XML_SystemString_Table systemStringTable = (XML_SystemString_Table)XML_Base.DeSerializeBinary(Application.dataPath + "/Table/Byte/Table_StringSystem.bytes");
            // Every table is deserialized before any Add, so a failure in any read above leaves
            // tableList empty rather than half filled. The Add order differs from the bundle
            // branch, with quest2Table first, which has no effect because lookups go by type.
            tableList.Add(quest2Table.GetType(), quest2Table);
            tableList.Add(charTable.GetType(), charTable);
            tableList.Add(skillTable.GetType(), skillTable);
            tableList.Add(mapTable.GetType(), mapTable);
            tableList.Add(npcTable.GetType(), npcTable);
            tableList.Add(itemTable.GetType(), itemTable);
            tableList.Add(classDataTable.GetType(), classDataTable);
            tableList.Add(soundTable.GetType(), soundTable);
            tableList.Add(gameDataTable.GetType(), gameDataTable);
            tableList.Add(mapPointTable.GetType(), mapPointTable);
            tableList.Add(stringTable.GetType(), stringTable);
            tableList.Add(respawnTable.GetType(), respawnTable);
            tableList.Add(storeTable.GetType(), storeTable);
            tableList.Add(buffTable.GetType(), buffTable);
            tableList.Add(planDungeonTable.GetType(), planDungeonTable);
            tableList.Add(plan2DungeonTable.GetType(), plan2DungeonTable);
            tableList.Add(gametalkTable.GetType(), gametalkTable);
            tableList.Add(craftTable.GetType(), craftTable);
            tableList.Add(guardianTable.GetType(), guardianTable);
            tableList.Add(shadowDungeonTable.GetType(), shadowDungeonTable);
            tableList.Add(singleDungeonTable.GetType(), singleDungeonTable);
            tableList.Add(dummyplayerTable.GetType(), dummyplayerTable);
            tableList.Add(stringToIndexTable.GetType(), stringToIndexTable);
            tableList.Add(portalTable.GetType(), portalTable);
            tableList.Add(systemStringTable.GetType(), systemStringTable);
            tableList.Add(randomBoxTable.GetType(), randomBoxTable);
            tableList.Add(achievementTable.GetType(), achievementTable);
            tableList.Add(triggerTable.GetType(), triggerTable);

            // In the editor, Application.dataPath is the project's Assets folder, matching the
            // Assets/Table/... names used inside the bundle.
            path = Application.dataPath + "/Table/str_filter.txt";
            CSVLoader<StrFilterTable>.instance.OnLoad(path);
            
            isComplete = true;
        }

        // Ends the coroutine explicitly. In the fallback branch this is the first and only stop,
        // reached while StartLoad is still running.
        yield break;
    }

    /// <summary>
    /// Fetches the tables from Application.streamingAssetsPath through the WWW class, one request
    /// at a time in the same order as the bundle branch, and sets isComplete at the end. It reads
    /// neither Table_StringSystem.bytes nor the filter file and opens no bundle, so after this path
    /// GetTable&lt;XML_SystemString_Table&gt;() returns null.
    /// </summary>
    System.Collections.IEnumerator RunLoadingAync()
    {
        // isDone turns true on failure as well as on success, so this loop only waits; the bytes
        // that follow are whatever the request produced.
        WWW www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Char.bytes");
        while (!www.isDone)
        {
            yield return null;
        }

        XML_Char_Table charTable = (XML_Char_Table)XML_Base.DeSerializeBinary(www.bytes);
        // Same registration rule as the bundle branch: the key is the runtime type, and a type
        // already present throws. This coroutine therefore cannot run after RunLoadTableAync on
        // the same instance unless the dictionary is emptied first.
        tableList.Add(charTable.GetType(), charTable);



        // Reassigning www starts the next download only after the previous one has finished and
        // been read, which keeps downloads sequential.
        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Skill.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Skill_Table skillTable = (XML_Skill_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(skillTable.GetType(), skillTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Map.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Map_Table mapTable = (XML_Map_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(mapTable.GetType(), mapTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Npc.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Npc_Table npcTable = (XML_Npc_Table)XML_Base.DeSerializeBinary(www.bytes); 
        tableList.Add(npcTable.GetType(),npcTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Item.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Item_Table itemTable = (XML_Item_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(itemTable.GetType(),itemTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_ClassData.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_ClassDataTable classDataTable = (XML_ClassDataTable)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(classDataTable.GetType(), classDataTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Sound.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Sound_Table soundTable = (XML_Sound_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(soundTable.GetType(), soundTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_GameData.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_GameData_Table gameDataTable = (XML_GameData_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(gameDataTable.GetType(), gameDataTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_mapoint.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_MapPoint_Table mapPointTable = (XML_MapPoint_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(mapPointTable.GetType(), mapPointTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_StringQuest.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_String_Table stringTable = (XML_String_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(stringTable.GetType(), stringTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Respawn.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Respawn_Table respawnTable = (XML_Respawn_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(respawnTable.GetType(), respawnTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_ItemStore.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Store_Table storeTable = (XML_Store_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(storeTable.GetType(), storeTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Buff.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Buff_Table buffTable = (XML_Buff_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(buffTable.GetType(), buffTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Plane_Dungeon.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Plane_Dungeon_Table planDungeonTable = (XML_Plane_Dungeon_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(planDungeonTable.GetType(), planDungeonTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Plane2_Dungeon.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Plane2_Dungeon_Table plan2DungeonTable = (XML_Plane2_Dungeon_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(plan2DungeonTable.GetType(), plan2DungeonTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_talk.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_GameTalk_Table gametalkTable = (XML_GameTalk_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(gametalkTable.GetType(), gametalkTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Craft.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Craft_Table craftTable = (XML_Craft_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(craftTable.GetType(), craftTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Guardian.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Guardian_Table guardianTable = (XML_Guardian_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(guardianTable.GetType(), guardianTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Shadow_Dungeon.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Shadow_Dungeon_Table shadowDungeonTable = (XML_Shadow_Dungeon_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(shadowDungeonTable.GetType(), shadowDungeonTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Single_Dungeon.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Single_Dungeon_Table singleDungeonTable = (XML_Single_Dungeon_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(singleDungeonTable.GetType(), singleDungeonTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_PvpDummy.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_DummyPlayer_Table dummyplayerTable = (XML_DummyPlayer_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(dummyplayerTable.GetType(), dummyplayerTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_StringToIndex.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_StringToIndex_Table stringToIndexTable = (XML_StringToIndex_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(stringToIndexTable.GetType(), stringToIndexTable);

        // Here too, Table_quest.bytes feeds XML_Quest2_Table.
        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_quest.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Quest2_Table quest2Table = (XML_Quest2_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(quest2Table.GetType(), quest2Table);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Portal.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Portal_Table portalTable = (XML_Portal_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(portalTable.GetType(), portalTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_RandomBox.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_RandomBox_Table randomBoxTable = (XML_RandomBox_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(randomBoxTable.GetType(), randomBoxTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Achievement.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Achievement_Table achievementTable = (XML_Achievement_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(achievementTable.GetType(), achievementTable);

        www = new WWW(Application.streamingAssetsPath + "/Table/Byte/Table_Trigger.bytes");
        while (!www.isDone)
        {
            yield return null;
        }
        XML_Trigger_Table triggerTable = (XML_Trigger_Table)XML_Base.DeSerializeBinary(www.bytes);
        tableList.Add(triggerTable.GetType(), triggerTable);

        // Set after the last Add; until then, GetTable returns null for tables not yet fetched.
        isComplete = true;
        yield break;

       
    }

    /// <summary>
    /// Returns the table registered under exactly type T, or null if that type was never loaded or
    /// loading has not reached it yet; callers should check isComplete first.
    /// </summary>
    public T GetTable<T>() where T : XML_Base
    {
        // Keyed by the exact generic argument, with no fallback search over base or assignable
        // types.
        Type key = typeof(T);
        XML_Base value;
        if(tableList.TryGetValue(key,out value))
        {
            // The stored value's runtime type equals its key, so the as-cast to T succeeds
            // whenever the lookup does; null comes only from a missing key.
            return value as T;
            
        }
        return null;
    }
}
