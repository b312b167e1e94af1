using System;
using System.Collections.Generic;
using Amazon.DynamoDBv2.Model;
using UnityEngine;

/// <summary>
/// The boss rush leaderboards: the player's friends (none for a guest), read from their records on
/// the game's server, and the global board, read from its leaderboard table, both kept highest
/// score first.
/// </summary>
public class FriendsList : Singleton<FriendsList>
{
    /// <summary>
    /// One player on a leaderboard: name, social ID, team leader and best boss rush score.
    /// </summary>
    public class FriendUser
    {
        public string mName;
        public string mSocialID;
        public int mDarkletLeader;
        public int mDarkletLeaderLevel;
        public ulong mBossRushScore;

        public FriendUser(string name, string socialID, int darkletLeader, int darkletLeaderLevel, ulong bossRushScore)
        {
            mName = name;
            mSocialID = socialID;
            mDarkletLeader = darkletLeader;
            mDarkletLeaderLevel = darkletLeaderLevel;
            mBossRushScore = bossRushScore;
        }

        public override string ToString()
        {
            return mName + " (" + mSocialID + "): " + mBossRushScore;
        }
    }

    /// <summary>
    /// Number of entries on a podium.
    /// </summary>
    public const int PODIUM_SIZE = 6;

    public List<FriendUser> mFriendList = new List<FriendUser>();
    public List<FriendUser> mGlobalLeaderboard = new List<FriendUser>();

    private bool m_isGlobalLeaderboardReady;

    public bool IsGlobalLeaderboardReady
    {
        get { return m_isGlobalLeaderboardReady; }
    }

    public void Init()
    {
        mFriendList = new List<FriendUser>();
        mGlobalLeaderboard = new List<FriendUser>();
        m_isGlobalLeaderboardReady = false;
    }

    /// <summary>
    /// Fetches the boards from the server when connected: the global board from the leaderboard
    /// table, the friends' board from the player's and the friends' records; then sorts both
    /// boards.
    /// </summary>
    public void SortLeaderBoard()
    {
        AWSAppDataManager server = AWSAppDataManager.Instance;
        if (server.DynamoDatabase != null)
        {
            ScanRequest request = new ScanRequest { TableName = server.GetBossrushLeaderboard_Tablename() };
            server.DynamoDatabase.ScanAsync(request, (result) =>
            {
                if (result.Exception != null)
                {
                    AWSNetworkManager.Instance.BackendConnectionUnsuccessfulCallback(result.Exception);
                    return;
                }
                mGlobalLeaderboard = new List<FriendUser>();
                foreach (var item in result.Response.Items)
                {
                    mGlobalLeaderboard.Add(ToUser(item));
                }
                m_isGlobalLeaderboardReady = true;
            });
            mFriendList = new List<FriendUser>();
            List<string> players = new List<string>(UserDataManager.Instance.FriendSocialIDs);
            players.Add(UserDataManager.Instance.GetUserSocialID());
            foreach (string friend in players)
            {
                QueryRequest friendRequest = new QueryRequest { TableName = UserDataManager.USERS_TABLE, KeyConditions = UserDataManager.AttributeIs("SocialID", friend) };
                server.DynamoDatabase.QueryAsync(friendRequest, (result) =>
                {
                    if (result.Exception == null)
                    {
                        foreach (var item in result.Response.Items)
                        {
                            mFriendList.Add(ToUser(item));
                        }
                    }
                });
            }
        }
        Sort(mGlobalLeaderboard);
        Sort(mFriendList);
    }

    /// <summary>A player as a row of the server's tables holds one.</summary>
    private static FriendUser ToUser(Dictionary<string, AttributeValue> item)
    {
        AWSNetworkManager.RequestObjectHelper row = new AWSNetworkManager.RequestObjectHelper(item);
        int leader, leaderLevel;
        ulong score;
        int.TryParse(row.GetString("DarkletLeader"), out leader);
        int.TryParse(row.GetString("DarkletLeaderLevel"), out leaderLevel);
        ulong.TryParse(row.GetString("Score"), out score);
        return new FriendUser(row.GetString("Name"), row.GetString("SocialID"), leader, leaderLevel, score);
    }

    private static void Sort(List<FriendUser> board)
    {
        // A stable sort, so players of equal score keep their order.
        List<FriendUser> sorted = new List<FriendUser>(board);
        board.Clear();
        foreach (FriendUser user in sorted)
        {
            int at = board.FindIndex(u => u.mBossRushScore < user.mBossRushScore);
            board.Insert(at < 0 ? board.Count : at, user);
        }
    }

    private IEnumerable<FriendUser> PlayerEntries()
    {
        string id = UserDataManager.Instance.GetUserSocialID();
        foreach (List<FriendUser> board in new[] { mFriendList, mGlobalLeaderboard })
        {
            foreach (FriendUser user in board)
            {
                if (user.mSocialID.Equals(id, StringComparison.OrdinalIgnoreCase))
                {
                    yield return user;
                }
            }
        }
    }

    /// <summary>
    /// Puts the player's new best score on the boards.
    /// </summary>
    public void SetScore(ulong score)
    {
        foreach (FriendUser user in PlayerEntries())
        {
            user.mBossRushScore = Math.Max(user.mBossRushScore, score);
        }
        SortLeaderBoard();
    }

    /// <summary>
    /// Shows the player's new team leader on the boards.
    /// </summary>
    public void SetLeader(DarkletInstance leader)
    {
        foreach (FriendUser user in PlayerEntries())
        {
            user.mDarkletLeader = leader.DarkletTypeID;
            user.mDarkletLeaderLevel = leader.Level;
        }
    }

    public FriendUser FindFriendBySocialUsername(string socialID)
    {
        return mFriendList.Find(u => u.mSocialID.Equals(socialID, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The top PODIUM_SIZE players of the board with their ranks from 1; a board with fewer
    /// players is filled with empty places.
    /// </summary>
    public void GeneratePodium(List<FriendUser> board, out FriendUser[] podium, out int[] rankings)
    {
        List<FriendUser> sorted = new List<FriendUser>(board);
        Sort(sorted);
        podium = new FriendUser[PODIUM_SIZE];
        rankings = new int[PODIUM_SIZE];
        for (int i = 0; i < PODIUM_SIZE; i++)
        {
            podium[i] = i < sorted.Count ? sorted[i] : new FriendUser(string.Empty, string.Empty, 1, 1, 0);
            rankings[i] = i + 1;
        }
    }

    /// <summary>
    /// Where a score stands on a board sorted highest first, as a half-step position between its
    /// entries: -0.5 is above entry 0, 1.5 between entries 1 and 2. A score equal to an entry's
    /// ranks below it.
    /// </summary>
    public static float FindRankByScore(ulong score, List<FriendUser> board)
    {
        int above = 0;
        foreach (FriendUser user in board)
        {
            if (user.mBossRushScore >= score)
            {
                above++;
            }
        }
        return above - 0.5f;
    }
}
