/*
 * Declares a delegate that reports progress for an ID with a bool callback.
 */
namespace GooglePlayGames
{
    using System;
    using UnityEngine;

    delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
