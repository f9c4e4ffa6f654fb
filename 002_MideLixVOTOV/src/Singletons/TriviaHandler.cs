/*
 * Runs the trivia part of a turn. It builds a question pool from the built-in database and any
 * server questions, picks a question for the calling tile behaviour, times a bonus window and
 * checks the answer. It then adds or removes coins and hands control back to the caller. State is
 * shared through askedQuestion, isFrozen, inTimeForBonus and callerTileBehaviour, and display
 * updates go out through its events. A turn runs ShowNewRandomQuestion or ShowNewCategoryQuestion,
 * then StartTimer, then ValidateAnswer or SkipQuestion. Each of these paths ends in
 * ResumeBoardGame, which calls the caller's OnTileFinished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Helpers;

namespace MideLix.VOTOV.Singletons
{
    public class TriviaHandler : MonoBehaviour
    {
        public delegate void CorrectAnswerComboEventHandler(int combo);

        public delegate void HideTriviaDisplayEventHandler();

        public delegate void ReportQuestionCountEventHandler(int builtIn, int server, int user);

        public delegate void RevealCorrectAnswerEventHandler(Question question, string answerGiven);

        public delegate void SetCreditsEventHandler(Dictionary<string, string> credits);

        public delegate void ShowNewQuestionEventHandler(Question question, int questionNumber);

        public delegate void UpdateTimeLeftEventHandler(float timeLeft, float timePerQuestion);

        private static readonly int enterAnimatorParam = Animator.StringToHash("Enter");
        private static readonly int correctAnimatorParam = Animator.StringToHash("Correct");
        private static readonly int wrongAnimatorParam = Animator.StringToHash("Wrong");

        [Header("User Questions")] [TextArea] [SerializeField]
        private string readMeTemplate;
        
        [SerializeField] private Question exampleTrueOrFalseQuestion;
        [SerializeField] private Question exampleFourChoiceQuestion;
        
        public int currentQuestionNumber;
        public int correctAnswerCombo;

        [Header("Question Stats")] public int highestCombo;
        public int correctAnswers;
        public int wrongAnswers;

        [SerializeField] private AudioClip correctAnswerClip;
        [SerializeField] private AudioClip clappingClip;
        [SerializeField] private AudioClip wrongAnswerClip;
        [SerializeField] private AudioClip booingClip;
        [SerializeField] private AudioClip tickingClip;
        [SerializeField] private AudioClip timeUpClip;
        [SerializeField] private AudioClip freezeClip;

        [Header("Questions")] public List<Question> questionPool = new();
        public List<Question> askedQuestions = new();
        /// <summary>
        /// The combo length from which applause and the extra combo coins start.
        /// </summary>
        public int answersNeededForBonus = 3;

        [Header("Bonus Time")] [SerializeField]
        private float bonusTime = 10f;

        /// <summary>
        /// Set true when the bonus timer starts, and false only when it runs out; CorrectAnswer
        /// reads it for the +5 coins.
        /// </summary>
        private bool inTimeForBonus;

        private Question askedQuestion;
        private AudioSource audioSource;
        /// <summary>
        /// The tile behaviour that asked for the question; it receives OnTileFinished once the
        /// question is done.
        /// </summary>
        private Logic.Tiles.ITileBehaviour callerTileBehaviour;

        private AudioSpeaker audioSpeaker;
        private BoardMaster boardMaster;
        private GameManager gameManager;
        /// <summary>
        /// Set by freeze, skip and change to end the timer loop without the time-up penalty;
        /// StartQuestion clears it.
        /// </summary>
        private bool isFrozen;
        private ThothevAnimator thothevAnimator;

        private string userQuestionsDirectory;

        public event ReportQuestionCountEventHandler ReportQuestionCountEvent;
        public event SetCreditsEventHandler SetCreditsEvent;
        public event ShowNewQuestionEventHandler ShowNewQuestionEvent;
        public event UpdateTimeLeftEventHandler UpdateTimeLeftEvent;
        public event RevealCorrectAnswerEventHandler RevealCorrectAnswerEvent;
        public event CorrectAnswerComboEventHandler CorrectAnswerComboEvent;
        public event HideTriviaDisplayEventHandler HideTriviaDisplay;

        public void Initialize(GameManager gM)
        {
            // User question files live in a Questions folder under the persistent data path.
            userQuestionsDirectory =
                $"{Application.persistentDataPath}{Path.DirectorySeparatorChar}Questions";

            gameManager = gM;
            boardMaster = gM.boardMaster;
            audioSpeaker = gM.audioSpeaker;
            thothevAnimator = gM.thothevAnimator;
            
            audioSource = GetComponent<AudioSource>();
            
            StartCoroutine(AssignQuestions());
        }

        private IEnumerator AssignQuestions()
        {
            // Defers the file and database work until the end of the current frame.
            yield return new WaitForEndOfFrame();
            StartCoroutine(CreateTemplate());
            StartCoroutine(IndexQuestions());
        }

        public void StartGame()
        {
            CorrectAnswerComboEvent?.Invoke(correctAnswerCombo);
        }


        public IEnumerator CreateTemplate()
        {
            var readMeFilePath =
                $"{userQuestionsDirectory}{Path.DirectorySeparatorChar}README.txt";
            var templateFilePath =
                $"{userQuestionsDirectory}{Path.DirectorySeparatorChar}template.json";

            // When the template file already exists nothing is written, not even the README.
            if (File.Exists(templateFilePath)) yield break;

            Directory.CreateDirectory(userQuestionsDirectory);

            var template = new UserQuestions();
            template.questions.Add(exampleTrueOrFalseQuestion);
            template.questions.Add(exampleFourChoiceQuestion);
            template.creditsName = "Example Studio";
            template.creditsURL = "https://studio.example/";

            // Both writers append, and their writes are started without waiting. The writers are
            // closed after the two-second pause.
            var templateWriter = new StreamWriter(templateFilePath, true);
            var serializerSettings = new JsonSerializerSettings
            {
                Formatting = Formatting.Indented
            };
            var templateJson = JsonConvert.SerializeObject(template, serializerSettings);
            _ = templateWriter.WriteLineAsync(templateJson);

            var readMeWriter = new StreamWriter(readMeFilePath, true);
            _ = readMeWriter.WriteLineAsync(readMeTemplate);

            yield return new WaitForSeconds(2f);

            readMeWriter.Close();
            templateWriter.Close();
        }

        public IEnumerator IndexQuestions()
        {
            // Waits one frame before reading the database.
            yield return null;
            var builtIn = 0;
            var server = 0;
            var user = 0;
            var credits = new Dictionary<string, string>();

            // Built-in questions are nested: each list holds entries that wrap the question.
            foreach (var questionList in GlobalManager.Instance.Database.BuiltInQuestions)
            foreach (var questionListed in questionList.questionsListed)
                ValidateQuestion(questionListed.question, ref builtIn);

            if (GlobalManager.Instance.serverQuestions != null)
            {
                var serverQuestions = GlobalManager.Instance.serverQuestions;
                // Server credits are collected only when a credits name is given, keyed by that
                // name.
                if (serverQuestions.creditsName != string.Empty)
                    credits.Add(serverQuestions.creditsName, serverQuestions.creditsURL);

                foreach (var question in serverQuestions.questions) ValidateQuestion(question, ref server);
            }

            // The third count is not changed in this method, so it is reported as 0.
            ReportQuestionCountEvent?.Invoke(builtIn, server, user);
            SetCreditsEvent?.Invoke(credits);
        }

        /// <summary>
        /// Counts the question and adds it to the pool only if it passes every check; questionCount is
        /// incremented once per accepted question.
        /// </summary>
        public void ValidateQuestion(Question question, ref int questionCount)
        {
            if (string.IsNullOrEmpty(question.question))
            {
                Debug.Log("There's a question missing an actual question!");
                return;
            }

            if (string.IsNullOrEmpty(question.correctAnswer))
            {
                Debug.Log($"Question \"{question.question}\" is missing a correct answer!");
                return;
            }

            // Lists with four or more wrong answers are cut to three in place, but the question is
            // still left out of the pool and the count.
            if (question.incorrectAnswers.Length > 3)
            {
                Debug.Log($"Question \"{question.question}\" has more than three incorrect answers!");
                question.incorrectAnswers = question.incorrectAnswers.Take(3).ToArray();
                return;
            }

            questionCount++;
            questionPool.Add(question);
        }

        public void ShowNewRandomQuestion(Logic.Tiles.ITileBehaviour caller)
        {
            callerTileBehaviour = caller;

            gameManager.GameState = GameState.Trivia;
            currentQuestionNumber++;
            // A fresh question is preferred, and an earlier one is repeated when the pool pick
            // gives null. Only a pick taken from the pool is moved to askedQuestions.
            askedQuestion = questionPool.RandomFromList() ?? askedQuestions.RandomFromList();
            if (questionPool.Contains(askedQuestion))
            {
                questionPool.Remove(askedQuestion);
                askedQuestions.Add(askedQuestion);
            }

            StartQuestion();
        }

        public void ShowNewCategoryQuestion(Logic.Tiles.ITileBehaviour caller, Category category)
        {
            callerTileBehaviour = caller;

            gameManager.GameState = GameState.Trivia;
            // Matches the category's key against each question's category field, trying fresh
            // questions first.
            askedQuestion = questionPool.FindAll(x => x.category == category.key).RandomFromList() ??
                            askedQuestions.FindAll(x => x.category == category.key).RandomFromList();

            // With no question of that category at all, it falls back to a random one, which does
            // its own numbering.
            if (askedQuestion == null)
            {
                ShowNewRandomQuestion(caller);
                return;
            }

            // Incremented only after a match is found, so the fallback path does not count the
            // question twice.
            currentQuestionNumber++;
            if (questionPool.Contains(askedQuestion))
            {
                questionPool.Remove(askedQuestion);
                askedQuestions.Add(askedQuestion);
            }

            StartQuestion();
        }

        public void StartQuestion()
        {
            // Clears any freeze left from the previous question so the new timer can run.
            isFrozen = false;
            
            audioSpeaker.PlayTriviaMusic();
            
            thothevAnimator.SetThothevAnimation(enterAnimatorParam);
            thothevAnimator.AssignRandomThothevHands();

            // Shows a full timer bar before StartTimer begins counting.
            UpdateTimeLeftEvent?.Invoke(bonusTime, bonusTime);
            ShowNewQuestionEvent?.Invoke(askedQuestion, currentQuestionNumber);
        }

        public YieldInstruction StartTimer(Question currentQuestion)
        {
            return StartCoroutine(BonusQuestionTimer());

            IEnumerator BonusQuestionTimer()
            {
                // A timer started for a question that has since been replaced does nothing.
                if (currentQuestion != askedQuestion) yield break;

                audioSource.clip = tickingClip;
                audioSource.Play();

                inTimeForBonus = true;
                var timeLeft = bonusTime;

                // Counts down once per frame. Leaving the Trivia state (by an answer, skip or
                // change) or swapping the question stops the ticking, and inTimeForBonus stays
                // true.
                while (timeLeft > 0f && !isFrozen)
                {
                    if (gameManager.GameState != GameState.Trivia || askedQuestion != currentQuestion)
                    {
                        audioSource.Stop();
                        yield break;
                    }

                    timeLeft -= Time.deltaTime;
                    // Clamping makes the last value exactly 0, which the time-up check below
                    // relies on.
                    timeLeft = Mathf.Clamp(timeLeft, 0f, bonusTime);
                    UpdateTimeLeftEvent?.Invoke(timeLeft, bonusTime);
                    yield return null;
                }

                audioSource.Stop();

                // A frozen timer leaves the loop with time left, so the bonus stays available. For
                // example, with a 10 s bonus frozen at 4 s left, there is no time-up sound and a
                // correct answer still earns +5.
                if (timeLeft == 0f)
                {
                    audioSource.PlayOneShot(timeUpClip);
                    inTimeForBonus = false;
                }
            }
        }

        public YieldInstruction ValidateAnswer(string answer)
        {
            // Set at once, so a running timer stops on its next frame and keeps the bonus if time
            // remained.
            gameManager.GameState = GameState.TriviaAnswered;

            return StartCoroutine(ValidateMechanics());

            IEnumerator ValidateMechanics()
            {
                RevealCorrectAnswerEvent?.Invoke(askedQuestion, answer);

                yield return new WaitForSeconds(2f);

                // Plain string equality, so case and spacing must match the stored correct answer
                // exactly.
                if (askedQuestion.correctAnswer.Equals(answer))
                {
                    CorrectAnswer();
                    yield break;
                }

                WrongAnswer();
            }
        }

        private void CorrectAnswer()
        {
            thothevAnimator.SetThothevAnimation(correctAnimatorParam);
            correctAnswers++;
            // The combo is raised before coins are counted, so the answer that reaches the
            // threshold already earns the combo bonus.
            IncreaseCombo(1);

            if (correctAnswerCombo >= answersNeededForBonus) thothevAnimator.ShowApplause();

            // Worked example: depth 3, bonus window met, combo 4 with 3 needed. depthCoins is 2,
            // so 10 + 10 = 20, then +5 = 25, then +3 + 2 × 1 = 30. A depth of 1 or less adds
            // nothing.
            var depthCoins = Mathf.RoundToInt(Mathf.Clamp(gameManager.depth - 1, 0, float.PositiveInfinity));
            var voidCoins = 10 + depthCoins * 5;

            if (inTimeForBonus) voidCoins += 5;

            if (correctAnswerCombo >= answersNeededForBonus)
                voidCoins += 3 + 2 * (correctAnswerCombo - answersNeededForBonus);

            audioSource.PlayOneShot(clappingClip);
            gameManager.ChangeVoidCoins(voidCoins);
            ResumeBoardGame();
        }

        private void WrongAnswer()
        {
            // Depth 1 or 2 costs nothing; depth 4 gives (4 - 2) × -10 = -20 coins.
            var depthCoins =
                Mathf.RoundToInt(Mathf.Clamp(gameManager.depth - 2, 0, float.PositiveInfinity)) * -10;
            gameManager.ChangeVoidCoins(depthCoins);

            wrongAnswers++;

            thothevAnimator.SetThothevAnimation(wrongAnimatorParam);

            gameManager.GameState = GameState.TriviaAnswered;
            ResetCombo();
            audioSource.PlayOneShot(booingClip);

            CorrectAnswerComboEvent?.Invoke(correctAnswerCombo);
            ResumeBoardGame();
        }

        public void IncreaseCombo(int value)
        {
            correctAnswerCombo += value;
            CorrectAnswerComboEvent?.Invoke(correctAnswerCombo);
            // highestCombo only ever rises, so it holds the longest streak of the game.
            if (correctAnswerCombo > highestCombo) highestCombo = correctAnswerCombo;
            audioSource.PlayOneShot(correctAnswerClip);
        }

        public void ResetCombo()
        {
            correctAnswerCombo = 0;
            CorrectAnswerComboEvent?.Invoke(correctAnswerCombo);
            audioSource.PlayOneShot(wrongAnswerClip);
        }

        private YieldInstruction ResumeBoardGame()
        {
            return StartCoroutine(Countdown());

            IEnumerator Countdown()
            {
                // Four seconds after the result, on top of the two-second reveal in
                // ValidateAnswer, the main music resumes, the display hides and the caller
                // continues.
                yield return new WaitForSeconds(4f);
                
                audioSpeaker.PlayMainMusic();
                
                HideTriviaDisplay?.Invoke();
                callerTileBehaviour.OnTileFinished();
            }
        }

        public void SkipQuestion()
        {
            // A skip gives no coins and leaves the combo as it is; the reveal receives an empty
            // answer.
            isFrozen = true;
            gameManager.GameState = GameState.TriviaAnswered;
            RevealCorrectAnswerEvent?.Invoke(askedQuestion, "");
            ResumeBoardGame();
        }

        public void FreezeTimer()
        {
            audioSource.PlayOneShot(freezeClip);
            // Stops the countdown with time left, so a later correct answer still gets the bonus.
            isFrozen = true;
        }

        public void ChangeQuestion()
        {
            // The freeze and state change end the running timer loop. A new timer only runs if
            // StartTimer is called for the replacement question.
            gameManager.GameState = GameState.TriviaAnswered;
            isFrozen = true;
            var changedQuestion = askedQuestion;
            // Looks for a same-category replacement first, using fresh questions before repeats;
            // the changed question itself is never picked again.
            askedQuestion = questionPool.FindAll(x => x.category == changedQuestion.category).RandomFromList() ??
                            askedQuestions.FindAll(x => x.category == changedQuestion.category && x != changedQuestion).RandomFromList();

            // Without one, any other question is shown; with no other question at all, the same.
            if (askedQuestion == null)
            {
                askedQuestion = questionPool.RandomFromList() ?? askedQuestions.FindAll(x => x != changedQuestion).RandomFromList() ?? changedQuestion;
            }

            // As in the other pickers, only a question taken from the pool is moved to
            // askedQuestions.
            if (questionPool.Contains(askedQuestion))
            {
                questionPool.Remove(askedQuestion);
                askedQuestions.Add(askedQuestion);
            }

            gameManager.GameState = GameState.Trivia;

            StartQuestion();
        }
    }
}
