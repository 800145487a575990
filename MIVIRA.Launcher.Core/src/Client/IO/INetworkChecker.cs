/*
 * Checks local connectivity, and whether a URL answers, returning the failure.
 */
using System;

namespace MIVIRA.Launcher.Core.Client.IO
{
    public interface INetworkChecker
    {
        bool IsNetworkAvailable();
        bool IsRemoteServiceAvailable(string url, out Exception exception);
    }
}
