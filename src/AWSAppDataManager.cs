/*
 * Loads app-wide data from the AWS backend: announcements, client info and per-bundle patch
 * versions from a DynamoDB table, patch file sizes from an S3 bucket listing, and the server time
 * from a Lambda function. One static instance holds this state, and callers move it through stages
 * read back from State. CheckConnection builds the DynamoDB client and loads bundle versions and
 * the server time. FetchData then reads announcements and client info and fills S3 sizes into
 * those bundles, and CheckPatchAvailability compares versions with Unity's cache to size the
 * download. DownloadPatches runs a coroutine that fetches uncached asset bundles and hands them to
 * DDAssetBundleManager, while failed backend requests go to AWSNetworkManager's error callback.
 */
using System;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.DynamoDBv2.Model;
using Amazon.S3;
using Amazon.S3.Model;
using UnityEngine;
using System.Collections.Generic;
using Amazon.Lambda;
using Amazon.Lambda.Model;
using System.Text;
using Amazon.Runtime;
using UnityEngine.UI;

public class AWSAppDataManager
{
    /// <summary>
    /// Maps an item of the app table keyed by ID, but FetchData fills instances by hand from raw
    /// scan items and reads the ID from a "metadata" attribute.
    /// </summary>
    [DynamoDBTableAttribute("DarkDot_App")]
    public class Announcements
    {
        public Announcements() { }

        [DynamoDBHashKey]   // Hash key.
        public string ID { get; set; }
        [DynamoDBProperty]
        public string Title { get; set; }
        [DynamoDBProperty]
        public string Content { get; set; }
        [DynamoDBProperty]
        public string URL { get; set; }
        [DynamoDBProperty]
        public string Language { get; set; }
        [DynamoDBProperty]
        public string Alignment { get; set; }
        /// <summary>
        /// Stays 0 when the stored value is missing or not an integer, because FetchData parses it
        /// with TryParse.
        /// </summary>
        [DynamoDBProperty]
        public int FontSizeOffset { get; set; }
    }

    // Client–side data class
    public class Bundles
    {
        /// <summary>
        /// Version number as text from the PatchVer item; it must parse as an int for the bundle to
        /// count in patch checks and downloads.
        /// </summary>
        public string version;
        /// <summary>
        /// Size of the matching S3 object; it stays 0 until FetchData's listing finds a key equal
        /// to this bundle's dictionary key.
        /// </summary>
        public long bytes;
        public string filename;
        public bool toUpdate = false;
        /// <summary>
        /// Set to the S3 object key, such as "Android/name.unity3d", which already includes the
        /// platform prefix.
        /// </summary>
        public string URL;
        public float progress = 0.0f;

        public Bundles()
        {}

        public void Get(System.IO.Stream stream) {}

        /// <summary>
        /// Joins the patch bucket base URL and the S3 key with a slash; while URL is still null the
        /// result ends in that slash.
        /// </summary>
        public string GetURL()
        {
            return AWSAppDataManager.GetBundleURL() + "/" + URL;
        }
    }


    /// <summary>
    /// Backend stages read through State; the values from Connected onward follow the step order
    /// laid out above FetchData.
    /// </summary>
    public enum StateProgress
    {
        NotInit = 0, NetworkError, ServerError, Connected, CheckingPatchMeta, PatchMetaDownloaded,
        PatchAvailable, PatchNotAvailable, PatchError, AwaitingPatchingConfirmation, DownloadingPatches, PatchingComplete, Inactive
    }

    #region Variables
    // Singleton
	private static readonly AWSAppDataManager instance;

	/// <summary>
	/// Returns the instance built by the static constructor, so Awake has already chosen the
	/// platform prefix before any caller can reach it.
	/// </summary>
	public static AWSAppDataManager Instance{
		get {return instance; }
	}

