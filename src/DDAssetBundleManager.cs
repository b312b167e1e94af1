/*
 * Loads, tracks and unloads Unity asset bundles through one MonoBehaviour singleton that outlives
 * scene changes. Initialise starts a start-up pass that reads a version list from streaming
 * assets, loads the load-screen darklets and the sound bundle, and fills the download cache. Later
 * calls load level, prefab, darklet and memory bundles on demand. Those loads go through
 * DownloadAssetBundle, which runs one WWW at a time in m_currentDownloadingWWW; the caller takes
 * that WWW's bundle, files it by name, then closes the WWW to free the slot. Bundles are filed and
 * found by substrings of their names, and LoadAssetFromBundle maps an asset path to its bundle the
 * same way.
 */
using Amazon.S3.Transfer;
using DarkTonic.MasterAudio;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

public partial class DDAssetBundleManager : MonoBehaviour
{
    /// <summary>
    /// Fraction from 0 to 1 of the start-up pass in CacheAllBundles, for the loading bar. It reads
    /// 0 until the rare gacha list exists.
    /// </summary>
    public float DefaultBundleLoadProgress
    {
        get
        {
            if (GachaManager.Instance.GetDarkletsInGachaType(GachaGroups.RARE) == null)
                return 0;

            // The divisor is the rare darklets, plus 24 default bundles, plus 1 for LoadSounds.
            // The sum is a float, so the division below is not an integer division. Example: 6
            // rare darklets give 31, so after the darklets and sounds the bar reads 7 / 31, about
            // 0.23.
            float count = GachaManager.Instance.GetDarkletsInGachaType(GachaGroups.RARE).Count + 24 + 1;

            // On a first load CacheAllBundles also caches the memory bundles, so 17 more steps are
            // counted. With 6 rare darklets the divisor becomes 48.
            if (m_firstLoad)
                count += 17;

            return m_numDefaultBundlesLoaded / count;
        }
    }

    public bool HasLoadScreenGachaLoaded
    {
        get
        {
            return m_hasLoadScreenGachaLoaded;
        }
    }

    public bool HasLoaded
    {
        get
        {
            return m_hasLoaded;
        }
    }

