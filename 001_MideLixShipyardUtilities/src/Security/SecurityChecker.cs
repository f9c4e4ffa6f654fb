namespace MideLix.Shipyard.Security
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using UnityEngine;
    using UnityEngine.Networking;

    /// <summary>
    /// Checks the build against the game info on the studio's server: playtesting access, the site a
    /// WebGL build runs on and the latest version.
    /// </summary>
    public class SecurityChecker : MonoBehaviour
    {
        /* PUBLIC VARIABLES */

        #region Public Variables

        [Header("Build")]
        public bool             isPlaytestingBuild;     //- whether this build is a playtesting build.

        [Header("Server")]
        public string           serverInfoURL;          //- where the server serves the game info.

        [Header("Endorsed Sites")]
        public List<string>     endorsedSites = new List<string>();     //- hosts that may serve a WebGL build.
        #endregion


        /* PUBLIC METHODS */

        #region Public Methods

        /// <summary>
        /// Asks the server for the game info, then calls back with the result and whether this is a
        /// playtesting build.
        /// </summary>
        public void PerformGameCheck(Action<CheckResult, bool> callback)
        {
            StartCoroutine(GameCheck(callback));
        }
        #endregion


        /* PRIVATE METHODS */

        #region Private Methods

        private IEnumerator GameCheck(Action<CheckResult, bool> callback)
        {
            GameInfo gameInfo = null;

            using (UnityWebRequest request = UnityWebRequest.Get(serverInfoURL))
            {
                yield return request.SendWebRequest();

                if (request.result == UnityWebRequest.Result.Success)
                {
                    try
                    {
                        gameInfo = JsonConvert.DeserializeObject<GameInfo>(request.downloadHandler.text);
                    }
                    catch (JsonException)
                    {
                        gameInfo = null;
                    }
                }
            }

            callback(Evaluate(gameInfo), isPlaytestingBuild);
        }

        /// <summary>
        /// Without game info a playtesting build can't be cleared; with it, each rule is checked in turn.
        /// </summary>
        private CheckResult Evaluate(GameInfo gameInfo)
        {
            if (gameInfo == null)
            {
                if (isPlaytestingBuild)
                {
                    return CheckResult.ServerInfo;
                }

                return IsOnWrongSite(endorsedSites) ? CheckResult.WrongSiteWarning : CheckResult.WIPWarning;
            }

            if (isPlaytestingBuild && !gameInfo.playtestingEnabled)
            {
                return CheckResult.PlaytestingDisabled;
            }

            if (IsOnWrongSite(endorsedSites.Concat(gameInfo.endorsedSites)))
            {
                return CheckResult.WrongSite;
            }

            if (Version.TryParse(Application.version, out Version current) &&
                Version.TryParse(gameInfo.latestVersion, out Version latest) && current < latest)
            {
                return CheckResult.OutdatedVersion;
            }

            return CheckResult.WIPWarning;
        }

        /// <summary>
        /// Only a WebGL build runs on a site: its page's host must be an endorsed site or under one.
        /// </summary>
        private static bool IsOnWrongSite(IEnumerable<string> sites)
        {
            if (Application.platform != RuntimePlatform.WebGLPlayer)
            {
                return false;
            }

            if (!Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out Uri page))
            {
                return true;
            }

            return !sites.Any(site => page.Host == site || page.Host.EndsWith("." + site));
        }
        #endregion


        /* INTERNAL TYPE DEFINITIONS */

        #region Internal Type Defintions

        /// <summary>
        /// The game info as the server serves it.
        /// </summary>
        [Serializable]
        private class GameInfo
        {
            public bool         playtestingEnabled;
            public string       latestVersion;
            public List<string> endorsedSites = new List<string>();
        }
        #endregion
    }
}
