namespace MideLix.Shipyard.Security
{
    /// <summary>
    /// The outcome of the game check, each shown to the player as its own dialog.
    /// </summary>
    public enum CheckResult
    {
        ServerInfo,             //- a playtesting build got no game info from the server.
        PlaytestingDisabled,    //- a playtesting build while the server has playtesting off.
        WrongSite,              //- a WebGL build on a site the server does not endorse.
        WrongSiteWarning,       //- a WebGL build on a site not endorsed, with no game info to confirm it.
        OutdatedVersion,        //- a version older than the latest one on the server.
        WIPWarning              //- every check passed; the build is a work in progress.
    }
}
