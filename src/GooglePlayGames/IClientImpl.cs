/*
 * Platform hooks that build a PlatformConfiguration from client settings, create a TokenClient,
 * fetch PlayerStats for a native client pointer through a callback, and set popup gravity.
 */
namespace GooglePlayGames
{
    using GooglePlayGames;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;
    using System;

    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);
        TokenClient CreateTokenClient(bool reset);
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
