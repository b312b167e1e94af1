using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Keeps the player's save: the values of the current profile, each under its key prefixed with
/// the profile's name, in two copies. The local copy lives in PlayerPrefs, in the game's folder on
/// the device; the server copy is what UserDataManager sends to and fetches from the game's server
/// for a signed-in player.
/// </summary>
public class SaveGameManager : Singleton<SaveGameManager>
{
    /// <summary>
    /// Base of a profile's save: Save and Load write and read its values through the manager.
    /// </summary>
    public abstract class SaveGameBase
    {
        private readonly string m_profileName;

        protected SaveGameBase(string profileName)
        {
            m_profileName = profileName;
        }

        public string ProfileName
        {
            get { return m_profileName; }
        }

        /// <summary>
        /// Writes the save locally, and with isSaveToServer to the server copy as well.
        /// </summary>
        public void Save(bool isSaveToServer = true)
        {
            DoSave(isSaveToServer);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reads the save; isLoadFromServer takes the server copy, initInventory loads the darklet
        /// and equipment inventories too.
        /// </summary>
        public void Load(bool isLoadFromServer, bool initInventory = true)
        {
            DoLoad(isLoadFromServer, initInventory);
        }

        protected virtual void DoSave(bool isSaveToServer = true)
        {
        }

        protected virtual void DoLoad(bool isLoadFromServer, bool initInventory)
        {
        }
    }

    private string m_currentProfile = string.Empty;
    private SaveGame m_saveGame;
    private Dictionary<string, string> m_serverCopy = new Dictionary<string, string>();

    /// <summary>
    /// The name of the profile in use.
    /// </summary>
    public string CurrentProfile
    {
        get { return m_currentProfile; }
    }

    public SaveGame SaveGame
    {
        get { return m_saveGame; }
    }

    /// <summary>
    /// The server copy of the current profile, by key, as UserDataManager sends and fetches it.
    /// </summary>
    public Dictionary<string, string> ServerCopy
    {
        get { return m_serverCopy; }
    }

    /// <summary>
    /// Makes the named profile current and loads its save from the local copy; a profile never
    /// saved starts as a new game. The inventories wait for the resources: a later Load reads them.
    /// </summary>
    public SaveGameBase LoadProfile(string profileName)
    {
        m_currentProfile = profileName;
        m_serverCopy = new Dictionary<string, string>();
        m_saveGame = new SaveGame(profileName);
        m_saveGame.Load(false, false);
        return m_saveGame;
    }

    private string Key(string key)
    {
        return m_currentProfile + "_" + key;
    }

    private void Write(string key, string value, bool isServer)
    {
        if (isServer)
        {
            m_serverCopy[Key(key)] = value;
        }
        else
        {
            PlayerPrefs.SetString(Key(key), value);
        }
    }

    private bool TryRead(string key, bool isServer, out string value)
    {
        if (isServer)
        {
            return m_serverCopy.TryGetValue(Key(key), out value);
        }
        value = PlayerPrefs.GetString(Key(key), null);
        return value != null;
    }

    public void SaveInt(string key, int value, bool isServer = false)
    {
        Write(key, value.ToString(CultureInfo.InvariantCulture), isServer);
    }

    public void SaveFloat(string key, float value, bool isServer = false)
    {
        Write(key, value.ToString("R", CultureInfo.InvariantCulture), isServer);
    }

    public void SaveString(string key, string value, bool isServer = false)
    {
        Write(key, value ?? string.Empty, isServer);
    }

    /// <summary>
    /// The saved int, or defaultValue when the key holds none.
    /// </summary>
    public int LoadInt(string key, int defaultValue = 0, bool isServer = false)
    {
        string value;
        int result;
        return TryRead(key, isServer, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public int LoadInt(string key, bool isServer)
    {
        return LoadInt(key, 0, isServer);
    }

    public float LoadFloat(string key, float defaultValue = 0f, bool isServer = false)
    {
        string value;
        float result;
        return TryRead(key, isServer, out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
    }

    public string LoadString(string key, string defaultValue = "", bool isServer = false)
    {
        string value;
        return TryRead(key, isServer, out value) ? value : defaultValue;
    }

    public string LoadString(string key, bool isServer)
    {
        return LoadString(key, string.Empty, isServer);
    }
}
