/*
 * The main canvas hub. Initialize hands the GameManager to each UI panel and subscribes to
 * game-over, coin and combo events, which drive this class from then on. It runs an endless
 * coroutine that slides the shown V-Coin count toward the real value. It also rebuilds the combo
 * tooltip from depth and combo, and fills the game-over panel with stats from the trivia handler
 * and the pawn. Initialize must run before any event arrives, since the handlers use the
 * references it caches.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using TMPro;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.Helpers;

namespace MideLix.VOTOV.UI
{
    public class CanvasManager : SingletonBehaviour<CanvasManager>
    {
        [Header("Canvas Components")]
        [SerializeField] private TitlePanel titlePanel;
        [SerializeField] private BoardDisplay boardDisplay;
        [SerializeField] private TriviaDisplay triviaDisplay;
        [SerializeField] private DepthPanel depthPanel;
        [SerializeField] private CardContainer cardContainer;
        [SerializeField] private ItemShopPanel itemShopPanel;
        [SerializeField] private PawnPanel pawnPanel;

        [Header("Platform Components")]
        [SerializeField] private GameObject quitButton;

        [Header("Coins & Combo")]
        [SerializeField] private TextMeshProUGUI voidCoinsDisplayText;
        [SerializeField] private TextMeshProUGUI correctAnswerComboText, voidCoinsChangeText;
        [SerializeField] private TooltipBehaviour comboTooltip;

        [Header("Game Over")]
        [SerializeField] private TextMeshProUGUI finalDepthText;
        [SerializeField] private GameObject gameOverPanel;
        [SerializeField] private TextMeshProUGUI finalCoinsText;
        [SerializeField] private GameObject highscorePlaque;
        [SerializeField] private TextMeshProUGUI gameStatsText;

        [Header("Player Pawn")]
        [SerializeField] private UnityEngine.UI.Image playerPawnShadowImage;
        [SerializeField] private UnityEngine.UI.Image playerPawnImage;

        private GameManager gameManager;
        private TriviaHandler triviaHandler;

        private PlayerPawn playerPawn;
        private ThothevAnimator thothevAnimator;
        private static readonly int enterAnimatorParam = Animator.StringToHash("Enter");

        /// <summary>
        /// The value on screen, which lags behind gameManager.voidCoins while the counter animates.
        /// </summary>
        private int displayedVoidCoins;
        /// <summary>
        /// Handler, pawn and animator references are cached first, because the combo refresh at the
        /// end and later events use them.
        /// </summary>
        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            triviaHandler = gM.triviaHandler;
            playerPawn = gM.boardMaster.playerPawn;
            thothevAnimator = gM.thothevAnimator;

            // Initialize UI panels with game manager reference
            titlePanel.Initialize(gM);
            boardDisplay.Initialize(gM);
            triviaDisplay.Initialize(gM);
            cardContainer.Initialize(gM);
            itemShopPanel.Initialize(gM);
            depthPanel.Initialize(gM);
            pawnPanel.Initialize(gM);

            // Subscribe to game events
            gameManager.GameOverEvent += ShowGameOverScreen;
            gameManager.ChangedCoinsEvent += ShowChangedCoinsText;
            triviaHandler.CorrectAnswerComboEvent += UpdateCorrectAnswerCombo;

            // A WebGL page can't be quit, so its build has no quit button.
            if (Application.platform == RuntimePlatform.WebGLPlayer) Destroy(quitButton);

            // Initialize the correct answer combo and coins display
            UpdateCorrectAnswerCombo(triviaHandler.correctAnswerCombo);
            StartCoroutine(UpdateCoinsValueText());
        }

        /// <summary>
        /// Starts at the current total with no animation, then runs for the lifetime of this
        /// object.
        /// </summary>
        IEnumerator UpdateCoinsValueText()
        {
            displayedVoidCoins = gameManager.voidCoins;
            voidCoinsDisplayText.text = string.Format("{0:N0}", displayedVoidCoins);

            while (true)
            {
                if (displayedVoidCoins < gameManager.voidCoins)
                {
                    // Each tick moves a fifth of the gap, but at least 2. Example: 0 toward 100
                    // goes 20, then 36, then 49. Near the end a gap of 1 takes a step of 2, and
                    // the clamp stops it at the target.
                    displayedVoidCoins += Mathf.RoundToInt(Mathf.Max(2f, ((gameManager.voidCoins - displayedVoidCoins) * 0.2f)));
                    displayedVoidCoins = Mathf.Min(displayedVoidCoins, gameManager.voidCoins);
                }
                else if (displayedVoidCoins > gameManager.voidCoins)
                {
                    displayedVoidCoins -= Mathf.RoundToInt(Mathf.Max(2f, ((displayedVoidCoins - gameManager.voidCoins) * 0.2f)));
                    displayedVoidCoins = Mathf.Max(displayedVoidCoins, gameManager.voidCoins);
                }

                voidCoinsDisplayText.text = string.Format("{0:N0}", displayedVoidCoins);
                // Each tick waits the realtime delay and then one more frame. Realtime keeps the
                // counter moving while timeScale is 0.
                yield return new WaitForSecondsRealtime(0.005f);

                yield return null;
            }
        }

        /// <summary>
        /// A change of zero shows nothing. A gain gets a "+" and green, and a loss keeps its own
        /// minus sign and gets red.
        /// </summary>
        void ShowChangedCoinsText(int value)
        {
            if (value == 0) return;

            var colorCode = (value > 0) ? "#15FE00" : "#FF412F";
            var sign = (value > 0) ? "+" : string.Empty;

            voidCoinsChangeText.text = string.Format("<color={0}>{1}{2}", colorCode, sign, value);
            voidCoinsChangeText.gameObject.SetActive(true);
        }

        /// <summary>
        /// No combo text below 2. At 2 or more it reads like "x3 Combo!".
        /// </summary>
        void UpdateCorrectAnswerCombo(int combo)
        {
            correctAnswerComboText.text = (combo < 2) ? string.Empty : string.Format("x{0:N0} Combo!", combo);

            // Depth 1 or less gives 0. Example: depth 4 gives 3, so the tooltip shows 10 + 15 = 25
            // coins per correct answer.
            var depthMultiplier = Mathf.RoundToInt(Mathf.Clamp(gameManager.depth - 1, 0, float.PositiveInfinity));

            var correctAnswerCoins = 10 + depthMultiplier * 5;
            var bonusTimeCoins = 0;

            // Uses combo + 1, since the tooltip describes the next answer. Example: with 3 answers
            // needed and a combo of 4, the bonus is 3 + 2 * (5 - 3) = 7.
            if (combo + 1 >= triviaHandler.answersNeededForBonus)
                bonusTimeCoins = 3 + 2 * (combo + 1 - triviaHandler.answersNeededForBonus);

            var stringBuilder = new StringBuilder();
            stringBuilder.Append("<b>V-Coins (Void Coins)</b>\n");
            stringBuilder.Append(string.Format("<color=#00FE0D>{0:N0} V-Coins per each correct answer.</color>\n", correctAnswerCoins));
            stringBuilder.Append("<color=#00FE0D>5 Bonus V-Coins per timer bonus.</color>\n");
            stringBuilder.Append(string.Format("<color=#00FE0D>{0:N0} Bonus V-Coins at next combo.</color>\n", bonusTimeCoins));
            comboTooltip.ChangeTooltipContents(comboTooltip.tooltipSprite, stringBuilder.ToString());
        }

        /// <summary>
        /// Fills the panel from the manager's depth and coins, the trivia handler's counters and
        /// the equipped pawn's sprites. The plaque shows only for a new highscore.
        /// </summary>
        public void ShowGameOverScreen(bool newHighscore)
        {
            gameOverPanel.SetActive(true);
            thothevAnimator.SetThothevAnimation(enterAnimatorParam);
            thothevAnimator.AssignRandomThothevHands();
            thothevAnimator.ShowApplause();

            finalDepthText.text =  "<b>" + GetDepthString(gameManager.depth) + " Depth";
            finalCoinsText.text = string.Format("<b>Final V-Coins:</b> {0:N0}", gameManager.voidCoins);
            highscorePlaque.SetActive(newHighscore);

            var statsText = new StringBuilder();
            statsText.Append(string.Format("<b>Highest Combo:</b> {0:N0}\n", triviaHandler.highestCombo));
            statsText.Append(string.Format("<b>Correct Answers:</b> {0:N0}\n", triviaHandler.correctAnswers));
            statsText.Append(string.Format("<b>Wrong Answers:</b> {0:N0}\n", triviaHandler.wrongAnswers));
            statsText.Append(string.Format("<b>Tiles Traveled:</b> {0:N0}\n", playerPawn.tilesTraveled));

            playerPawnImage.sprite = playerPawn.equippedPawn.pawnSprite;
            playerPawnShadowImage.sprite = playerPawn.equippedPawn.pawnShadow;

            gameStatsText.text = statsText.ToString();
        }

        /// <summary>
        /// Builds an ordinal such as "1st", "22nd", "13th" or "1,011th".
        /// </summary>
        public string GetDepthString(int depth)
        {
            var depthString = string.Empty;
            // The tens digit is tested first, so 11, 12, 13 and 111 all take "th". Example: 112
            // gives floor(11.2) = 11, and 11 % 10 = 1, so "112th".
            if (Mathf.FloorToInt(depth / 10f) % 10 == 1)
                depthString = "th";
            else
            {
                switch (depth % 10)
                {
                    case 1:
                        depthString = "st";
                        break;
                    case 2:
                        depthString = "nd";
                        break;
                    case 3:
                        depthString = "rd";
                        break;
                    default:
                        depthString = "th";
                        break;
                }
            }

            return string.Format("{0:N0}{1}", depth, depthString);
        }

        /// <summary>
        /// The handler for the restart button. The GameManager does the reset.
        /// </summary>
        public void ButtonRestartGame()
        {
            gameManager.RestartGame();
        }

        public void ButtonQuitGame()
        {
            GlobalManager.Instance.QuitGame();
        }
    }
}
