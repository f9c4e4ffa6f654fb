/*
 * Shows the depth screen whenever the game manager raises its depth event. It fills in the depth
 * reached, the coins won and lost per question and a highscore note, then lets the player continue
 * or stop. Initialize must run first, because it caches the pawn, thothevAnimator and canvas
 * manager and subscribes ShowDepthPanel. Both buttons play the same clap, set an animation on
 * thothevAnimator, wait 2.5 seconds, call back into the game manager and then fire this panel's
 * Hide trigger. The panel itself is only deactivated by HideDepthPanel.
 */
using MideLix.VOTOV.Helpers;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Singletons;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MideLix.VOTOV.UI
{
    public class DepthPanel : MonoBehaviour
    {
        /// <summary>
        /// Hashed once so the animator calls below do not hash strings each time. Hide drives this
        /// panel's own animator, and the other three are passed to thothevAnimator.
        /// </summary>
        private static readonly int hideAnimatorParam = Animator.StringToHash("Hide");
        private static readonly int enterAnimatorParam = Animator.StringToHash("Enter");
        private static readonly int correctAnimatorParam = Animator.StringToHash("Correct");
        private static readonly int wrongAnimatorParam = Animator.StringToHash("Wrong");

        [Header("Depth Panel")]
        [SerializeField] public TextMeshProUGUI currentDepthText;
        [SerializeField] private TextMeshProUGUI gainedCoinsPerQuestionText;
        [SerializeField] private TextMeshProUGUI lostCoinsPerQuestionText;
        [SerializeField] private TextMeshProUGUI highscoreExplanationText;

        [Header("Player Pawn")]
        [SerializeField] private Image playerPawnShadowImage;
        [SerializeField] private Image playerPawnImage;

        [Header("Audio Clips")]
        [SerializeField] private AudioClip clappingClip;

        private Animator animator;
        private GameManager gameManager;
        private PlayerPawn playerPawn;
        private CanvasManager canvasManager;
        private ThothevAnimator thothevAnimator;

        /// <summary>
        /// Subscribing here means the panel opens only through gM.CallDepthScreenEvent. Every later
        /// method reads the references cached in this method.
        /// </summary>
        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            playerPawn = gM.boardMaster.playerPawn;
            thothevAnimator = gM.thothevAnimator;
            canvasManager = gM.canvasManager;

            gM.CallDepthScreenEvent += ShowDepthPanel;

            animator = GetComponent<Animator>();
        }

        public void ShowDepthPanel(int depth, int gainedCoins, int loseCoins)
        {
            playerPawnShadowImage.sprite = playerPawn.equippedPawn.pawnShadow;
            playerPawnImage.sprite = playerPawn.equippedPawn.pawnSprite;

            currentDepthText.text = $"You've reach the {canvasManager.GetDepthString(depth)} Depths of the Void!";

            gainedCoinsPerQuestionText.text = $"You will gain {gainedCoins:N0} V-Coins for each correct answer!";
            // Negated so that a negative loseCoins such as -250 reads as "lose 250". A positive
            // value would print with a minus sign. N0 adds group separators.
            lostCoinsPerQuestionText.text = $"You will lose {-loseCoins:N0} V-Coins for each wrong answer!";

            // The comparison is strict, so coins equal to the highscore (both 3,000, say) get the
            // second message, which says the previous highscore remains.
            bool higherVCoinsThanHighscore = gameManager.voidCoins > gameManager.highscore;
            string highscoreExplanationValue = higherVCoinsThanHighscore ? $"If you stop the game now, your current V-Coins will be stored as a highscore over your previous of {gameManager.highscore:N0}. If you continue, but lose all your coins, you will lose the game!" :
                $"If you stop the game now, your previous highscore will remain. If you continue, but lose all your coins, you will lose the game!";

            highscoreExplanationText.text = highscoreExplanationValue;
            thothevAnimator.SetThothevAnimation(enterAnimatorParam);
            gameObject.SetActive(true);
        }

        public void ButtonContinue()
        {
            StartCoroutine(Co_ContinueGame());
        }

        public void ButtonStopGame()
        {
            StartCoroutine(Co_Lose());
        }

        public void HideDepthPanel()
        {
            gameObject.SetActive(false);
        }

        private IEnumerator Co_ContinueGame()
        {
            gameManager.PlayAudioClip(clappingClip);

            thothevAnimator.SetThothevAnimation(correctAnimatorParam);
            thothevAnimator.ShowApplause();

            // The fixed delay lets the clap and the Correct animation with applause play before
            // the game resumes.
            yield return new WaitForSeconds(2.5f);

            gameManager.ContinueGame();
            animator.SetTrigger(hideAnimatorParam);
        }

        private IEnumerator Co_Lose()
        {
            gameManager.PlayAudioClip(clappingClip);

            thothevAnimator.SetThothevAnimation(wrongAnimatorParam);

            yield return new WaitForSeconds(2.5f);

            // Stopping ends the game through GameManager.GameOver after the same 2.5 second pause,
            // using the Wrong animation and no applause.
            gameManager.GameOver();
            animator.SetTrigger(hideAnimatorParam);
        }
    }
}
