/*
 * Runs the startup check screen. After a half-second pause it asks the scene's SecurityChecker to
 * check the game and shows a dialog for the result reported back. Each result sets the header and
 * body text and enables some of the website, quit and continue buttons. Continuing loads the Game
 * scene through GlobalManager, and the work-in-progress result outside playtesting skips the
 * dialog and loads the scene at once.
 */
using MideLix.Shipyard.Security;
using MideLix.VOTOV.Singletons;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MideLix.VOTOV.UI {
    public class PreloaderCanvas : MonoBehaviour
    {
        private static readonly int hideAnimatorParam = Animator.StringToHash("Hide");

        [Header("Dialog Elements")]
        [SerializeField] private GameObject loading;
        [SerializeField] private GameObject disclaimerPanel;
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI bodyText;

        [Header("Buttons")]
        [SerializeField] private GameObject websiteButton;
        [SerializeField] private GameObject quitGameButton;
        [SerializeField] private GameObject continueButton;

        /// <summary>
        /// Set by the first Continue call, so repeated clicks, or an automatic continue followed by
        /// a click, load the scene only once.
        /// </summary>
        private bool alreadyLoading;

        /// <summary>
        /// Running Start as a coroutine delays the check by 0.5 seconds. FindObjectOfType expects a
        /// SecurityChecker to be present in the scene.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForSeconds(0.5f);
            FindObjectOfType<SecurityChecker>().PerformGameCheck(CallbackOnCheck);
        }

        public void CallbackOnCheck(CheckResult result, bool isPlaytesting)
        {
            // All buttons start hidden, so each case shows only the ones it enables.
            websiteButton.SetActive(false);
            quitGameButton.SetActive(false);
            continueButton.SetActive(false);

            // The loading indicator is told to hide for every result, including the one that skips
            // the dialog.
            loading.GetComponent<Animator>().SetTrigger(hideAnimatorParam);

            switch (result)
            {
                // ServerInfo, PlaytestingDisabled, WrongSite and the playtesting OutdatedVersion
                // offer no continue button, so the player can only quit or open the website.
                // WrongSiteWarning, the released-build OutdatedVersion and the playtesting
                // WIPWarning add a continue button.
                case CheckResult.ServerInfo:
                    {
                        headerText.text = "No Server Information?";
                        bodyText.text = "The game was unable to retrieve server information which is necessary to be checked for playtesting builds.\n\nPlease check your internet connection or contact the team at <link=\"https://driftwood-studio.example\"><u><b>Driftwood Studio</b></u></link>.";

                        quitGameButton.SetActive(true);

                        break;
                    }
                case CheckResult.PlaytestingDisabled:
                    {
                        headerText.text = "Playtesting Disabled!";
                        bodyText.text = "Playtesting for this game is currently not enabled.\n\nIf you believe this to be a mistake, contact the team at <link=\"https://driftwood-studio.example\"><u><b>Driftwood Studio</b></u></link>.";

                        quitGameButton.SetActive(true);

                        break;
                    }
                case CheckResult.WrongSite:
                    {
                        headerText.text = "Unauthorized Site!";
                        bodyText.text = "The game has detected that it's being accessed from an untrusted site.\n\nPlease play the game through one of the endorsed sites you can find at the game's website.";

                        websiteButton.SetActive(true);

                        break;
                    }
                // Uses the same header as WrongSite, but continuing is allowed because server-side
                // game info could not be retrieved, as the body text says.
                case CheckResult.WrongSiteWarning:
                    {
                        headerText.text = $"Unauthorized Site!";
                        bodyText.text = $"The game has detected that it's being accessed from an untrusted site.\n\nSince the game was unable to retrieve server-side game info, you may" +
                            $" continue playing the game on this website.";

                        websiteButton.SetActive(true);
                        continueButton.SetActive(true);

                        break;
                    }
                case CheckResult.OutdatedVersion:
                    {
                        // isPlaytesting splits this result. A playtesting build is blocked with
                        // only a quit button, while a released build is offered an optional
                        // update.
                        if (isPlaytesting)
                        {
                            headerText.text = $"Outdated Version!";
                            bodyText.text = $"The version you're running seems to be an outdated playtesting version of the game.\n\nIf you believe this to be a mistake, contact the team at <link=\"https://driftwood-studio.example\"><u><b>Driftwood Studio</b></u></link>";

                            quitGameButton.SetActive(true);
                        }
                        else
                        {
                            headerText.text = $"Update Available!";
                            bodyText.text = $"There’s an update available for <b><i>{Application.productName}</i></b>! You may continue playing," +
                                $" but we recommend updating for the best experience and features.\n\nWould you like to visit the game's website to find an update?";

                            websiteButton.SetActive(true);
                            continueButton.SetActive(true);
                        }

                        break;
                    }
                case CheckResult.WIPWarning:
                    {
                        if (isPlaytesting)
                        {
                            headerText.text = "Work in Progress!";
                            bodyText.text = "Content shown in this version of the game is a work in progress and is subject to change. Certain features might still be under development and might behave in unexpected ways.\n\n" +
                                "Make sure to leave your feedback to <link=\"https://driftwood-studio.example\"><u><b>Driftwood Studio</b></u></link>!";

                            continueButton.SetActive(true);
                        }
                        else
                        {
                            // Outside playtesting there is nothing to show, so the scene loads at
                            // once. The return keeps the disclaimer panel hidden.
                            Continue();
                            return;
                        }
                        break;
                    }
            }

            disclaimerPanel.SetActive(true);
        }

        public void Continue()
        {
            if (alreadyLoading)
            {
                return;
            }

            alreadyLoading = true;

            GlobalManager.Instance.ChangeScene("Game", 100);
        }

        /// <summary>
        /// The website button supplies its own url, which is passed straight to
        /// GlobalManager.OpenURL.
        /// </summary>
        public void OpenURL(string url)
        {
            GlobalManager.OpenURL(url);
        }

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}
