/*
 * Drives one trivia answer button through its states for a round. Initialize runs first, to cache
 * the Button and its sprite state. SetAnswer then stores the answer with its label blank, and
 * UnlockAnswer reveals it. Every later state changes only the disabled sprite, so the button shows
 * that look while it cannot be clicked. A click passes the stored answer to the trivia handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.UI
{
    [RequireComponent(typeof(Button))]
    public class AnswerButton : MonoBehaviour
    {
        /// <summary>
        /// Kept even while the label is blank, so it is the value that SelectedAnswer sends for
        /// validation.
        /// </summary>
        public string answerString;
        [Header("Text Fields")]
        [SerializeField] private TextMeshProUGUI answerText;
        [SerializeField] private Sprite defaultAnswerSprite;
        [SerializeField] private Sprite selectedAnswerSprite, suspenseAnswerSprite, correctAnswerSprite, wrongAnswerSprite;
        private Button button;
        /// <summary>
        /// Button.spriteState returns a struct copy, so every change is made here and then assigned
        /// back to the button.
        /// </summary>
        private SpriteState spriteState;
        private GameManager gameManager;
        private TriviaHandler triviaHandler;

        /// <summary>
        /// Must run before any other method, since all of them use the cached button or manager.
        /// Leaves the button non-interactable.
        /// </summary>
        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            triviaHandler = gM.triviaHandler;

            button = GetComponent<Button>();
            button.interactable = false;
            spriteState = button.spriteState;
        }

        /// <summary>
        /// The label is cleared here, so the answer stays hidden until UnlockAnswer. The look is
        /// reset to the default sprite for the new round.
        /// </summary>
        public void SetAnswer(string answer)
        {
            answerString = answer;
            answerText.text = string.Empty;

            spriteState.disabledSprite = defaultAnswerSprite;
            button.spriteState = spriteState;
        }

        /// <summary>
        /// The text is always revealed, but the button is only clickable while the game is in the
        /// Trivia state.
        /// </summary>
        public void UnlockAnswer()
        {
            answerText.text = answerString;

            if (gameManager.GameState == GameState.Trivia)
                button.interactable = true;
        }

        /// <summary>
        /// Locks the button so the suspense sprite, which is the disabled sprite, is what appears.
        /// </summary>
        public void SetSuspenseAnswer()
        {
            button.interactable = false;
            spriteState.disabledSprite = suspenseAnswerSprite;
            button.spriteState = spriteState;
        }

        public void SetSelectedAnswer()
        {
            button.interactable = false;
            spriteState.disabledSprite = selectedAnswerSprite;
            button.spriteState = spriteState;
        }

        /// <summary>
        /// Leaves interactable unchanged, so the correct sprite shows only if the button is already
        /// locked.
        /// </summary>
        public void SetCorrectAnswer()
        {
            spriteState.disabledSprite = correctAnswerSprite;
            button.spriteState = spriteState;
        }

        public void SetWrongAnswer()
        {
            spriteState.disabledSprite = wrongAnswerSprite;
            button.spriteState = spriteState;
        }

        /// <summary>
        /// Called on click. The handler decides right or wrong from the stored answer, not from the
        /// label text.
        /// </summary>
        public void SelectedAnswer()
        {
            triviaHandler.ValidateAnswer(answerString);
        }
    }

}