    // Backend
    public string DynamoRegion = RegionEndpoint.USEast1.SystemName;
    /// <summary>
    /// Resolves the DynamoRegion name each time it is read; CheckConnection uses it when it builds
    /// the client.
    /// </summary>
    private Amazon.RegionEndpoint _DynamoRegion { get { return Amazon.RegionEndpoint.GetBySystemName(DynamoRegion); } } 
    /// <summary>
    /// Null until CheckConnection runs, so FetchData's DynamoDB requests depend on CheckConnection
    /// having been called first.
    /// </summary>
    private AmazonDynamoDBClient client;
    public AmazonDynamoDBClient DynamoDatabase {get{ return client; } }
    private CognitoAWSCredentials _credentials;
    /// <summary>
    /// Created on first use and shared by the DynamoDB, S3 and Lambda clients.
    /// </summary>
    public CognitoAWSCredentials PublicCredentials { get { if (_credentials == null) { _credentials = new CognitoAWSCredentials("YOUR_COGNITO_IDENTITY_POOL_ID", RegionEndpoint.USEast1); } return _credentials; } }
    public string S3Region = RegionEndpoint.USEast1.SystemName;
    private IAmazonS3 _s3Client;
    private RegionEndpoint _S3Region { get { return RegionEndpoint.GetBySystemName(S3Region); } }
    /// <summary>
    /// Created on first use with the shared credentials and the US East 1 endpoint given directly.
    /// </summary>
    private IAmazonS3 S3Client { get { if (_s3Client == null) { _s3Client = new AmazonS3Client(PublicCredentials, RegionEndpoint.USEast1); } return _s3Client; } } 
    private IAmazonLambda _lambdaClient;
    private IAmazonLambda LambdaClient { get { if (_lambdaClient == null) { _lambdaClient = new AmazonLambdaClient(PublicCredentials, RegionEndpoint.USEast1); } return _lambdaClient; } } 

    ///////////////////////////// Instance Variables /////////////////////////////
    private List<Announcements> mAnnouncementsList;
    /// <summary>
    /// Keyed by platform prefix, "/" and filename, which is also the S3 object key, so FetchData's
    /// listing can find each bundle by key.
    /// </summary>
    private Dictionary<string,Bundles> mBundlesList;
    private string mMinRequiredAppVersion = "1.0.0";
    public string MinRequiredAppVersion {get { return mMinRequiredAppVersion; }}

    private string mBundlePrefix;
    /// <summary>
    /// DateTime.MinValue means no valid server time is known; ServerTime() returns that value
    /// unchanged.
    /// </summary>
    private DateTime mServerTime = DateTime.MinValue;    
    private long mTotalBytesToDownload;
    private long mTotalBytesDownloaded;
    private WWW mCurrentDownloadingWWW;
    private static StateProgress mState;
    private string mBossrushLeaderBoard_TableName;
    public string GetBossrushLeaderboard_Tablename () { return mBossrushLeaderBoard_TableName; }
    /// <summary>
    /// Time.realtimeSinceStartup at the moment mServerTime was received; ServerTime() adds the
    /// seconds passed since then.
    /// </summary>
    private float mServerOffset;
    private int mClientVersion;
    public int GetClientversion() { return mClientVersion; }
    private int mServerDowntime;
    public int ServerDowntime {get { return mServerDowntime; }}

    ///////////////////////////// Daily Dungeon data /////////////////////////////
    private List<NetworkData.DailyElements> mDailyXPDarklets;
    /// <summary>
    /// Each daily list holds a single NONE after Reset and is later replaced by the server
    /// weekday's entries from DailyDungeonSettings.
    /// </summary>
    private List<NetworkData.DailyElements> mDailyOrb;
    private List<NetworkData.DailyElements> mDailyEquip;
    #endregion Variables

    /// <summary>
    /// Private, so the static constructor makes the single instance; Awake here is an ordinary
    /// method called directly, since this class is not a MonoBehaviour.
    /// </summary>
    private AWSAppDataManager()
    {
        Awake();
    }

