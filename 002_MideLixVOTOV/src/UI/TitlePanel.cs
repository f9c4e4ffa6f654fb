/*
 * Runs the title screen and hooks itself to GameManager and TriviaHandler events. It shows the
 * loaded question count, the server credits, the highscore and the equipped pawn. Initialize takes
 * its collaborators from the GameManager and hides the clear-data button until
 * ShowClearSaveDataEvent reveals it. Pressing start plays an animation, waits, hides the panel and
 * calls GameManager.StartGame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using MideLix.VOTOV.Singletons.Saving;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Helpers;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.Data;

namespace MideLix.VOTOV.UI
{
	public class TitlePanel : MonoBehaviour
	{
		[Header("Start")]
		[SerializeField] private TextMeshProUGUI clickToStartText;

		[Header("Credits")]
		[SerializeField] private CreditsPanel creditsPanel;

		[SerializeField] private GameObject followUsPanel;
		private Animator followUsAnimator;

		[Header("Questions")]
		[SerializeField] private TextMeshProUGUI questionCountText;
		[SerializeField] private TooltipBehaviour creditsTooltip;

		[Header("Player Data")]
        [SerializeField] private GameObject highscorePlaque;
		[SerializeField] private TextMeshProUGUI highscoreText;
		[SerializeField] private GameObject clearSavedDataButton;

		[Header("Questions Folder")]
		[SerializeField] private GameObject openQuestionsFolderButton;

        [Header("Start Button")]
        [SerializeField] private GameObject startButton;

        [Header("Player Pawn")]
        [SerializeField] private Image playerPawnShadowImage;
        [SerializeField] private Image playerPawnImage;

        private Animator animator;
		private static readonly int hideAnimatorParam = Animator.StringToHash("Hide");
		private static readonly int enterAnimatorParam = Animator.StringToHash("Enter");
		private static readonly int correctAnimatorParam = Animator.StringToHash("Correct");

        private GameManager gameManager;
		private TriviaHandler triviaHandler;
        private PlayerPawn playerPawn;
        private ThothevAnimator thothevAnimator;

        public void Initialize(GameManager gM)
		{
            gameManager = gM;
            thothevAnimator = gM.thothevAnimator;
            triviaHandler = gM.triviaHandler;
            // Read only here, so the board must already have spawned its pawn, because HideToStart
            // reads the pawn's equipped sprites.
            playerPawn = gM.boardMaster.playerPawn;

            creditsPanel.Initialize(gM);

			clearSavedDataButton.SetActive(false);

            gameManager.ShowClearSaveDataEvent += ShowClearSaveData;

            triviaHandler.ReportQuestionCountEvent += SetQuestionCount;
			triviaHandler.SetCreditsEvent += SetCreditsTooltip;

			openQuestionsFolderButton.SetActive(false);

            clickToStartText.text = "Tap to Start!";
            thothevAnimator.SetThothevAnimation(enterAnimatorParam);
			thothevAnimator.AssignRandomThothevHands();

            animator = GetComponent<Animator>();
			StartCoroutine(HideToStart());
        }

        private IEnumerator HideToStart()
        {
            // Waiting for the end of the frame lets values set later in this frame, such as the
            // highscore or the equipped pawn, appear.
            yield return new WaitForEndOfFrame();
            // A highscore of 0 counts as none and leaves the plaque unchanged; otherwise 12345
            // shows as "Highscore: 12,345", grouped by the current culture.
            if (gameManager.highscore != 0)
            {
                highscorePlaque.SetActive(true);
                highscoreText.text = $"Highscore: {gameManager.highscore:N0}";
            }

            playerPawnShadowImage.sprite = playerPawn.equippedPawn.pawnShadow;
            playerPawnImage.sprite = playerPawn.equippedPawn.pawnSprite;
        }

        public void ButtonStartGame() => StartCoroutine(StartGameRoutine());

		private IEnumerator StartGameRoutine()
		{
            // The button is hidden first so it can't be pressed again during the 2.5 second wait.
            startButton.SetActive(false);
            thothevAnimator.SetThothevAnimation(correctAnimatorParam);
            yield return new WaitForSeconds(2.5f);
            animator.SetTrigger(hideAnimatorParam);
            gameManager.StartGame();
        }

		public void SetQuestionCount(int builtIn, int server, int user)
		{
			// The user count goes into the total but not into the breakdown: 100, 20 and 5 read
			// "125 Questions Loaded (100 Built-In and 20 from Trivia Server)".
			int total = builtIn + server + user;
			questionCountText.text = $"{total} Questions Loaded\n<size=52>({builtIn} Built-In and {server} from Trivia Server)</size>";
		}

		public void SetCreditsTooltip(Dictionary<string, string> creditsDictionary)
		{
			// Sorting makes the list order independent of dictionary order; each line gives the
			// name with its value in parentheses, e.g. "Ann (12)".
			List<string> names = creditsDictionary.Keys.ToList();
			names.Sort();

			StringBuilder sb = new StringBuilder();
			sb.Append("<b>Server Questions by:</b>\n");

			// When there are no names a hint replaces the list; no sprite is passed in either
			// case.
			if (names.Count == 0)
			{
				sb.Append("<i>There's none yet! Try importing some questions, or make your own!</i>");
				creditsTooltip.ChangeTooltipContents(null, sb.ToString());
				return;
			}

			foreach (string name in names)
			{
				sb.Append(name + " (" + creditsDictionary[name] + ")" + "\n");
			}

			creditsTooltip.ChangeTooltipContents(null, sb.ToString());
		}

		public void ShowClearSaveData() => clearSavedDataButton.SetActive(true);

		public void ClearPlayerData()
		{
			// Deletes the save file, then reloads the Game scene so the game starts again without
			// it.
			SaveDataManager.DeleteFile("ThothevBlackhole.dat");
			GlobalManager.Instance.ChangeScene("Game", 100);
		}

		public void HideTitleScreen()
		{
			gameObject.SetActive(false);
		}

		public void ButtonOpenFollowUs()
		{
            followUsPanel.SetActive(true);
        }

        public void ButtonCloseFollowUs()
        {
            // Only triggers the hide animation; this method does not deactivate the panel.
            followUsPanel.GetComponent<Animator>().SetTrigger(hideAnimatorParam);
        }

        public void OpenURL(string url)
		{
			GlobalManager.OpenURL(url);
        }
	}
}
