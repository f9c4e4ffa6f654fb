/*
 * Shows a trivia question with its answers, handles the display-side timing and animates the
 * reveal, all driven by TriviaHandler events hooked up in Initialize. SetQuestion fills the panel
 * and registers StartTriviaTimer on the text animator's onTextShowed. Answers therefore unlock,
 * and the handler's timer starts, only after the question text has finished showing.
 * UpdateBonusTimeLeft mirrors the remaining time on a bar and a dial. RevealCorrectAnswer clears
 * that listener and marks the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Febucci.UI;
using Febucci.UI.Core;
using TMPro;
using System;
using System.Collections;
using MideLix.VOTOV.Data;
using System.Collections.Generic;
using MideLix.Shipyard.Utilities.Extensions;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.Logic;

namespace MideLix.VOTOV.UI
{
    public class TriviaDisplay : MonoBehaviour
    {
		[Header("Question Display")]
        [SerializeField] private Image backgroundImage;
        [SerializeField] private TextMeshProUGUI questionText;
        [SerializeField] private TextMeshProUGUI currentQuestionNumberText;
        [SerializeField] private TextMeshProUGUI questionCategoryText;
		[SerializeField] private Image questionCategoryImage;
        [SerializeField] private List<AnswerButton> answerButtons = new List<AnswerButton>();
        /// <summary>
        /// Index of the next button to fill while SetQuestion places answers; afterwards it holds
        /// the number of buttons in use.
        /// </summary>
        private int currentAnswerButton;

		private TAnimPlayerBase questionTextAnimator;

		[Header("Bonus Time")]
        [SerializeField] private Image timerImage;
        private RectTransform timerImageRect;
        [SerializeField] private Image timerHandle;
        private RectTransform timerHandleRect;
        [SerializeField] private Image timerBonus;
        [SerializeField] private Sprite timerBonusOn;
        [SerializeField] private Sprite timerBonusOff;
        [SerializeField] private List<Image> questionMarkImages = new List<Image>();

		[Header("Player Pawn")]
        [SerializeField] private Image playerPawnShadowImage;
        [SerializeField] private Image playerPawnImage;

        Question displayedQuestion;
        Animator animator;
        private static readonly int hideAnimatorParam = Animator.StringToHash("Hide");

        private GameManager gameManager;
        private TriviaHandler triviaHandler;
        private PlayerPawn playerPawn;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            triviaHandler = gM.triviaHandler;
            playerPawn = gM.boardMaster.playerPawn;

            timerImageRect = timerImage.GetComponent<RectTransform>();
            timerHandleRect = timerHandle.GetComponent<RectTransform>();
            questionTextAnimator = questionText.GetComponent<TAnimPlayerBase>();

            triviaHandler.ShowNewQuestionEvent += SetQuestion;
            triviaHandler.UpdateTimeLeftEvent += UpdateBonusTimeLeft;
            triviaHandler.RevealCorrectAnswerEvent += RevealCorrectAnswer;
            triviaHandler.HideTriviaDisplay += AskForHide;

            animator = GetComponent<Animator>();

            foreach (AnswerButton ab in answerButtons)
            {
                ab.Initialize(gM);
			}

            StartCoroutine(HideToStart());
        }

        /// <summary>
        /// The panel is active for one frame and then stays hidden until SetQuestion activates it.
        /// </summary>
        private IEnumerator HideToStart()
        {
            gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            gameObject.SetActive(false);
        }

        public void SetQuestion(Question question, int questionNumber)
        {
            gameObject.SetActive(true);

            playerPawnShadowImage.sprite = playerPawn.equippedPawn.pawnShadow;
            playerPawnImage.sprite = playerPawn.equippedPawn.pawnSprite;

            questionText.text = question.question;
            currentQuestionNumberText.text = $"Question {questionNumber}";

            // An empty category string skips the lookup, and the null checks below then fall back
            // to empty text, white text, no icon and a black base color.
            Category category = !string.IsNullOrEmpty(question.category) ? GlobalManager.Instance.Database.GetCategory(question.category) : null;

                questionCategoryText.text = category ? category.displayName : string.Empty;
                questionCategoryText.color = category ? category.displayColor : Color.white;

            questionCategoryImage.sprite = category ? category.tileIcon : null;
            questionCategoryImage.enabled = category;

            // The background keeps the category's hue and saturation at brightness 0.4, while the
            // question marks get the full color. Pure red gives a (0.4, 0, 0) background and red
            // marks. With no category the background is grey (0.4, 0.4, 0.4) and the marks are
            // black.
            Color color = category ? category.displayColor : Color.black;
            Color.RGBToHSV(color, out float h, out float s, out float v);
            color = Color.HSVToRGB(h, s, 0.4f);
            backgroundImage.color = color;

            color = Color.HSVToRGB(h, s, v);
            foreach(Image image in questionMarkImages)
            {
                image.color = color;
			}

			List<string> answerList = new List<string>();
            answerList.Add(question.correctAnswer);

            if (question.incorrectAnswers.Length > 0)
            {
                answerList.AddRange(question.incorrectAnswers);
            }

			currentAnswerButton = 0;

			while (answerList.Count > 0)
            {
				if (currentAnswerButton >= answerButtons.Count)
				{
					break;
				}

				string answer;

				// "True" and then "False" are placed first so true/false questions keep a fixed
				// order; other answers go to buttons at random, and any beyond the button count
				// stay unplaced.
				if (answerList.Contains("True"))
				{
					answer = answerList.Find(x => x.Equals("True"));
					answerList.Remove(answer);
				}
				else if (answerList.Contains("False"))
				{
					answer = answerList.Find(x => x.Equals("False"));
					answerList.Remove(answer);
				}
				else
				{
					answer = answerList.RandomFromList();
					answerList.Remove(answer);
				}

                AnswerButton ab = answerButtons[currentAnswerButton];
                ab.gameObject.SetActive(true);
                ab.SetAnswer(answer);
                currentAnswerButton++;
            }

            // Unfilled buttons are hidden: two answers on four buttons fill buttons 0 and 1 and
            // hide 2 and 3.
            if (currentAnswerButton < answerButtons.Count)
            {
                for (int i = currentAnswerButton; i < answerButtons.Count; i++)
                {
                    answerButtons[i].gameObject.SetActive(false);
				}
            }

			displayedQuestion = question;
            // Added for each question and removed in RevealCorrectAnswer.
            questionTextAnimator.onTextShowed.AddListener(StartTriviaTimer);
        }

        public void StartTriviaTimer() => StartCoroutine(StartTriviaTimerRoutine());

		public IEnumerator StartTriviaTimerRoutine()
		{
            // The captured question lets each check below stop this run if a newer question
            // replaced it during a wait, or if the game has left the Trivia state.
            Question queuedQuestion = displayedQuestion;
            yield return new WaitForSeconds(1f);
            if (gameManager.GameState == GameState.Trivia && displayedQuestion == queuedQuestion)
            {
                foreach (AnswerButton ab in answerButtons)
                {
                    ab.UnlockAnswer();
                }
            }

            yield return new WaitForSeconds(1.5f);
            if (gameManager.GameState == GameState.Trivia && displayedQuestion == queuedQuestion)
            {
                triviaHandler.StartTimer(queuedQuestion);
            }
		}

		public void UpdateBonusTimeLeft(float timeLeft, float timePerQuestion)
		{
            // With 10 seconds per question and 5 left, the bar is 300 units tall and the dial sits
            // at -180 degrees; the bonus sprite switches off only at 0.
            timeLeft = Mathf.Clamp(timeLeft, 0, timePerQuestion);

            Vector2 cumulativeSize = timerImageRect.sizeDelta;
			cumulativeSize.y = (timeLeft * 600 / timePerQuestion);
			timerImageRect.sizeDelta = cumulativeSize;

            Vector3 rotateHandle = timerHandleRect.rotation.eulerAngles;
            rotateHandle.z = -(timeLeft * 360 / timePerQuestion);
            timerHandleRect.rotation = Quaternion.Euler(rotateHandle);

			timerBonus.sprite = timeLeft > 0 ? timerBonusOn : timerBonusOff;
		}

        public void RevealCorrectAnswer(Question question, string answer)
		{
            foreach (AnswerButton ab in answerButtons)
            {
                ab.UnlockAnswer();
            }
            // Clearing the listener stops a pending text-shown callback from starting the timer
            // after the reveal.
            questionTextAnimator.onTextShowed.RemoveAllListeners();

            // An empty answer puts every button into suspense and marks the correct one at once,
            // with no delay.
            if (answer == string.Empty)
            {
                foreach (AnswerButton ab in answerButtons)
                {
                    ab.SetSuspenseAnswer();
                }

                answerButtons.Find(x => x.answerString == question.correctAnswer).SetCorrectAnswer();
                return;
            }

            StartCoroutine(RevealCorrectAnswerRoutine(question, answer));
		}

        /// <summary>
        /// The chosen button shows as selected and the others as suspense; after two seconds the
        /// correct one is marked, and a differing choice is marked wrong.
        /// </summary>
        public IEnumerator RevealCorrectAnswerRoutine(Question question, string answer)
        {
            foreach (AnswerButton ab in answerButtons)
            {
                if (ab.answerString != answer)
                {
                    ab.SetSuspenseAnswer();
                } else
                {
                    ab.SetSelectedAnswer();
                }
            }

            yield return new WaitForSeconds(2);

            answerButtons.Find(x => x.answerString == question.correctAnswer).SetCorrectAnswer();

            if (answer != string.Empty && answer != question.correctAnswer)
            {
                answerButtons.Find(x => x.answerString == answer).SetWrongAnswer();
            }

            yield return null;
        }

		public void AskForHide()
		{
            animator.SetTrigger(hideAnimatorParam);
		}

        public void HideTriviaDisplay()
        {
            gameObject.SetActive(false);
        }
    }
}