    static AWSAppDataManager()
    {
        instance = new AWSAppDataManager();
    }

    // Initialization
    private void Awake()
    {
        // Reset runs first so every collection exists before any request callback can write into
        // it.
        Reset();

        // Debug builds read bundles from a Development folder; any platform other than Android or
        // iOS, such as the editor, uses the Android folder.
        if (Debug.isDebugBuild)
        {
            if (Application.platform == RuntimePlatform.Android) {
                mBundlePrefix = "Development/Android"; }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                mBundlePrefix = "Development/iOS"; }
            else { // Asume it's Android if we're in the editor
                mBundlePrefix = "Development/Android"; }
        }
        else
        {
            if (Application.platform == RuntimePlatform.Android) {
                mBundlePrefix = "Android"; }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                mBundlePrefix = "iOS"; }
            else { // Asume it's Android if we're in the editor
                mBundlePrefix = "Android"; }
        }
    }

    /// <summary>
    /// Empties announcements and bundles, zeroes the download total, sets state back to NotInit and
    /// seeds each daily list with one NONE entry so readers get a non-empty list before the weekday
    /// is known. mServerTime, mTotalBytesDownloaded and the clients are left as they are.
    /// </summary>
    public void Reset()
    {
        mAnnouncementsList = new List<Announcements>();
		mBundlesList = new Dictionary<string,Bundles>(130);
        mTotalBytesToDownload = 0;
        mState = StateProgress.NotInit;
        
        ///////////////////////////// Daily Dungeon data /////////////////////////////
        mDailyXPDarklets = new List<NetworkData.DailyElements>();
        mDailyXPDarklets.Add(NetworkData.DailyElements.NONE);
        mDailyOrb = new List<NetworkData.DailyElements>();
        mDailyOrb.Add(NetworkData.DailyElements.NONE);
        mDailyEquip = new List<NetworkData.DailyElements>();
        mDailyEquip.Add(NetworkData.DailyElements.NONE);
        // Default leaderboard table name, kept unless the ClientInfo item supplies another.
        mBossrushLeaderBoard_TableName = "bossrush_leaderboard";
    }
    
	// Backend

    // Backend Steps:
    // CheckConnection -> CheckPatches -> Y -> Download Patches -> Patching Complete
    //                                 -> N -> Patching Complete
    
	public void FetchData()
    {
        // Starts three requests that don't wait on each other, so their callbacks can finish in
        // any order; only the S3 callback moves the state on, to PatchMetaDownloaded.
        mState = StateProgress.CheckingPatchMeta;

        // Announcements data
        ScanRequest request = new ScanRequest
        {
            TableName = "DarkDot_App",
            ReturnConsumedCapacity = "TOTAL",
            ScanFilter = new Dictionary<String, Condition>
               {
                   { "ID", new Condition {
                          ComparisonOperator = ComparisonOperator.BEGINS_WITH,
                          AttributeValueList = new List<AttributeValue> { new AttributeValue { S = "Announcement" } }
                       }
                   }
              }
        };
		// Cleared before the scan so that calling FetchData again doesn't add the same
		// announcements twice.
		mAnnouncementsList.Clear();
        // BEGINS_WITH keeps every item whose ID starts with "Announcement", so an ID of
        // "Announcement2" matches.
        client.ScanAsync(request, (result) =>
         {
             if (result.Exception != null)
             {
                 AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(result.Exception);
                 return;
             }

             foreach(var item in result.Response.Items)
             {
                AWSNetworkManager.RequestObjectHelper responseTable = new AWSNetworkManager.RequestObjectHelper(item);
                Announcements tempAnnouncement = new Announcements();
                // This value, not the ID attribute, is what GetAnnouncementByID compares against.
                tempAnnouncement.ID              = responseTable.GetString("metadata");
                tempAnnouncement.Title           = responseTable.GetString("Title");
                tempAnnouncement.Content         = responseTable.GetString("Content");
                tempAnnouncement.URL             = responseTable.GetString("URL");
                tempAnnouncement.Language        = responseTable.GetString("Language");
                tempAnnouncement.Alignment       = responseTable.GetString("Alignment");

                int tempInt = 0;
                int.TryParse(responseTable.GetString("FontSizeOffset"), out tempInt);
                tempAnnouncement.FontSizeOffset  = tempInt;
                                    
                mAnnouncementsList.Add(tempAnnouncement);
            }
         }, null);

        // Client Info data
        QueryRequest requestClientInfo = new QueryRequest
        {
            TableName = "DarkDot_App",
            ReturnConsumedCapacity = "TOTAL",
            KeyConditions = new Dictionary <String, Condition>
            {
                { "ID", new Condition
                    {
                        ComparisonOperator = ComparisonOperator.EQ,
                        AttributeValueList = new List<AttributeValue> {
                        new AttributeValue { S = "ClientInfo" }}
                }}
            }
        };
        client.QueryAsync(requestClientInfo, (result) => {

            if (result.Exception != null)
            {
                AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(result.Exception);
                return;
            }
            var bossrush_leaderboard_name = result.Response.Items;
            // With no ClientInfo item the fields keep their defaults: table name
            // "bossrush_leaderboard", minimum version "1.0.0" and client version 0.
            if(bossrush_leaderboard_name.Count>0)
            {
                AWSNetworkManager.RequestObjectHelper responseTable = new AWSNetworkManager.RequestObjectHelper(result.Response.Items[0]);

                mBossrushLeaderBoard_TableName      = responseTable.GetString("BossrushLeaderboard");
                // int.Parse throws when the attribute is not an integer, and the assignments after
                // it are then not reached.
                mClientVersion                      = int.Parse(responseTable.GetString("Content"));
                mMinRequiredAppVersion              = responseTable.GetString("MinVersion");
                mServerDowntime                     = int.Parse(responseTable.GetString("ServerMaintenenceDowntime"));
            }
        }, null);

		// Patch server file size data
		ListObjectsRequest request2 = new ListObjectsRequest {
			BucketName = "darkdotglobal-patchfiles"
		};

        // Fills size and key only into bundles already in mBundlesList and ignores other objects,
        // so CheckConnection's PatchVer callback must have filled the list before this reply
        // arrives.
        S3Client.ListObjectsAsync(request2, (responseObject) =>
        {
            if (responseObject.Exception == null)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Bundle size check list count: " + responseObject.Response.S3Objects.Count);
                }

                responseObject.Response.S3Objects.ForEach((o) =>
                {
                    if (!mBundlesList.ContainsKey(o.Key))
                    {
                        return;
                    }
                    
                    // Update bundle size
                    Bundles bundle = mBundlesList[o.Key];
                    bundle.bytes = o.Size;
                    bundle.URL = o.Key;
                });

                // Set as soon as the sizes are in, whether or not the announcement and client info
                // callbacks have finished.
                mState = StateProgress.PatchMetaDownloaded;
            }
            else
            {
                AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(responseObject.Exception);
            }
        }, null);

        // Daily dungeon data
        mDailyXPDarklets = new List<NetworkData.DailyElements>(DailyDungeonSettings.mDungeonAvailDays[0][(int)mServerTime.DayOfWeek]);
        mDailyOrb = new List<NetworkData.DailyElements>(DailyDungeonSettings.mDungeonAvailDays[1][(int)mServerTime.DayOfWeek]);
        mDailyEquip = new List<NetworkData.DailyElements>(DailyDungeonSettings.mDungeonAvailDays[2][(int)mServerTime.DayOfWeek]);

        if (Debug.isDebugBuild)
        {
            Debug.Log("Today's daily dungeons : day of week is " + mServerTime.DayOfWeek.ToString());
        }
    }

    public void CheckConnection()
    {
        // Builds the DynamoDB client used here and by FetchData, then starts two requests in
        // parallel: the PatchVer item and the server time.
        client = new AmazonDynamoDBClient(PublicCredentials, _DynamoRegion);

        // Patch version data
        QueryRequest request2 = new QueryRequest
        {
            TableName = "DarkDot_App",
            ReturnConsumedCapacity = "TOTAL",
            KeyConditions = new Dictionary<String, Condition>
               {
                   { "ID", new Condition {
                          ComparisonOperator = ComparisonOperator.EQ,
                          AttributeValueList = new List<AttributeValue> { new AttributeValue { S = "PatchVer" } }
                       }
                   }   
              }
         };

		// Cleared before the query so a repeated call rebuilds the bundle list instead of failing
		// on duplicate keys.
		mBundlesList.Clear();
        client.QueryAsync(request2, (result) =>
        {
            if (result.Exception != null)
            {
                AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(result.Exception);
                AWSNetworkManager.Instance.mErrorCode = result.Exception.Message;
                return;
            }

            var items = result.Response.Items[0]; // Should only return one item: key('PatchVer') - value (Dictionary("bundle name" - "version number")

            // Each attribute becomes a bundle: with prefix "iOS", an attribute "maps.unity3d"
            // holding "3" gives key "iOS/maps.unity3d" with version "3". The ID attribute itself
            // also becomes an entry named "ID", which the patch check and the download loop pass
            // over because it has no .unity3d extension.
            foreach (var entry in items)
            {
                Bundles bundle = new Bundles();
                bundle.version      = entry.Value.S;
                bundle.filename     = entry.Key;
                bundle.bytes        = 0;
                mBundlesList.Add(mBundlePrefix + "/" + entry.Key, bundle);
            }

            if (Debug.isDebugBuild)
            {
                Debug.Log("Server bundle count: " + mBundlesList.Count);
            }
        }, null);

        // Lambda
        LambdaParameters parameters = new LambdaParameters();
        // JsonUtility turns this into {"Param":"0"} as the payload sent to the ServerTime
        // function.
        parameters.Param            = "0";
        InvokeRequest requestObject = new InvokeRequest();
        requestObject.FunctionName  = "ServerTime";
        requestObject.Payload       = JsonUtility.ToJson(parameters);

        LambdaClient.InvokeAsync(requestObject, (responseObject) => {

            if (responseObject.Exception != null)
            {
                AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(responseObject.Exception);
                AWSNetworkManager.Instance.mErrorCode = responseObject.Exception.Message;
                return;
            }

            // Decodes the reply as ASCII and trims quotes and backslashes from both ends only, so
            // a JSON string reply reaches DateTime.TryParse as its inner text.
            var payload     = System.Text.Encoding.ASCII.GetString(responseObject.Response.Payload.ToArray());
            payload         = payload.Trim(new char[] { '"', '\\' });
            DateTime tempTime;
            if (DateTime.TryParse(payload, out tempTime))
            {
                mServerTime     = tempTime;
                // Recorded with the time so ServerTime() can add the seconds passed since this
                // reply.
                mServerOffset   = Time.realtimeSinceStartup;
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Time:" + mServerTime);
                }
            }
            else
            {
                mState = StateProgress.NetworkError;
                AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(new Exception("Invalid Server Time"));
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("Time:Invalid");
                }
                // MinValue marks the time as unknown for ServerTime() and the weekday lookups.
                mServerTime = DateTime.MinValue;
            }

            // The startup time is saved even when it is MinValue after a failed parse.
            SaveGameManager.Instance.SaveGame.ResetStartupDateTime(mServerTime);

            // Connected is reached only while AWSNetworkManager is not in NetworkError; the
            // PatchVer callback runs separately and can land before or after this one.
            if (AWSNetworkManager.Instance.NetworkState() != AWSNetworkManager.State.NetworkError)
            {
                AWSNetworkManager.Instance.BackendConnectionSuccessfulCallback();
                mState = StateProgress.Connected;
            }
        }, null);
    }

    public void CheckPatchAvailability()
    {
        // Counts bundles that are .unity3d files with an integer version; "a.unity3d" at version 2
        // and 500 bytes adds 500 to the server total, and also to mTotalBytesToDownload if the
        // cache lacks version 2 at its URL.
        mTotalBytesToDownload = 0;

        long totalServerBundleSizeInBytes = 0;
        foreach (KeyValuePair<string, Bundles> entry in mBundlesList)
        {
            int version = 0;
            // Splitting "name.unity3d" on '.' gives two parts, while "a.b.unity3d" gives three and
            // is skipped; the extension is compared ignoring case.
            if(int.TryParse(entry.Value.version, out version) && 
               entry.Value.filename.Split(new char[]{'.'}).Length == 2 &&
               entry.Value.filename.Split(new char[]{'.'})[1].Equals("unity3d",StringComparison.OrdinalIgnoreCase) )
            {
                totalServerBundleSizeInBytes += entry.Value.bytes;
                if (!Caching.IsVersionCached(entry.Value.GetURL(), version))
                {
                    mTotalBytesToDownload += entry.Value.bytes;
                }
            }
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log("Total server bundle size: " + totalServerBundleSizeInBytes);
        }

        // Bytes to fetch give PatchAvailable; a positive server total with nothing to fetch gives
        // PatchNotAvailable; a server total of 0, as when no S3 sizes were filled in, gives
        // PatchError.
        if (mTotalBytesToDownload > 0)
        {
            mState = StateProgress.PatchAvailable;
        }
        else if(totalServerBundleSizeInBytes > 0 && mTotalBytesToDownload == 0)
        {
            mState = StateProgress.PatchNotAvailable;
        }
        else
        {
            mState = StateProgress.PatchError;
        }
    }

    public void DownloadPatches()
    {
        mState = StateProgress.DownloadingPatches;
        // The progress counts this download's bytes only, so a second patch in one session starts
        // at zero.
        mTotalBytesDownloaded = 0;
        // Runs on the current scene's MonoBehaviour because this class is not one, so the
        // coroutine stops if that object is destroyed or disabled.
        SceneManager.Instance.CurrentScene.StartCoroutine(DownloadPatchCoroutine());
    }

    public long TotalBytesToDownload
    {
        get { return mTotalBytesToDownload; }
    }

    public long TotalBytesDownloaded
    {
        get {return mTotalBytesDownloaded; }
    }

    public System.Collections.IEnumerator DownloadPatchCoroutine()
    {
        // Walks the bundles in dictionary order, downloading each uncached .unity3d bundle one at
        // a time, then retries the ones that failed.
        List<KeyValuePair<string,Bundles>> failedBundles = new List<KeyValuePair<string,Bundles>>();

        foreach (KeyValuePair<string, Bundles> bundlePair in mBundlesList)
        {
            // Skip files we don't care about
            if (bundlePair.Value.filename.Split(new char[]{'.'}).Length != 2 || 
                !bundlePair.Value.filename.Split(new char[]{'.'})[1].Equals("unity3d",StringComparison.OrdinalIgnoreCase) )
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Skipping " + bundlePair.Value.filename);
                }
                mTotalBytesDownloaded += bundlePair.Value.bytes; // Pretend we downloaded the patch for progress sanity
                continue;
            }

            Bundles bundle      = bundlePair.Value;
            int version         = 0;
            // Cached bundles and those with a non-integer version add nothing to
            // mTotalBytesDownloaded, matching how CheckPatchAvailability left them out of the
            // total.
            if(int.TryParse(bundlePair.Value.version,out version) && !Caching.IsVersionCached(bundlePair.Value.GetURL(), version))
            {
                // Waits for Unity's cache to be ready before writing to it.
                yield return new WaitUntil(()=> { return Caching.ready;});

                // Unloads any loaded bundle with the same base name (filename before the first
                // dot) so the old copy is not kept next to the new one.
                DDAssetBundleManager.Instance.UnloadAssetBundle(bundle.filename.Split(new char[]{'.'})[0]);

                // Caches under the URL and version, the same pair the IsVersionCached check uses,
                // so a finished bundle won't count as a patch next time.
                mCurrentDownloadingWWW = WWW.LoadFromCacheOrDownload(bundle.GetURL(), version);            
                if (Debug.isDebugBuild)
                {
                    Debug.Log("Downloading: " + bundle.filename);
                }

                yield return mCurrentDownloadingWWW;

                if (!string.IsNullOrEmpty(mCurrentDownloadingWWW.error))
                {
                    if (Debug.isDebugBuild)
                    {
                        Debug.LogWarning("Failed bundle: " + bundle.filename + "," + mCurrentDownloadingWWW.error);
                    }
                    // Kept for the retry pass without advancing progress.
                    failedBundles.Add(bundlePair);
                    continue;
                }

                if (Debug.isDebugBuild)
                {
                    Debug.Log("Download complete: " + bundle.filename);
                }

                mTotalBytesDownloaded += bundle.bytes;
                DDAssetBundleManager.Instance.AddAssetBundle(mCurrentDownloadingWWW.assetBundle, bundle.filename.Split(new char[]{'.'})[0]);
            }
        }

        // Try again on fail
        for (int i = 0; i < failedBundles.Count; ++i)
        {
            // A failed retry decrements i so the same bundle is tried again, and the loop ends
            // only after every failed bundle has downloaded.
            KeyValuePair<string, Bundles> bundlePair = failedBundles[i];
            Bundles bundle      = bundlePair.Value;

            yield return new WaitUntil(()=> { return Caching.ready;});

            DDAssetBundleManager.Instance.UnloadAssetBundle(bundle.filename.Split(new char[]{'.'})[0]);

			// int.Parse cannot fail here because the first pass queued only bundles whose version
			// parsed.
			mCurrentDownloadingWWW = WWW.LoadFromCacheOrDownload(bundle.GetURL(), int.Parse(bundle.version));  
			if (Debug.isDebugBuild)
            {
                Debug.Log("Downloading: " + bundle.filename);
            }

            yield return mCurrentDownloadingWWW;

            if (!string.IsNullOrEmpty(mCurrentDownloadingWWW.error))
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("Failed bundle: " + bundle.filename + "," + mCurrentDownloadingWWW.error);
                }
                i--;
                continue;
            }

            if (Debug.isDebugBuild)
            {
                Debug.Log("Download complete: " + bundle.filename);
            }

            mTotalBytesDownloaded += bundle.bytes;
            DDAssetBundleManager.Instance.AddAssetBundle(mCurrentDownloadingWWW.assetBundle, bundle.filename.Split(new char[]{'.'})[0]);
        }
    }

    public StateProgress State{
        get{return mState;}
    }

    public DateTime ServerTime()
    {
        // Adds the seconds passed since the reply: fetched when realtimeSinceStartup was 100 and
        // read at 160 gives mServerTime plus 60 seconds. MinValue is returned as is so callers can
        // tell that no time is known.
        if (mServerTime == DateTime.MinValue)
        {
            return DateTime.MinValue;
        }

        return mServerTime.AddSeconds(Time.realtimeSinceStartup - mServerOffset);
    }
    
    public List<Announcements> GetAnnouncements(){
        return mAnnouncementsList;
    }

    public Announcements GetAnnouncementByID(string id) {

        // "DownloadPrompt" comes from SceneSettings rather than the fetched list, so it is
        // available before FetchData runs; other IDs return the first match or null.
        if (id=="DownloadPrompt")
        {
            return SceneSettings.DownloadPrompt_Announcement;
        }
        else
        {
            foreach (Announcements announcement in mAnnouncementsList)
            {
                if (announcement.ID == id)
                {
                    return announcement;
                }
            }
        }
        return null;
    }
    
	public Bundles GetBundle(string ID) {
		// Takes the plain filename and adds the platform prefix, so "maps.unity3d" on iOS looks up
		// "iOS/maps.unity3d", and returns null when it is absent.
		return mBundlesList.ContainsKey(mBundlePrefix + "/" + ID) ? mBundlesList[mBundlePrefix + "/" + ID] : null; }

    /// <summary>
    /// Gets the bundle URL. Won't work for the master catalogue since it has a special folder structure.
    /// </summary>
    /// <returns>The bundle URL base.</returns>
    public static string GetBundleURL()
    {
        // Server name and S3 address are read from AWSNetworkManager at each call, so the URL
        // follows its current settings.
        return "https://darkdot" + AWSNetworkManager.Instance.GetServerName() + "-patchfiles." + AWSNetworkManager.Instance.GetS3Address();
    }

    public static string GetResourcesURL()
    {
        return "https://darkdot" + AWSNetworkManager.Instance.GetServerName() + "-resources." + AWSNetworkManager.Instance.GetS3Address();
    }


    /// <summary>
    /// Needed so JsonUtility serializes the public Param field into the Lambda payload.
    /// </summary>
    [Serializable]
    public class LambdaParameters
    {
        public string Param;
    }


    public void UpdateDailyChallenges()
    {
        // Refreshes the server time with the same Lambda call as CheckConnection and rebuilds the
        // three daily lists from the new weekday, doing nothing while state is NetworkError.
        // Unlike CheckConnection it neither saves the startup time nor reports success.
        if (mState != StateProgress.NetworkError)
        {
            // Lambda
            LambdaParameters parameters = new LambdaParameters();
            parameters.Param = "0";
            InvokeRequest requestObject = new InvokeRequest();
            requestObject.FunctionName = "ServerTime";
            requestObject.Payload = JsonUtility.ToJson(parameters);

            LambdaClient.InvokeAsync(requestObject, (responseObject) => {

                if (responseObject.Exception != null)
                {
                    AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(responseObject.Exception);
                    AWSNetworkManager.Instance.mErrorCode = responseObject.Exception.Message;
                    return;
                }

                var payload = System.Text.Encoding.ASCII.GetString(responseObject.Response.Payload.ToArray());
                payload = payload.Trim(new char[] { '"', '\\' });
                DateTime tempTime;
                if (DateTime.TryParse(payload, out tempTime))
                {
                    mServerTime = tempTime;
                    mServerOffset = Time.realtimeSinceStartup;
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("Time:" + mServerTime);
                    }
                }
                else
                {
                    mState = StateProgress.NetworkError;
                    AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(new Exception("Invalid Server Time"));
                    mServerTime = DateTime.MinValue;
                }

                // Checked again because a failed parse just above sets NetworkError, so a MinValue
                // weekday never replaces the lists here.
                if (mState != StateProgress.NetworkError)
                {
                    // Daily Dungeon Local calculation
                    mDailyXPDarklets = new List<NetworkData.DailyElements>(DailyDungeonSettings.mDungeonAvailDays[0][(int)mServerTime.DayOfWeek]);
                    mDailyOrb = new List<NetworkData.DailyElements>(DailyDungeonSettings.mDungeonAvailDays[1][(int)mServerTime.DayOfWeek]);
                    mDailyEquip = new List<NetworkData.DailyElements>(DailyDungeonSettings.mDungeonAvailDays[2][(int)mServerTime.DayOfWeek]);
                }
            }, null);
        }

    }

    /// <summary>
    /// Returns the stored list itself; a refresh assigns new lists rather than changing these, so a
    /// reference held by a caller keeps the old day's entries.
    /// </summary>
    public List<NetworkData.DailyElements> GetDailyXPDarklets(){ return mDailyXPDarklets; }
    public List<NetworkData.DailyElements> GetDailyOrbs() { return mDailyOrb; }
    public List<NetworkData.DailyElements> GetDailyEquip() { return mDailyEquip; }
}
