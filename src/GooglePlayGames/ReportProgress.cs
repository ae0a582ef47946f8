/*
 * Signature for reporting progress on an id, with the outcome returned through a bool callback.
 */
namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
