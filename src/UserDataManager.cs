using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.Model;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The player's account on the game's server: how the player signs in, the login steps, the
/// record kept there (the save's server copy, the inventories' binary files, the inbox). A guest
/// has no account: nothing is fetched from or sent to the server for a guest. A player signs in
/// through Facebook; the record is the item of the player's social ID in the server's users table,
/// and the inbox the messages addressed to it in its messages table.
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
    /// <summary>
    /// The server's table of the signed-in players' records, by social ID.
    /// </summary>
    public const string USERS_TABLE = "DarkDot_Users";
    private const string MESSAGES_TABLE = "DarkDot_Messages";
    /// <summary>
    /// A value of the save's server copy is an attribute of the record, its key after this prefix.
    /// </summary>
    private const string SAVE_PREFIX = "Save.";

    private StateProgress m_state = StateProgress.NotInit;
    private NetworkData.SocialPlatform m_platform = NetworkData.SocialPlatform.Guest;
    private bool m_isSignedIn;
    private InventoryEntry m_binaryFiles = new InventoryEntry();
    private List<Message> m_messages = new List<Message>();
    private string m_facebookID = string.Empty;
    private string m_name = string.Empty;
    private List<string> m_friendIDs = new List<string>();

    /// <summary>
    /// The social IDs of the signed-in player's friends; none for a guest.
    /// </summary>
    public List<string> FriendSocialIDs
    {
        get { return IsGuest() ? new List<string>() : m_friendIDs; }
    }

    /// <summary>
    /// A login error is reported once: while the player reads it the login is being checked, and
    /// NotifyErrorAcknowledged asks for the sign-in again.
    /// </summary>
    public StateProgress State()
    {
        StateProgress state = m_state;
        if (state == StateProgress.LoginError)
        {
            m_state = StateProgress.CheckingLogin;
        }
        return state;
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
    /// Signs in through Facebook, with the player's name and friends; a failed sign-in is a login
    /// error.
    /// </summary>
    public void CheckFacebookLogin()
    {
        m_state = StateProgress.LoggingIn;
        FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }, (login) =>
        {
            if (!string.IsNullOrEmpty(login.Error) || login.AccessToken == null)
            {
                m_isSignedIn = false;
                m_state = StateProgress.LoginError;
                return;
            }
            m_facebookID = login.AccessToken.UserId;
            FB.API("me", HttpMethod.GET, (me) => { m_name = me.ResultDictionary["name"] as string; });
            m_friendIDs = new List<string>();
            FB.API("me/friends", HttpMethod.GET, (friends) =>
            {
                foreach (object friend in (List<object>)friends.ResultDictionary["data"])
                {
                    m_friendIDs.Add(NetworkData.SocialPlatform.Facebook + "-" + ((IDictionary<string, object>)friend)["id"]);
                }
            });
            m_isSignedIn = true;
            PlayerPrefs.SetString(LOGIN_PLATFORM_KEY, m_platform.ToString());
            m_state = StateProgress.LoggedIn;
        });
    }

    /// <summary>
    /// Fetches the player's record: the save's server copy and the inventories' binary files,
    /// then the friends' records and the inbox. A new player has no record and starts a new game;
    /// a guest has none and is ready at once.
    /// </summary>
    public void FetchUserData()
    {
        m_state = StateProgress.FetchingUserData;
        if (IsGuest())
        {
            m_state = StateProgress.Ready;
            return;
        }
        AWSAppDataManager.Instance.DynamoDatabase.QueryAsync(new QueryRequest { TableName = USERS_TABLE, KeyConditions = AttributeIs("SocialID", GetUserSocialID()) }, (result) =>
        {
            if (result.Exception != null)
            {
                m_state = StateProgress.NetworkError;
                return;
            }
            SaveGameManager.Instance.ServerCopy.Clear();
            m_binaryFiles = new InventoryEntry();
            if (result.Response.Items.Count > 0)
            {
                AWSNetworkManager.RequestObjectHelper record = new AWSNetworkManager.RequestObjectHelper(result.Response.Items[0]);
                foreach (KeyValuePair<string, AttributeValue> attribute in result.Response.Items[0])
                {
                    if (attribute.Key.StartsWith(SAVE_PREFIX))
                    {
                        SaveGameManager.Instance.ServerCopy[attribute.Key.Substring(SAVE_PREFIX.Length)] = attribute.Value.S;
                    }
                }
                m_binaryFiles.Darklets = Convert.FromBase64String(record.GetString("Darklets"));
                m_binaryFiles.Equipments = Convert.FromBase64String(record.GetString("Equipments"));
            }
            m_state = StateProgress.FetchingFriendData;
            FriendsList.Instance.SortLeaderBoard();
            GetMessages();
            m_state = StateProgress.Ready;
        });
    }

    /// <summary>
    /// The condition of a query or scan that keeps the items whose attribute holds that value.
    /// </summary>
    public static Dictionary<string, Condition> AttributeIs(string attribute, string value)
    {
        return new Dictionary<string, Condition>
        {
            { attribute, new Condition { ComparisonOperator = Amazon.DynamoDBv2.ComparisonOperator.EQ, AttributeValueList = new List<AttributeValue> { new AttributeValue { S = value } } } }
        };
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
        FB.LogOut();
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
        return IsGuest() ? string.Empty : m_platform + "-" + m_facebookID;
    }

    public string GetDisplayName()
    {
        return IsGuest() ? "Guest" : m_name;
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
    /// Fetches the inbox: the messages that the server holds for the player; a guest has none.
    /// </summary>
    public void GetMessages()
    {
        m_messages = new List<Message>();
        if (IsGuest())
        {
            return;
        }
        ScanRequest request = new ScanRequest { TableName = MESSAGES_TABLE, ScanFilter = AttributeIs("Recipient", GetUserSocialID()) };
        AWSAppDataManager.Instance.DynamoDatabase.ScanAsync(request, (result) =>
        {
            if (result.Exception != null)
            {
                return;
            }
            foreach (Dictionary<string, AttributeValue> item in result.Response.Items)
            {
                AWSNetworkManager.RequestObjectHelper row = new AWSNetworkManager.RequestObjectHelper(item);
                m_messages.Add(new Message { MsgID = row.GetString("MsgID"), Sender = row.GetString("Sender"), TextBody = row.GetString("TextBody"),
                    Item = row.GetString("Item"), Time = row.GetString("Time") });
            }
        });
    }

    /// <summary>
    /// Removes the messages of that sender from the inbox, on the server too.
    /// </summary>
    public void RemoveMessage(string sender)
    {
        foreach (Message message in m_messages.FindAll(m => m.Sender == sender))
        {
            if (!IsGuest())
            {
                AWSAppDataManager.Instance.DynamoDatabase.DeleteItemAsync(new DeleteItemRequest { TableName = MESSAGES_TABLE,
                    Key = new Dictionary<string, AttributeValue> { { "MsgID", new AttributeValue { S = message.MsgID } } } }, null);
            }
        }
        m_messages.RemoveAll(m => m.Sender == sender);
    }

    /// <summary>
    /// The player's best boss rush score as the leaderboard holds it: the score of the player's
    /// row on the friends' board, from the player's record; the save's own where there is none.
    /// </summary>
    public ulong GetLeaderboardScore()
    {
        FriendsList.FriendUser player = FriendsList.Instance.FindFriendBySocialUsername(GetUserSocialID());
        return player != null ? player.mBossRushScore : SaveGameManager.Instance.SaveGame.BossRushHighScore;
    }

    /// <summary>
    /// When energy was last gifted to that friend; an empty time if never.
    /// </summary>
    public string GetGiftTimeStamp(string socialID)
    {
        return SaveGameManager.Instance.LoadString("GiftTimeStamp_" + socialID, new DateTime().ToString());
    }

    /// <summary>
    /// Leaves a gift of energy in that friend's inbox.
    /// </summary>
    public void SendEnergy(string socialID)
    {
        if (IsGuest())
        {
            return;
        }
        string time = AWSAppDataManager.Instance.ServerTime().ToString();
        SaveGameManager.Instance.SaveString("GiftTimeStamp_" + socialID, time);
        PutItemRequest gift = new PutItemRequest { TableName = MESSAGES_TABLE };
        gift.Item["MsgID"] = new AttributeValue { S = Guid.NewGuid().ToString("N") };
        gift.Item["Recipient"] = new AttributeValue { S = socialID };
        gift.Item["Sender"] = new AttributeValue { S = GetUserSocialID() };
        gift.Item["TextBody"] = new AttributeValue { S = string.Empty };
        gift.Item["Item"] = new AttributeValue { S = "energy" };
        gift.Item["Time"] = new AttributeValue { S = time };
        AWSAppDataManager.Instance.DynamoDatabase.PutItemAsync(gift, null);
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
        PutRecord();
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
        PutRecord();
    }

    /// <summary>
    /// The player's record as the users table keeps it: the save's server copy, the binary
    /// files, and what the friends' leaderboard shows.
    /// </summary>
    private void PutRecord()
    {
        // Before the inventories have loaded, the team has no leader yet.
        List<DarkletInstance> team = DarkletTeamManager.Instance.List;
        DarkletInstance leader = team != null && team.Count > 0 ? team[0] : null;
        PutItemRequest record = new PutItemRequest { TableName = USERS_TABLE };
        record.Item["SocialID"] = new AttributeValue { S = GetUserSocialID() };
        record.Item["Name"] = new AttributeValue { S = GetDisplayName() };
        record.Item["DarkletLeader"] = new AttributeValue { S = leader != null ? leader.DarkletTypeID.ToString() : "0" };
        record.Item["DarkletLeaderLevel"] = new AttributeValue { S = leader != null ? leader.Level.ToString() : "0" };
        record.Item["Score"] = new AttributeValue { S = GetLeaderboardScore().ToString() };
        foreach (KeyValuePair<string, string> entry in SaveGameManager.Instance.ServerCopy)
        {
            record.Item[SAVE_PREFIX + entry.Key] = new AttributeValue { S = entry.Value };
        }
        record.Item["Darklets"] = new AttributeValue { S = Convert.ToBase64String(m_binaryFiles.Darklets) };
        record.Item["Equipments"] = new AttributeValue { S = Convert.ToBase64String(m_binaryFiles.Equipments) };
        AWSAppDataManager.Instance.DynamoDatabase.PutItemAsync(record, null);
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
        FB.ShareLink(new Uri(link), title, subtitle, new Uri(pictureURL));
    }

    public void FacebookInvite()
    {
        FB.AppRequest(SceneText.Localized.AddFriend_Invite, SceneText.Localized.AddFriend_Title);
    }

    public void FacebookPageLike()
    {
        FB.API("me/og.likes", HttpMethod.POST, null, new Dictionary<string, string> { { "object", "https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID" } });
    }
}
