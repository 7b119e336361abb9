using System;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    // Interface to make it more convenient to call methods that seem to need to be on the client instance.
    internal interface IClientImpl
    {
        // Create a platform configuration for the high-level calls.
        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        // Create a TokenClient implementation on the platform
        TokenClient CreateTokenClient(bool reset);

        // Convenience methods... these seem to need to be tied to a particular instance and not available statically.
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);

        // Popup gravity.
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

    }

    // Delegate for calling progress callbacks.
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
