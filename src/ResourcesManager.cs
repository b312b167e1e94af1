/*
 * A single persistent ResourcesManager loads the game's data tables and serves lookups by integer
 * id. Start finds the app's files directory and the persistent data path, and publishes a "Bin"
 * folder under each to Settings. InitResources copies named TextAssets from Resources/Data into
 * DataStrings as raw bytes. The private loaders then deserialize those byte arrays into int-keyed
 * dictionaries for resource paths, darklets, equipment and localized strings. A copy must happen
 * before its loader runs, because the loaders index DataStrings directly.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.IO;

public class ResourcesManager : MonoBehaviour {
	public Localizations mLocale;
	public bool EnableNetwork;

	private static ResourcesManager instance = null;

	private Dictionary<int, string> mResourcesList;
	private Dictionary<int, string> mStringsList;
	private Dictionary<int, DarkletType> mDarkletsList;
	private Dictionary<int, EquipmentType> mEquipmentList;

	private Dictionary<string, float> mAtan2Cache;

	private static string mBinariesDirectory;
	private static string mBinariesDirectoryAlt;

	public Dictionary<string, byte[]> DataStrings = null;

	/// <summary>
	/// The first instance survives scene loads. A later duplicate destroys only this component, so
	/// its GameObject stays.
	/// </summary>
	void Awake() {
		if (instance == null) {
			DontDestroyOnLoad (gameObject);
			instance = this;
		} else if(instance != this) {
			Destroy(this);
		}
	}

	public static ResourcesManager Instance {
		get { return instance; }
	}

	// Use this for initialization
	void Start () {
		string androidFileDir = string.Empty;
		string alt_fileDir = Application.persistentDataPath;
		
		// This goes UnityPlayer.currentActivity, then the application context, then getFilesDir,
		// then its absolute path. Each using block releases its Java reference when it ends.
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				
				using(AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext"))
				{
					using(AndroidJavaObject filesDir = context.Call<AndroidJavaObject>("getFilesDir"))
					{
						androidFileDir = filesDir.Call<string>("getAbsolutePath");
					}
				}
			}
		}

		// For example, a files directory of "/files" gives "/files/Bin".
		mBinariesDirectory = Path.Combine(androidFileDir, "Bin");
		mBinariesDirectoryAlt = Path.Combine(alt_fileDir, "Bin");

		Settings.BINARIES_DIRECTORY = mBinariesDirectory;
		Settings.BINARIES_DIRECTORY_ALT = mBinariesDirectoryAlt;
	}

	public void SetLocalization(Localizations inst_localization, bool needsRefresh) {
		// Any locale other than Chinese_Simplified, English included, falls back to English.
		switch (inst_localization) {
		case (Localizations.Chinese_Simplified):
			mLocale = Localizations.Chinese_Simplified;
			break;
		case (Localizations.English):
		default:
			mLocale = Localizations.English;
			break;
		}
		// A refresh loads the string table for the new language into DataStrings, then reads it.
		if (needsRefresh) {
			// Enum.GetName builds a key such as "StringRes_English". LoadStrings rebuilds the same
			// key from mLocale.
			DuplicateAssetToDataPath ("StringRes_" + Enum.GetName(typeof(Localizations), mLocale));
			LoadStrings ();
		}
	}

	/// <summary>
	/// LoadFromAssets must run first, and mLocale at call time picks which string table is copied
	/// and read.
	/// </summary>
	public void InitResources() {
		LoadFromAssets ();
		GachaManager.Instance.Init ();
		LoadGachaDarklets ();
		LoadEquipments ();
		LoadStrings ();
		EquipmentManager.Instance.Init ();
		EquipmentManager.Instance.RefreshEquipmentsList (mEquipmentList);
		if (Debug.isDebugBuild) Debug.Log ("Resources loaded, localization : "+mLocale+", networking : "+EnableNetwork);
	}

	/// <summary>
	/// The four lookups need the dictionaries that InitResources assigns. An unknown id gives null
	/// or string.Empty instead of throwing.
	/// </summary>
	public DarkletType GetDarkletType(int index) {
		if (mDarkletsList.ContainsKey(index)) {
			return mDarkletsList[index];
		}
		return null;
	}

	public EquipmentType GetEquipmentType(int index) {
		if (mEquipmentList.ContainsKey(index)) {
			return mEquipmentList[index];
		}
		return null;
	}

	public string GetString(int index) {
		if (mStringsList.ContainsKey(index)) {
			return mStringsList[index];
		}
		return string.Empty;
	}

	public string GetResourcePath(int index) {
		if (mResourcesList.ContainsKey(index)) return mResourcesList[index];
		return string.Empty;
	}

	public void DuplicateAssetToDataPath(string resource_path) {
		// The asset is loaded from "Data/<name>", and a second copy under the same key replaces
		// the first.
		TextAsset textAsset = Resources.Load(Path.Combine ("Data", resource_path)) as TextAsset;
		if (DataStrings == null) DataStrings = new Dictionary<string, byte[]>();
		DataStrings[resource_path] = textAsset.bytes;
	}

	private void LoadGachaDarklets() {
		var serializer = new DDDSerializer();
		// Both keys must already be in DataStrings, or the indexer throws KeyNotFoundException.
		using (var stream = new MemoryStream(DataStrings["resources"])) {
			mResourcesList = (Dictionary<int, string>)serializer.Deserialize(stream, null, typeof (Dictionary<int, string>));
		}
		using (var stream = new MemoryStream(DataStrings["darkletdata"])) {
			mDarkletsList = (Dictionary<int, DarkletType>)serializer.Deserialize(stream, null, typeof (Dictionary<int, DarkletType>));
		}
	}

	private void LoadStrings() {
		var serializer = new DDDSerializer();
		// The key is the locale's table name, so it must match the copy made by LoadFromAssets or
		// SetLocalization.
		using (var stream = new MemoryStream(DataStrings["StringRes_"+Enum.GetName(typeof(Localizations), mLocale)])) {
			mStringsList = (Dictionary<int, string>)serializer.Deserialize(stream, null, typeof (Dictionary<int, string>));
		}
	}

	private void LoadEquipments() {
		var serializer = new DDDSerializer();
		using (var stream = new MemoryStream(DataStrings["equipmentdata"])) {
			mEquipmentList = (Dictionary<int, EquipmentType>)serializer.Deserialize(stream, null, typeof (Dictionary<int, EquipmentType>));
		}
	}

	private void LoadFromAssets() {
		DuplicateAssetToDataPath ("resources");
		DuplicateAssetToDataPath ("StringRes_" + Enum.GetName(typeof(Localizations), mLocale));
		DuplicateAssetToDataPath ("darkletdata");
		DuplicateAssetToDataPath ("gachagrpsdata");
		DuplicateAssetToDataPath ("gachatypesdata");
		DuplicateAssetToDataPath ("equipmentdata");
	}
}
