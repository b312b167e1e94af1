/*
 * Loads a sound config XML from Resources under XML/Sound/ and registers its clips with
 * AudioManager. For each sound element, the name attribute is parsed case-insensitively into
 * SoundNames. The lower-cased path is then loaded either from the asset bundle manager or from
 * Resources. Clips that fail to load are skipped silently. GetSoundLayerString maps layer enums to
 * their names, or to an empty string when unmapped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to load the sounds used in the game.
/// the sounds will be deleted after reloading the data config but will remain during loading a Scene.
/// </summary>
public sealed class SoundLibrary
{
	private static readonly string SoundLibraryPath = "XML/Sound/";

	private static Dictionary<SoundLayers, string> m_soundLayers = new Dictionary<SoundLayers, string>()
	{
		{SoundLayers.GUI, "GUI"},
		{SoundLayers.SFX, "SFX"},
		{SoundLayers.BGM, "BGM"},
        {SoundLayers.SFX_LASER, "SFX_LASER"},
        {SoundLayers.SFX_BOSS_HIT, "SFX_BOSS_HIT"}
	};

	public static string GetSoundLayerString(SoundLayers name)
	{
		string result;
		if (m_soundLayers.TryGetValue(name, out result))
		{
			return result;
		}
		return string.Empty;
	}

	public static void Load(string path, bool isLoadedFromAssetBundle)
	{
		TextAsset textAsset = Resources.Load(SoundLibraryPath + path) as TextAsset;
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.LoadXml(textAsset.ToString());

		System.Xml.XmlNodeList nodeList = doc.GetElementsByTagName("sound");
		foreach (System.Xml.XmlNode node in nodeList)
		{
			// Enum.Parse throws on an unknown name or a missing attribute, which stops loading the
			// remaining sounds.
			SoundNames soundName = (SoundNames)System.Enum.Parse(typeof(SoundNames), node.Attributes.GetNamedItem("name").InnerText.Trim(), true);
			string resourcePath = node.Attributes.GetNamedItem("path").InnerText.Trim().ToLower();
			AudioClip audioClip = null;

			if (isLoadedFromAssetBundle)
			{
				audioClip = DDAssetBundleManager.Instance.LoadAssetFromBundle<AudioClip>(resourcePath);
			}
			else
			{
				audioClip = Resources.Load<AudioClip>(resourcePath);
			}

			if (audioClip != null)
			{
				AudioManager.Instance.RegisterSound((int)soundName, audioClip);
			}
		}
	}
}