    /// <summary>
    /// Created lazily on first access, as a new GameObject that carries this component.
    /// DontDestroyOnLoad keeps it, and every bundle it holds, alive across scene loads.
    /// </summary>
    public static DDAssetBundleManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("AssetBundleManager", typeof(DDAssetBundleManager));
                GameObject.DontDestroyOnLoad(go);
                m_instance = go.GetComponent<DDAssetBundleManager>();
            }

            return DDAssetBundleManager.m_instance;
        }
    }

    /// <summary>
    /// Steps finished in CacheAllBundles and LoadSounds. It is the numerator of
    /// DefaultBundleLoadProgress and is reset to 0 by Initialise.
    /// </summary>
    private int m_numDefaultBundlesLoaded;
    private bool m_hasLoadScreenGachaLoaded = false;
    /// <summary>
    /// Set false when a load coroutine starts and true when it ends. HasLoaded exposes it for
    /// polling.
    /// </summary>
    public bool m_hasLoaded = false;

    /// <summary>
    /// The single download slot. DownloadAssetBundle waits until it is null, fills it, and returns
    /// with the finished WWW still here. The caller must read its assetBundle and then call
    /// CloseCurrentDownloadingWWW, or every later download waits forever.
    /// </summary>
    WWW m_currentDownloadingWWW = null;

    bool m_firstLoad;

    /// <summary>
    /// While true, DownloadAssetBundle holds back every download that is not for a message darklet.
    /// </summary>
    bool m_isLoadingMessageDarklets;
    
    /// <summary>
    /// Keyed by "gacha/&lt;id&gt;"; these hold the darklet bundles.
    /// </summary>
    Dictionary<string, AssetBundle> m_loadedDarkletBundles;
    Dictionary<string, AssetBundle> m_loadedMemoryBundles;
    /// <summary>
    /// Bundles that UnloadLevelAssetsBundles unloads together: prefabs, endless, enemies and
    /// bosses.
    /// </summary>
    List<AssetBundle> m_loadedIngameBundles;
    AssetBundle m_prefabsBundle;
    AssetBundle m_levelDataBundle;
    AssetBundle m_bgmBundle;
    AssetBundle m_endlessBundle;
    
    /// <summary>
    /// Darklet ids counted as loaded. LoadDarkletBundle adds an id here before its download begins.
    /// </summary>
    List<int> m_loadedDarkletIDs;
    /// <summary>
    /// Ids loaded for the load screen. The non-forced UnloadDarkletBundles keeps these bundles.
    /// </summary>
    List<int> m_loadScreenDarklets;

    /// <summary>
    /// Enemy bundles by world. LoadEnemiesBundle stores each one at the world's enum value plus
    /// one, and GetAssetBundle reads the common bundle from index 0.
    /// </summary>
    AssetBundle[] m_enemyBundles;

    /// <summary>
    /// Bundle name to version, read from Bundle-Versions.tsv. The version is passed to
    /// LoadFromCacheOrDownload, so a changed number makes Unity download the bundle again instead
    /// of reusing its cached copy.
    /// </summary>
    Dictionary<string, int> m_versionNumbers;

    public static string GetStreamingAssetsPath()
    {
        if (Application.platform == RuntimePlatform.Android)
            return Application.streamingAssetsPath;
        else
            return "file://" + Application.streamingAssetsPath;
    }

    private static DDAssetBundleManager m_instance;

    /// <summary>
    /// Both branches reset progress and start the start-up pass. Only when the load-screen darklets
    /// have not loaded are the collections made new, so a repeat call keeps bundles that are
    /// already loaded. A forced UnloadDarkletBundles clears that flag, which sends the next call
    /// down the branch that rebuilds the collections.
    /// </summary>
    public void Initialise(bool firstLoad)
    {
        m_firstLoad = firstLoad;

        if (m_hasLoadScreenGachaLoaded)
        {
            // Reset bundle load progress
            m_hasLoaded = false;
            m_hasLoadScreenGachaLoaded = false;
            m_numDefaultBundlesLoaded = 0;

            StartCoroutine(CacheAllBundles(firstLoad));
        }
        else
        {
            m_loadedDarkletBundles = new Dictionary<string, AssetBundle>();
            m_loadedDarkletIDs = new List<int>();
            m_loadScreenDarklets = new List<int>();
            m_loadedMemoryBundles = new Dictionary<string, AssetBundle>();
            m_loadedIngameBundles = new List<AssetBundle>();

            m_hasLoaded = false;
            m_hasLoadScreenGachaLoaded = false;

            m_numDefaultBundlesLoaded = 0;

            StartCoroutine(CacheAllBundles(firstLoad));
        }

        
    }

    /// <summary>
    /// Loads what the game needs before it starts, counting each bundle for the loading bar: the
    /// darklets of the rare gacha, which the load screen shows, then the sounds, then every bundle
    /// that the streaming assets' version list names, into the download cache: its 24 default
    /// bundles, and its 17 memories on a first load.
    /// </summary>
    IEnumerator CacheAllBundles(bool firstLoad)
    {
        // This must finish first, because DownloadAssetBundle and the cache loop below read
        // m_versionNumbers.
        yield return LoadVersionNumbers();

        // The gacha data loads with the resources, once the server check has passed.
        yield return new WaitUntil(() => ResourcesManager.Instance.DataStrings != null);

        // A missing list becomes empty, so the loop is skipped and no darklet is counted.
        List<DarkletInstance> loadScreenDarklets = GachaManager.Instance.GetDarkletsInGachaType(GachaGroups.RARE) ?? new List<DarkletInstance>();
        foreach (DarkletInstance darklet in loadScreenDarklets)
        {
            yield return LoadDarkletBundle(darklet.DarkletTypeID);
            // Recording the id lets UnloadDarkletBundles keep this bundle unless forced.
            m_loadScreenDarklets.Add(darklet.DarkletTypeID);
            m_numDefaultBundlesLoaded++;
        }
        // The flag is set before the sounds load, so the load screen can show these darklets while
        // the rest is still caching.
        m_hasLoadScreenGachaLoaded = true;

        yield return LoadSounds();

        foreach (KeyValuePair<string, int> bundle in m_versionNumbers)
        {
            // The memories are cached on the first load only; they load when a memory is opened.
            if (!firstLoad && bundle.Key.StartsWith("memories/"))
                continue;
            yield return new WaitUntil(() => Caching.ready);
            // This fills Unity's cache only. The WWW never reads its assetBundle and does not use
            // the m_currentDownloadingWWW slot. A later DownloadAssetBundle with the same name and
            // version then loads from the cache.
            WWW cached = WWW.LoadFromCacheOrDownload(GetStreamingAssetsPath() + "/AssetBundles/" + bundle.Key + ".unity3d", bundle.Value);
            yield return cached;
            // A failure is only logged, and only in debug builds. The counter still advances, so
            // the bar still reaches its end.
            if (!string.IsNullOrEmpty(cached.error) && Debug.isDebugBuild)
            {
                Debug.LogWarning("Bundle " + bundle.Key + " not cached: " + cached.error);
            }
            cached.Dispose();
            m_numDefaultBundlesLoaded++;
        }

        m_hasLoaded = true;
    }

    /// <summary>
    /// Server records are named with the ".unity3d" extension, so "gacha/12" is looked up as
    /// "gacha/12.unity3d".
    /// </summary>
    AWSAppDataManager.Bundles GetServerBundleData(string bundleName)
    {
        string name = bundleName + ".unity3d";
        AWSAppDataManager.Bundles bundleData = AWSAppDataManager.Instance.GetBundle(name);

        return bundleData;
    }


    /// <summary>
    /// When it returns, m_currentDownloadingWWW holds the finished WWW for the caller, or is null.
    /// It is null when the bundle was already loaded, or when a local load failed and was closed. A
    /// failed server load is not checked here and is left in the slot.
    /// </summary>
    IEnumerator DownloadAssetBundle(string bundleName, bool forceServerLoad = false, bool isMessage = false)
    {
        // If loading message darklet and another one is already loading, wait until it ends
        yield return new WaitUntil(() => { return !m_isLoadingMessageDarklets || isMessage; });
        // If another bundle is loading, wait until it's downloaded to begin this one. The cache is
        // awaited in the same wait, so no yield comes between the free slot and taking it below.
        yield return new WaitUntil(() => { return m_currentDownloadingWWW == null && Caching.ready; });

        // Another bundle started downloading to ours finished downloading right before this one began
        if (IsAssetBundleLoaded(bundleName))
        {
            // The slot is still null here, so callers that test it for null take no new bundle.
            yield break;
        }
        // The record is fetched on every path but used only by the server branches.
        AWSAppDataManager.Bundles bundleData = GetServerBundleData(bundleName);

        if (Debug.isDebugBuild)
        {
            // The save game can choose the server as the source, and a retry forces it. The server
            // branch takes its version from the record's string, so a non-numeric version throws
            // in int.Parse.
            if (SaveGameManager.Instance.SaveGame.IsLoadFromServer || forceServerLoad)
            {
                m_currentDownloadingWWW = WWW.LoadFromCacheOrDownload(bundleData.GetURL(), int.Parse(bundleData.version));


                yield return new WaitUntil(() => Caching.ready);

                yield return m_currentDownloadingWWW;
            }
            else
            {
                // A bundle missing from the version list loads as version 1.
                int ver = m_versionNumbers.ContainsKey(bundleName) ? m_versionNumbers[bundleName] : 1;
                m_currentDownloadingWWW = WWW.LoadFromCacheOrDownload(GetStreamingAssetsPath() + "/AssetBundles/" + bundleName + ".unity3d", ver);
                

                yield return new WaitUntil(() => Caching.ready);

                yield return m_currentDownloadingWWW;

                // After a failed local load the slot is closed, so it ends as null, which callers
                // read as nothing loaded.
                if (!string.IsNullOrEmpty(m_currentDownloadingWWW.error))
                {
                    CloseCurrentDownloadingWWW();

                    if (bundleName.Contains("gacha"))
                    {
                        // The id is the part after the slash: "gacha/150" gives 150.
                        int id = int.Parse(bundleName.Split('/')[1]);

                        // A gacha bundle missing from local storage is retried once from the
                        // server, but only for ids below 200. The retry passes forceServerLoad, so
                        // it takes the server branch and does not recurse again. The close above
                        // has already cleared the field, and a message darklet's retry stays one,
                        // so the retry's waits pass at once.
                        if (id < 200)
                            yield return DownloadAssetBundle(bundleName, true, isMessage);
                    }
                }
            }
        }
        else
        {
            // Release builds run the same steps as the debug-build branch above.
            if (SaveGameManager.Instance.SaveGame.IsLoadFromServer || forceServerLoad)
            {
                m_currentDownloadingWWW = WWW.LoadFromCacheOrDownload(bundleData.GetURL(), int.Parse(bundleData.version));


                yield return new WaitUntil(() => Caching.ready);

                yield return m_currentDownloadingWWW;
            }
            else
            {
                int ver = m_versionNumbers.ContainsKey(bundleName) ? m_versionNumbers[bundleName] : 1;
                m_currentDownloadingWWW = WWW.LoadFromCacheOrDownload(GetStreamingAssetsPath() + "/AssetBundles/" + bundleName + ".unity3d", ver);


                yield return new WaitUntil(() => Caching.ready);

                yield return m_currentDownloadingWWW;

                if (!string.IsNullOrEmpty(m_currentDownloadingWWW.error))
                {
                    CloseCurrentDownloadingWWW();

                    if (bundleName.Contains("gacha"))
                    {
                        int id = int.Parse(bundleName.Split('/')[1]);

                        // As in the debug branch, a failed local load is retried once from the
                        // server, and only for ids below 200.
                        if (id < 200)
                            yield return DownloadAssetBundle(bundleName, true, isMessage);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Disposes the finished WWW and empties the slot, which lets the next waiting
    /// DownloadAssetBundle start. Callers take its assetBundle into their own fields or lists
    /// before calling this.
    /// </summary>
    void CloseCurrentDownloadingWWW()
    {
        if (m_currentDownloadingWWW != null)
        {
            m_currentDownloadingWWW.Dispose();
            m_currentDownloadingWWW = null;
        }
    }

    /// <summary>
    /// Each line of the file is "name&lt;TAB&gt;version". For example "gacha/12\t3" maps "gacha/12"
    /// to 3.
    /// </summary>
    IEnumerator LoadVersionNumbers()
    {
        WWW bundle = new WWW(GetStreamingAssetsPath() + "/AssetBundles/Bundle-Versions.tsv");

        yield return bundle;

        m_versionNumbers = new Dictionary<string, int>();

        string[] lines = (bundle.text).Split('\n');
        foreach (string line in lines)
        {
            string[] cells = line.Split('\t');
            // Lines with fewer than two cells, such as a trailing empty line, are skipped.
            if (cells.Length < 2)
                continue;
            // Dictionary.Add throws on a repeated name, and int.Parse throws on a version that is
            // not a number.
            m_versionNumbers.Add(cells[0], int.Parse(cells[1]));
        }
    }

    /// <summary>
    /// The sound library loads whether or not the bgm bundle arrived. When the bundle did arrive,
    /// it is registered first. Either way this counts as one step, the "+ 1" in
    /// DefaultBundleLoadProgress.
    /// </summary>
    IEnumerator LoadSounds()
    {
        yield return DownloadAssetBundle("sound/bgm");
        if (m_currentDownloadingWWW != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Loaded BGM Bundle");
            }
            AddAssetBundle(m_currentDownloadingWWW.assetBundle, "sound/bgm");
            SoundLibrary.Load("SoundLibrary", true);
            CloseCurrentDownloadingWWW();
        }
        else
        {
            SoundLibrary.Load("SoundLibrary", true);
        }

        m_numDefaultBundlesLoaded++;
    }

    /// <summary>
    /// m_hasLoaded stays false only while the unloads run. Level data always goes; bgm goes only
    /// when forced.
    /// </summary>
    public void UnloadAllAssetBundles(bool forceUnload = false)
    {
        m_hasLoaded = false;

        UnloadIngameBundles();
        // UnloadIngameBundles above already ran the non-forced pass. This second pass also removes
        // the load-screen darklets when forceUnload is set.
        UnloadDarkletBundles(forceUnload);
        UnloadMemoryBundles();

        if (m_levelDataBundle != null)
        {
            m_levelDataBundle.Unload(true);
            m_levelDataBundle = null;
        }

        if (forceUnload && m_bgmBundle != null)
        {
            m_bgmBundle.Unload(true);
            m_bgmBundle = null;
        }

        m_hasLoaded = true;
    }

    public void ForceResetLoadFlag()
    {
        m_hasLoaded = true;
    }

    /// <summary>
    /// The name is sorted by the first substring it contains, in the order shown. A name that
    /// matches none of them, such as "enemies/enemy-fire", changes nothing.
    /// </summary>
    public void UnloadAssetBundle(string assetBundleName)
    {
        AssetBundle curBundle = null;
        if (assetBundleName.Contains("gacha"))
        {
            m_loadedDarkletBundles.TryGetValue(assetBundleName, out curBundle);
            m_loadedDarkletBundles.Remove(assetBundleName);
            // The id is parsed from the part after the slash: "gacha/12" gives 12.
            m_loadedDarkletIDs.Remove(int.Parse(assetBundleName.Split('/')[1]));
        }
        else if (assetBundleName.Contains("memories"))
        {
            m_loadedMemoryBundles.TryGetValue(assetBundleName, out curBundle);
            m_loadedMemoryBundles.Remove(assetBundleName);
        }
        else if (assetBundleName.Contains("prefabs"))
        {
            curBundle = m_prefabsBundle;
            m_prefabsBundle = null;
        }
        else if (assetBundleName.Contains("endless"))
        {
            curBundle = m_endlessBundle;
            m_endlessBundle = null;
        }
        else if (assetBundleName.Contains("leveldata"))
        {
            curBundle = m_levelDataBundle;
            m_levelDataBundle = null;
        }
        else if (assetBundleName.Contains("bgm"))
        {
            curBundle = m_bgmBundle;
            m_bgmBundle = null;
        }

        // The bundle is taken off its list too, so that it counts as not loaded until it is
        // added again.
        if (curBundle != null)
        {
            curBundle.Unload(true);
            m_loadedIngameBundles.Remove(curBundle);
        }
    }

    /// <summary>
    /// Names are tested in the same order as in UnloadAssetBundle. Level data and bgm get their own
    /// fields and stay off the in-game list, so UnloadLevelAssetsBundles leaves them loaded.
    /// </summary>
    public void AddAssetBundle(AssetBundle bundle, string assetBundleName)
    {
        if (assetBundleName.Contains("gacha"))
        {
            // The id is added only once. The indexer below replaces any bundle already stored
            // under that name instead of throwing.
            if (!m_loadedDarkletIDs.Contains(int.Parse(assetBundleName.Split('/')[1])))
                m_loadedDarkletIDs.Add(int.Parse(assetBundleName.Split('/')[1]));
            m_loadedDarkletBundles[assetBundleName] = bundle;
        }
        else if (assetBundleName.Contains("memories"))
        {
            m_loadedMemoryBundles[assetBundleName] = bundle;
        }
        else if (assetBundleName.Contains("prefabs"))
        {
            m_prefabsBundle = bundle;
            m_loadedIngameBundles.Add(bundle);
        }
        else if (assetBundleName.Contains("endless"))
        {
            m_endlessBundle = bundle;
            m_loadedIngameBundles.Add(bundle);
        }
        else if (assetBundleName.Contains("leveldata"))
        {
            m_levelDataBundle = bundle;
        }
        else if (assetBundleName.Contains("bgm"))
        {
            m_bgmBundle = bundle;
        }
        else if (assetBundleName.Contains("bosses") || assetBundleName.Contains("enemies"))
        {
            // Enemy and boss bundles get no named field and are reached only through the in-game
            // list. A name that matches no case is not stored at all.
            m_loadedIngameBundles.Add(bundle);
        }
    }

    /// <summary>
    /// Gacha and memory names must match the lowercase keys exactly. Enemy and boss names always
    /// give false, so DownloadAssetBundle always fetches them.
    /// </summary>
    public bool IsAssetBundleLoaded(string assetBundleName, bool isFullPath = false)
    {
        if (isFullPath)
        {
            var sb = assetBundleName.Split('/');
            string fileName = sb[sb.Length - 1];
            // The last path segment is removed and the rest is lowercased. For example
            // "Gacha/12/Portrait" becomes "gacha/12".
            assetBundleName = assetBundleName.Substring(0, assetBundleName.Length - fileName.Length - 1).ToLower();
        }

        if (assetBundleName.Contains("gacha"))
        {
            return m_loadedDarkletBundles.ContainsKey(assetBundleName);
        }
        else if (assetBundleName.Contains("memories"))
        {
            return m_loadedMemoryBundles.ContainsKey(assetBundleName);
        }
        else if (assetBundleName.Contains("prefabs"))
        {
            return m_prefabsBundle != null;
        }
        else if (assetBundleName.Contains("endless"))
        {
            return m_endlessBundle != null;
        }
        else if (assetBundleName.Contains("leveldata"))
        {
            return m_levelDataBundle != null;
        }
        else if (assetBundleName.Contains("bgm"))
        {
            return m_bgmBundle != null;
        }
        else
        {
            return false;
        }
    }

    AssetBundle GetAssetBundle(string assetBundleName)
    {
        AssetBundle bundle = null;
        if (assetBundleName.Contains("gacha"))
        {
            if (!m_loadedDarkletBundles.TryGetValue(assetBundleName, out bundle))
            {
                return null;
            }
        }
        else if (assetBundleName.Contains("memories"))
        {
            if (!m_loadedMemoryBundles.TryGetValue(assetBundleName, out bundle))
            {
                return null;
            }
        }
        else if (assetBundleName.Contains("prefabs"))
        {
            return m_prefabsBundle;
        }
        else if (assetBundleName.Contains("endless"))
        {
            return m_endlessBundle;
        }
        else if (assetBundleName.Contains("leveldata"))
        {
            return m_levelDataBundle;
        }
        else if (assetBundleName.Contains("bgm"))
        {
            return m_bgmBundle;
        }
        else if (assetBundleName.Contains("enemies"))
        {
            // "enemies/enemy-fire" splits to "enemy-fire", then to "fire". That is capitalised to
            // "Fire" and parsed as the enum. Enum.Parse throws on a name that is not a
            // WorldElements member.
            string worldString = assetBundleName.Split('/')[1].Split('-')[1];
            if (worldString == "common")
            {
                return m_enemyBundles[0];
            }
            else
            {
                worldString = worldString.Substring(0, 1).ToUpper() + worldString.Substring(1);
                var temp = (WorldElements)Enum.Parse(typeof(WorldElements), worldString);
                return m_enemyBundles[(int)temp + 1];
            }
        }
        return bundle;
    }

    /// <summary>
    /// The asset path's last segment is the asset name and the rest is the bundle name. For example
    /// "Gacha/12/Portrait" loads "Portrait" from "gacha/12".
    /// </summary>
    public T LoadAssetFromBundle<T>(string fullAssetPath)
    {
        var sb = fullAssetPath.Split('/');
        string fileName = sb[sb.Length - 1];
        string assetBundleName = fullAssetPath.Substring(0, fullAssetPath.Length - fileName.Length - 1).ToLower();

        var bundle = GetAssetBundle(assetBundleName);
        UnityEngine.Object obj = null;

        if (bundle == null && assetBundleName.Contains("gacha"))
        {
            // A darklet whose bundle is not loaded yields the empty thumbnail from Resources
            // instead.
            obj = Resources.Load("Textures/GUI/Gacha/Shop/thumbnail_empty");
        }
        else if (bundle != null)
        {
            obj = bundle.LoadAsset(fileName);
            if (obj == null && assetBundleName.Contains("bgm"))
            {
                // A missing bgm clip falls back to "bgm_wind".
                obj = bundle.LoadAsset("bgm_wind");
            }
        }

        // The loaded object is not IConvertible, so Convert.ChangeType returns it only when T is
        // its exact runtime type and throws InvalidCastException otherwise. A null object returns
        // as null for a reference type.
        return (T)Convert.ChangeType(obj, typeof(T));
    }

    public void LoadIngameBundles()
    {
        m_hasLoaded = false;

        StartCoroutine(LoadPrefabs());
    }

    /// <summary>
    /// The steps run in order: global level data, level assets, prefabs, then the team's darklets.
    /// LoadLevelAssets gets false so that it leaves m_hasLoaded false until this coroutine sets it.
    /// </summary>
    IEnumerator LoadPrefabs()
    {
        yield return DownloadAssetBundle("leveldata-global");

        if (Debug.isDebugBuild)
        {
            Debug.Log("Loaded Level Data");
        }
        // Nothing new was loaded when a patch download already loaded it.
        if (m_currentDownloadingWWW != null)
        {
            AddAssetBundle(m_currentDownloadingWWW.assetBundle, "leveldata-global");
        }
        CloseCurrentDownloadingWWW();

        yield return LoadLevelAssets(false);

        yield return DownloadAssetBundle("prefabs");

        if (Debug.isDebugBuild)
        {
            Debug.Log("Loaded Prefabs");
        }
        if (m_currentDownloadingWWW != null)
        {
            AddAssetBundle(m_currentDownloadingWWW.assetBundle, "prefabs");
        }
        CloseCurrentDownloadingWWW();

        // This overload sets m_hasLoaded to true itself once the team is loaded.
        yield return LoadDarkletBundle(DarkletTeamManager.Instance.List);

        m_hasLoaded = true;
        // In boss rush, the friend darklets start loading afterwards, which sets m_hasLoaded false
        // again until they finish.
        if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
            LoadFriendDarkletBundles(false);
    }

    /// <summary>
    /// Decides whether a world's enemies are needed. Every world is needed on the world map, in
    /// Dark, in boss rush or in an edit mode. Otherwise the worlds form a ring: Wind, Lightning,
    /// Fire, Magma, Earth, Mud, Water, Ice, then back to Wind. Each world needs itself and its two
    /// ring neighbours, and Tutorial needs Fire and Wind.
    /// </summary>
    bool IsWorldAdjacent(WorldElements world)
    {
        if (world == ManagerSettings.World_CurrentElement ||
            ManagerSettings.World_CurrentElement == WorldElements.World_Map ||
            ManagerSettings.World_CurrentElement == WorldElements.Dark ||
            LevelManager.Instance.StartMode == StartModeType.BOSSRUSH ||
            LevelManager.Instance.Mode != EditMode.NONE)
            return true;

        switch (ManagerSettings.World_CurrentElement)
        {
            case WorldElements.Wind:
                if (world == WorldElements.Ice || world == WorldElements.Lightning)
                    return true;
                break;

            case WorldElements.Lightning:
                if (world == WorldElements.Wind || world == WorldElements.Fire)
                    return true;
                break;

            case WorldElements.Fire:
                if (world == WorldElements.Lightning || world == WorldElements.Magma)
                    return true;
                break;

            case WorldElements.Magma:
                if (world == WorldElements.Fire || world == WorldElements.Earth)
                    return true;
                break;

            case WorldElements.Earth:
                if (world == WorldElements.Magma || world == WorldElements.Mud)
                    return true;
                break;

            case WorldElements.Mud:
                if (world == WorldElements.Earth || world == WorldElements.Water)
                    return true;
                break;

            case WorldElements.Water:
                if (world == WorldElements.Mud || world == WorldElements.Ice)
                    return true;
                break;

            case WorldElements.Ice:
                if (world == WorldElements.Water || world == WorldElements.Wind)
                    return true;
                break;

            case WorldElements.Tutorial:
                if (world == WorldElements.Fire || world == WorldElements.Wind)
                    return true;
                break;
        }

        return false;
    }

    public void LoadLevelAssetsBundles()
    {
        m_hasLoaded = false;
        m_enemyBundles = new AssetBundle[10];

        StartCoroutine(LoadLevelAssets(true));
    }

    /// <summary>
    /// The loop runs from World_Map's value up to 8. World_Map is always loaded, as the common
    /// bundle. Example: in Fire, it loads common, Lightning, Fire and Magma.
    /// </summary>
    IEnumerator LoadLevelAssets(bool onlyBundle)
    {
        m_enemyBundles = new AssetBundle[10];
        for (int elementCnt = (int)WorldElements.World_Map; elementCnt < 9; elementCnt++)
        {
            WorldElements world = (WorldElements)elementCnt;
            if (world == WorldElements.World_Map || IsWorldAdjacent(world))
            {
                yield return LoadEnemiesBundle(world);
            }
        }

        if (LevelManager.Instance.Mode == EditMode.NONE && ManagerSettings.World_CurrentElement != WorldElements.World_Map)
        {
            if (ManagerSettings.World_CurrentStageType == StageTypes.Boss || LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
            {
                yield return DownloadAssetBundle("bosses/boss-" + ManagerSettings.World_CurrentElement.ToString().ToLower());
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Loaded Bosses");
                }
                // LoadAllAssets<Texture2D> loads the boss textures now. The bundle is kept only on
                // the in-game list, so it unloads with the level assets.
                m_currentDownloadingWWW.assetBundle.LoadAllAssets<Texture2D>();
                m_loadedIngameBundles.Add(m_currentDownloadingWWW.assetBundle);
                CloseCurrentDownloadingWWW();
            }
        }

        if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
        {
            yield return DownloadAssetBundle("endless");
            if (Debug.isDebugBuild)
            {
                Debug.Log("Loaded Endless Tiles");
            }
            if (m_currentDownloadingWWW != null)
            {
                AddAssetBundle(m_currentDownloadingWWW.assetBundle, "endless");
            }
            CloseCurrentDownloadingWWW();
        }

        // Only a direct call through LoadLevelAssetsBundles ends the load here. LoadPrefabs sets
        // the flag itself.
        if (onlyBundle)
            m_hasLoaded = true;
    }

    IEnumerator LoadEnemiesBundle(WorldElements world)
    {
        string worldString = world.ToString().ToLower();
        if (world == WorldElements.World_Map)
        {
            // The World_Map bundle is named "enemy-common", and GetAssetBundle reads it back from
            // index 0.
            worldString = "common";
        }
        yield return DownloadAssetBundle("enemies/enemy-" + worldString);
        if (m_currentDownloadingWWW != null)
        {
            if (Debug.isDebugBuild)
            {
                Debug.Log("Loaded Enemy " + worldString);
            }
            m_currentDownloadingWWW.assetBundle.LoadAllAssets<Texture2D>();
            m_loadedIngameBundles.Add(m_currentDownloadingWWW.assetBundle);
            m_enemyBundles[(int)world + 1] = m_currentDownloadingWWW.assetBundle;
            CloseCurrentDownloadingWWW();
        }

        if (world != WorldElements.World_Map)
        {
            // Boss rush and edit modes load every loaded world's boss as well, not just the
            // current one.
            if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH || LevelManager.Instance.Mode != EditMode.NONE)
            {
                yield return DownloadAssetBundle("bosses/boss-" + worldString);
                if (m_currentDownloadingWWW != null)
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Loaded Boss " + worldString);
                    }
                    m_currentDownloadingWWW.assetBundle.LoadAllAssets<Texture2D>();
                    m_loadedIngameBundles.Add(m_currentDownloadingWWW.assetBundle);
                    CloseCurrentDownloadingWWW();
                }
            }
        }
    }

    /// <summary>
    /// Darklets are unloaded without force here, so the load-screen darklets stay.
    /// </summary>
    public void UnloadIngameBundles()
    {
        UnloadLevelAssetsBundles();

        UnloadDarkletBundles();

        if (Debug.isDebugBuild)
        {
            Debug.Log("Unloaded Ingame Bundles");
        }
    }

    /// <summary>
    /// Unloads what LoadLevelAssetsBundles and a level's LoadPrefabs loaded; the darklets stay.
    /// </summary>
    public void UnloadLevelAssetsBundles()
    {
        if (m_loadedIngameBundles != null)
        {
            foreach (AssetBundle curBundle in m_loadedIngameBundles)
            {
                curBundle.Unload(true);
            }
            m_loadedIngameBundles.Clear();
        }

        m_prefabsBundle = null;
        m_endlessBundle = null;

        // LoadLevelAssets makes a new array before it stores any bundle, so clearing it here is
        // undone on the next level load.
        m_enemyBundles = null;
    }

    public void UnloadLevelDataBundle()
    {
        // This uses Unity's object-to-bool test, so a bundle that was already destroyed also
        // counts as absent.
        if (!m_levelDataBundle)
            return;

        m_levelDataBundle.Unload(true);
        m_levelDataBundle = null;
        if (Debug.isDebugBuild)
        {
            Debug.Log("Unloaded Level Data Bundles");
        }
    }

    public void LoadTeamBundles()
    {
        LoadDarkletBundles(DarkletTeamManager.Instance.List);
    }

    public void LoadFullInventoryBundles()
    {
        LoadDarkletBundles(PlayerInventoryManager.Instance.List);
    }

    /// <summary>
    /// m_hasLoaded turns true again when the coroutine has gone through the whole list.
    /// </summary>
    public void LoadDarkletBundles(List<DarkletInstance> darklets)
    {
        m_hasLoaded = false;

        StartCoroutine(LoadDarkletBundle(darklets));
    }

    public void UnloadDarkletBundles(bool forceUnload = false)
    {
        if (m_loadedDarkletBundles != null)
        {
            // Ids are collected first and removed after the loop, because changing a Dictionary
            // while enumerating it throws.
            List<int> toRemove = new List<int>();
            foreach (KeyValuePair<string, AssetBundle> curBundle in m_loadedDarkletBundles)
            {
                int id = int.Parse(curBundle.Key.Split('/')[1]);
                if (!m_loadScreenDarklets.Contains(id) || forceUnload)
                {
                    curBundle.Value.Unload(true);
                    toRemove.Add(id);
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Unloading Darklet " + id);
                    }
                }
            }

            foreach (int num in toRemove)
            {
                // The key is rebuilt as "gacha/<id>", the same form LoadDarkletBundle stores.
                m_loadedDarkletBundles.Remove("gacha/" + num);
                m_loadedDarkletIDs.Remove(num);
            }
        }

        if (forceUnload)
        {
            // This makes the next Initialise rebuild the collections and reload the load-screen
            // darklets.
            m_hasLoadScreenGachaLoaded = false;
        }
    }

    IEnumerator LoadDarkletBundle(List<DarkletInstance> darklets)
    {
        foreach(var inst in darklets)
        {
            int id = inst.DarkletTypeID;
            yield return LoadDarkletBundle(id);
        }

        m_hasLoaded = true;
    }

    /// <summary>
    /// The id is listed before the download, so a second request for the same darklet during the
    /// download returns at once instead of downloading it twice.
    /// </summary>
    public IEnumerator LoadDarkletBundle(int id, bool isMessage=false)
    {
        if (m_loadedDarkletIDs.Contains(id))
            yield break;

        m_loadedDarkletIDs.Add(id);

        yield return DownloadAssetBundle("gacha/" + id, false, isMessage);
        if (Debug.isDebugBuild)
        {
            Debug.Log("Loaded Darklet " + id);
        }
        if (m_currentDownloadingWWW != null)
        {
            // This uses Add, not the indexer, but the id check above keeps each key from being
            // added twice by this method.
            m_loadedDarkletBundles.Add("gacha/" + id, m_currentDownloadingWWW.assetBundle);
            CloseCurrentDownloadingWWW();
        }
    }

    /// <summary>
    /// This is true from the moment a load is requested, before its bundle has arrived.
    /// </summary>
    public bool IsDarkletLoaded(int id)
    {
        return m_loadedDarkletIDs.Contains(id);
    }

    /// <summary>
    /// When loading from local storage, only the intro memory is loaded. Otherwise each world with
    /// a memory unlocked adds its lowercase name, and Dark instead adds the name of each unlocked
    /// DarkMemoryType from 0 to 2. For example, an unlocked Fire memory loads "memories/mem-fire".
    /// </summary>
    public void LoadMemoryBundles()
    {
        m_hasLoaded = false;

        if (!SaveGameManager.Instance.SaveGame.IsLoadFromServer)
        {
            LoadIntroMemoryBundles();
        }
        else
        {
            List<string> memoryBundlesToLoad = new List<string>();

            for (int i = 0; i < 9; i++)
            {
                WorldElements curWorld = (WorldElements)i;
                if (curWorld != WorldElements.Dark)
                {
                    if (SaveGameManager.Instance.SaveGame.GetMemoryUnlocked(curWorld, DarkMemoryType.NONE) > 0)
                    {
                        memoryBundlesToLoad.Add(curWorld.ToString().ToLower());
                    }
                }
                else
                {
                    for (int j = 0; j <= 2; j++)
                    {
                        DarkMemoryType curMemType = (DarkMemoryType)j;
                        if (SaveGameManager.Instance.SaveGame.GetMemoryUnlocked(WorldElements.Dark, curMemType) > 0)
                        {
                            memoryBundlesToLoad.Add(curMemType.ToString().ToLower());
                        }
                    }
                }
            }

            StartCoroutine(LoadMemoryBundle(memoryBundlesToLoad));
        }
    }

    public void LoadIntroMemoryBundles()
    {
        m_hasLoaded = false;

        StartCoroutine(LoadMemoryBundle(new List<string>() { DarkMemoryType.INTRO.ToString().ToLower() }));
    }

    public void LoadEndingMemoryBundles()
    {
        m_hasLoaded = false;

        StartCoroutine(LoadMemoryBundle(new List<string>() { DarkMemoryType.ENDING.ToString().ToLower() }));

    }

    /// <summary>
    /// Memories already loaded are skipped. Each name becomes "memories/mem-&lt;name&gt;", which is
    /// also the dictionary key, so the skip check and UnloadAssetBundle find it.
    /// </summary>
    IEnumerator LoadMemoryBundle(List<string> bundles)
    {
        foreach (string curBundle in bundles)
        {
            string fullBundleName = "memories/mem-" + curBundle;
            AssetBundle testBundle = null;
            if (m_loadedMemoryBundles.TryGetValue(fullBundleName, out testBundle))
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Skipping Memory " + curBundle);
                }
            }
            else
            {
                yield return DownloadAssetBundle(fullBundleName);
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Loaded Memory " + curBundle);
                }
                m_loadedMemoryBundles.Add(fullBundleName, m_currentDownloadingWWW.assetBundle);
                CloseCurrentDownloadingWWW();
            }
        }

        m_hasLoaded = true;
    }

    public void UnloadMemoryBundles()
    {
        if (m_loadedMemoryBundles != null)
        {
            foreach (KeyValuePair<string, AssetBundle> curBundle in m_loadedMemoryBundles)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Unloading " + curBundle.Key);
                }

                curBundle.Value.Unload(true);
            }
            m_loadedMemoryBundles.Clear();
        }
    }

    /// <summary>
    /// Friend leaders already loaded for the load screen are left out. Repeats in the list are
    /// harmless, since LoadDarkletBundle skips ids it already has. Guests have no friends list, so
    /// only the team and podium parts apply to them.
    /// </summary>
    public void LoadFriendDarkletBundles(bool isLoadTeam, bool isLoadGlobal = false)
    {
        List<DarkletInstance> bundlesToLoad = new List<DarkletInstance>();

        if (!UserDataManager.Instance.IsGuest())
        {
            foreach (FriendsList.FriendUser friend in FriendsList.Instance.mFriendList)
            {
                if (!m_loadScreenDarklets.Contains(friend.mDarkletLeader))
                {
                    DarkletInstance darklet = new DarkletInstance(friend.mDarkletLeader);
                    darklet.Init();
                    bundlesToLoad.Add(darklet);
                }
            }
        }

        if (isLoadTeam)
        {
            foreach (DarkletInstance darklet in DarkletTeamManager.Instance.List)
            {
                bundlesToLoad.Add(darklet);
            }
        }

        if (isLoadGlobal)
        {
            FriendsList.FriendUser[] globalPodium;
            int[] pIds;

            // GeneratePodium fills globalPodium from the global leaderboard, and each entry's
            // leader darklet is loaded.
            FriendsList.Instance.GeneratePodium(FriendsList.Instance.mGlobalLeaderboard, out globalPodium, out pIds);

            foreach (var user in globalPodium)
            {
                DarkletInstance darklet = new DarkletInstance(user.mDarkletLeader);
                darklet.Init();
                bundlesToLoad.Add(darklet);
            }
        }

        LoadDarkletBundles(bundlesToLoad);
    }

    /// <summary>
    /// While these load, DownloadAssetBundle holds back every other download. With no message list
    /// the flag is cleared and nothing loads.
    /// </summary>
    public void LoadMessageDarklets()
    {
        if (UserDataManager.Instance.GetMessagesList() == null)
        {
            m_isLoadingMessageDarklets = false;
            return;
        }

        m_isLoadingMessageDarklets = true;
        List<DarkletInstance> bundlesToLoad = new List<DarkletInstance>();
        foreach (var message in UserDataManager.Instance.GetMessagesList())
        {
            if (message.Item.Contains("free-darklet-"))
            {
                // The item "free-darklet-42" splits on '-' and gives darklet 42.
                DarkletInstance darklet = new DarkletInstance(int.Parse(message.Item.Split('-')[2]));
                darklet.Init();
                bundlesToLoad.Add(darklet);
            }
        }

        StartCoroutine(LoadMessageDarkletBundle(bundlesToLoad));
    }

    /// <summary>
    /// Passing isMessage lets these downloads through the wait that holds everything else back.
    /// Clearing the flag at the end releases the downloads that were held. This coroutine never
    /// changes m_hasLoaded.
    /// </summary>
    IEnumerator LoadMessageDarkletBundle(List<DarkletInstance> darklets)
    {
        foreach (var inst in darklets)
        {
            int id = inst.DarkletTypeID;
            yield return LoadDarkletBundle(id, true);
        }

        m_isLoadingMessageDarklets = false;
    }
}
