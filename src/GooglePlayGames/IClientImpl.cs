/*
 * Declares internal contracts: a delegate that reports progress on an id and answers through a
 * bool callback, a token client offering both direct and callback forms of its email lookup, and a
 * client implementation that builds platform configuration and token clients and fetches player
 * stats through a callback.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);

	internal interface TokenClient
	{
		string GetEmail();

		void GetEmail(System.Action<CommonStatusCodes, string> callback);

		string GetAccessToken();

		void GetIdToken(string serverClientId, System.Action<string> idTokenCallback);

		void SetRationale(string rationale);
	}

	internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration();

		TokenClient CreateTokenClient(string playerId, bool reset);

        void GetPlayerStats(IntPtr apiClientPtr,
            System.Action<CommonStatusCodes, PlayerStats> callback);
	}


}
