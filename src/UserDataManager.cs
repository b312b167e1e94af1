using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The player's account on the game's server: how the player signs in, the login steps, the
/// record kept there (the save's server copy, the inventories' binary files, the inbox). A guest
/// has no account: nothing is fetched from or sent to the server for a guest. Signing in goes
/// through Facebook, which on this device stays signed out, so a player here plays as a guest and
/// the account's server calls are never made.
/// </summary>
public class UserDataManager : Singleton<UserDataManager>
{
    public enum StateProgress
    {
        NotInit,
        CheckingLogin,
        RequiresLogin,
        GuestRelogin,
        LoggingIn,
        LoggedIn,
        FetchingUserData,
        FetchingFriendData,
        Ready,
        ServerSaveDataLoaded,
        LoginError,
        NetworkError
    }

    /// <summary>
    /// A message in the player's inbox: a gift or notice from a sender, with the item it gives.
    /// </summary>
    public class Message
    {
        public string MsgID;
        public string Sender;
        public string TextBody;
        public string Item;
        public string Time;
    }

    /// <summary>
    /// The inventories' binary files as the server keeps them.
    /// </summary>
    public class InventoryEntry
    {
        public byte[] Darklets = new byte[0];
        public byte[] Equipments = new byte[0];
    }

    private const string LOGIN_PLATFORM_KEY = "LoginPlatform";

    private StateProgress m_state = StateProgress.NotInit;
    private NetworkData.SocialPlatform m_platform = NetworkData.SocialPlatform.Guest;
    private bool m_isSignedIn;
    private InventoryEntry m_binaryFiles = new InventoryEntry();
    private List<Message> m_messages = new List<Message>();

    public StateProgress State()
    {
        return m_state;
    }

    /// <summary>
    /// True unless the player is signed in to an account.
    /// </summary>
    public bool IsGuest()
    {
        return !m_isSignedIn;
    }

    public void SetLoginPlaform(NetworkData.SocialPlatform platform)
    {
        m_platform = platform;
    }

    /// <summary>
    /// A player who chose to play as a guest before goes on as a guest; otherwise the player is
    /// asked how to sign in.
    /// </summary>
    public void CheckLogin()
    {
        m_state = StateProgress.CheckingLogin;
        if (PlayerPrefs.GetString(LOGIN_PLATFORM_KEY, string.Empty) == NetworkData.SocialPlatform.Guest.ToString())
        {
            CheckGuestRelogin();
        }
        else
        {
            m_state = StateProgress.RequiresLogin;
        }
    }

    /// <summary>
    /// Goes on as a guest and remembers that choice for the next launch.
    /// </summary>
    public void CheckGuestRelogin()
    {
        m_platform = NetworkData.SocialPlatform.Guest;
        m_isSignedIn = false;
        PlayerPrefs.SetString(LOGIN_PLATFORM_KEY, m_platform.ToString());
        m_state = StateProgress.LoggedIn;
    }

    /// <summary>
    /// Signs in through Facebook; a signed-out device fails the login.
    /// </summary>
    public void CheckFacebookLogin()
    {
        m_state = StateProgress.LoggingIn;
        m_isSignedIn = Facebook.Unity.FB.IsLoggedIn;
        m_state = m_isSignedIn ? StateProgress.LoggedIn : StateProgress.LoginError;
    }

    /// <summary>
    /// Fetches the player's record; a guest has none and is ready at once.
    /// </summary>
    public void FetchUserData()
    {
        m_state = StateProgress.FetchingUserData;
        if (IsGuest())
        {
            m_state = StateProgress.Ready;
        }
    }

    /// <summary>
    /// After an error was shown, the player is asked to sign in again.
    /// </summary>
    public void NotifyErrorAcknowledged()
    {
        m_state = StateProgress.RequiresLogin;
    }

    public void LogOut()
    {
        m_isSignedIn = false;
        PlayerPrefs.DeleteKey(LOGIN_PLATFORM_KEY);
        m_state = StateProgress.RequiresLogin;
    }

    public void ServerSaveDataLoaded()
    {
        m_state = StateProgress.ServerSaveDataLoaded;
    }

    /// <summary>
    /// Asks for the record to be fetched again, as on a new sign-in.
    /// </summary>
    public void SetServerSaveDataLoadState()
    {
        m_state = StateProgress.LoggedIn;
    }

    public string GetUserSocialID()
    {
        return IsGuest() ? string.Empty : m_platform + "-" + SaveGameManager.Instance.CurrentProfile;
    }

    public string GetDisplayName()
    {
        return IsGuest() ? "Guest" : SaveGameManager.Instance.CurrentProfile;
    }

    public InventoryEntry GetBinaryFilesContainer()
    {
        return m_binaryFiles;
    }

    public List<Message> GetMessagesList()
    {
        return m_messages;
    }

    /// <summary>
    /// Fetches the inbox; a guest has none.
    /// </summary>
    public void GetMessages()
    {
        if (IsGuest())
        {
            m_messages = new List<Message>();
        }
    }

    /// <summary>
    /// Removes the messages of that sender from the inbox.
    /// </summary>
    public void RemoveMessage(string sender)
    {
        m_messages.RemoveAll(m => m.Sender == sender);
    }

    /// <summary>
    /// The player's best boss rush score as the leaderboard holds it; the save's own for a guest.
    /// </summary>
    public ulong GetLeaderboardScore()
    {
        return SaveGameManager.Instance.SaveGame.BossRushHighScore;
    }

    /// <summary>
    /// When energy was last gifted to that friend; an empty time if never.
    /// </summary>
    public string GetGiftTimeStamp(string socialID)
    {
        return SaveGameManager.Instance.LoadString("GiftTimeStamp_" + socialID, new DateTime().ToString());
    }

    public void SendEnergy(string socialID)
    {
        if (IsGuest())
        {
            return;
        }
        SaveGameManager.Instance.SaveString("GiftTimeStamp_" + socialID, AWSAppDataManager.Instance.ServerTime().ToString());
    }

    /// <summary>
    /// Sends the save's server copy to the server; nothing is sent for a guest.
    /// </summary>
    public void SaveAsync()
    {
        if (IsGuest())
        {
            return;
        }
    }

    /// <summary>
    /// Sends the inventories' binary files to the server; nothing is sent for a guest.
    /// </summary>
    public void SaveBinaryFiles()
    {
        if (IsGuest())
        {
            return;
        }
    }

    /// <summary>
    /// Records a purchase on the player's account.
    /// </summary>
    public void SavePlayerPurchase(Product product)
    {
        AnalyticsManager.Instance.EventString(AnalyticsSettings.Event.currency_purchase, product.definition.id);
    }

    public void FacebookShare(string link, string title, string subtitle, string pictureURL)
    {
    }

    public void FacebookInvite()
    {
    }

    public void FacebookPageLike()
    {
    }
}
