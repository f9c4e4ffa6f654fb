using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Helpers;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons.Saving;
using MideLix.VOTOV.UI;

namespace MideLix.VOTOV.Singletons
{
    /// <summary>
    /// Starts every part of the game scene, keeps the game state, depth, coins, hand of cards and
    /// unlocked pawns, and saves the highscore and pawns.
    /// </summary>
    public class GameManager : SingletonBehaviour<GameManager>
    {
        private const string saveFileName = "ThothevBlackhole.dat";

        [Header("Game Components")]
        public BoardMaster boardMaster;
        public TriviaHandler triviaHandler;
        public AudioSpeaker audioSpeaker;
        public ThothevAnimator thothevAnimator;
        public CameraController cameraController;
        public CanvasManager canvasManager;

        [Header("Player")]
        public int depth = 1;
        public int voidCoins;
        public int highscore;
        public List<Pawn> pawns = new List<Pawn>();

        [Header("Cards")]
        [SerializeField] private int maxCardsInHand = 5;
        private readonly List<Card> cardsInHand = new List<Card>();

        private GameState gameState;
        private SavedGameData savedGameData;

        public delegate void GameStateChangedEventHandler(GameState state);
        public event GameStateChangedEventHandler GameStateChangedEvent;
        public delegate void ChangeDepthEventHandler(int depth, int gainedCoins, int lostCoins);
        public event ChangeDepthEventHandler ChangeDepthEvent;
        public event ChangeDepthEventHandler CallDepthScreenEvent;
        public delegate void GameOverEventHandler(bool newHighscore);
        public event GameOverEventHandler GameOverEvent;
        public delegate void ChangedCoinsEventHandler(int value);
        public event ChangedCoinsEventHandler ChangedCoinsEvent;
        public delegate void DrawCardEventHandler(Card card);
        public event DrawCardEventHandler DrawCardEvent;
        public delegate void OpenShopEventHandler(ITileBehaviour caller, List<Card> cardCandidates, List<Pawn> pawnCandidates);
        public event OpenShopEventHandler OpenShopEvent;
        public delegate void ShowClearSaveDataEventHandler();
        public event ShowClearSaveDataEventHandler ShowClearSaveDataEvent;

        /// <summary>
        /// Every change is reported, so cards can tell whether they may be played.
        /// </summary>
        public GameState GameState
        {
            get => gameState;
            set
            {
                gameState = value;
                GameStateChangedEvent?.Invoke(value);
            }
        }

        /// <summary>
        /// The camera comes first, since the board spawns the pawn for it to follow, and the canvas
        /// last, since its panels read the other parts.
        /// </summary>
        private void Start()
        {
            bool hasSavedData = LoadSavedData();

            cameraController.Initialize(this);
            boardMaster.Initialize(this);
            audioSpeaker.Initialize(this);
            thothevAnimator.Initialize(this);
            triviaHandler.Initialize(this);
            canvasManager.Initialize(this);

            boardMaster.playerPawn.EquipPawn(pawns[0]);
            GameState = GameState.MainMenu;
            ReportDepth(ChangeDepthEvent);

            if (hasSavedData)
                ShowClearSaveDataEvent?.Invoke();
        }

        /// <summary>
        /// A missing, broken or refused save starts from the defaults; returns whether a save was read.
        /// </summary>
        private bool LoadSavedData()
        {
            savedGameData = SaveDataManager.LoadData(saveFileName);
            List<string> pawnKeys = new List<string>();

            try
            {
                highscore = savedGameData?.GetValue<int>("Highscore") ?? 0;
                pawnKeys = savedGameData?.GetValue<List<string>>("Pawns") ?? pawnKeys;
            }
            catch (JsonException)
            {
                Debug.Log("The saved data was refused, starting from the defaults.");
                savedGameData = null;
                highscore = 0;
            }

            pawns = GlobalManager.Instance.Database.Pawns.FindAll(x => x.unlockedByDefault || pawnKeys.Contains(x.key));
            bool hasSavedData = savedGameData != null;
            savedGameData ??= new SavedGameData();
            return hasSavedData;
        }

        private void SaveData()
        {
            savedGameData.SetValue("Highscore", highscore);
            savedGameData.SetValue("Pawns", pawns.Select(x => x.key).ToList());
            SaveDataManager.SaveData(savedGameData, saveFileName);
        }

        /// <summary>
        /// Coins per answer at the current depth, with the formulas of the trivia handler.
        /// </summary>
        private void ReportDepth(ChangeDepthEventHandler depthEvent)
        {
            int gainedCoins = 10 + Mathf.RoundToInt(Mathf.Clamp(depth - 1, 0, float.PositiveInfinity)) * 5;
            int lostCoins = Mathf.RoundToInt(Mathf.Clamp(depth - 2, 0, float.PositiveInfinity)) * -10;
            depthEvent?.Invoke(depth, gainedCoins, lostCoins);
        }

        public void StartGame()
        {
            triviaHandler.StartGame();
            boardMaster.StartBoardMovement();
        }

        public void PassedOnStart()
        {
            depth++;
            GameState = GameState.DecidingDepth;
            ReportDepth(ChangeDepthEvent);
            ReportDepth(CallDepthScreenEvent);
        }

        public void ContinueGame()
        {
            boardMaster.StartBoardMovement();
        }

        /// <summary>
        /// Time stands still until the restart: nothing more happens on the board or in trivia,
        /// while the coin counter and tweens go on in real time.
        /// </summary>
        public void GameOver()
        {
            GameState = GameState.GameOver;
            Time.timeScale = 0f;

            bool newHighscore = voidCoins > highscore;
            if (newHighscore)
            {
                highscore = voidCoins;
                SaveData();
            }

            GameOverEvent?.Invoke(newHighscore);
        }

        /// <summary>
        /// A loss that would take the coins below zero loses the game at the end of the frame, once
        /// the answer that lost them is counted.
        /// </summary>
        public void ChangeVoidCoins(int value)
        {
            voidCoins += value;
            bool lostAllCoins = voidCoins < 0;
            if (lostAllCoins)
                voidCoins = 0;

            ChangedCoinsEvent?.Invoke(value);

            if (lostAllCoins)
                StartCoroutine(GameOverAtEndOfFrame());

            IEnumerator GameOverAtEndOfFrame()
            {
                yield return new WaitForEndOfFrame();
                GameOver();
            }
        }

        public bool CanPlayerPurchase(int cost) => voidCoins >= cost;

        public bool CanDrawCards() => cardsInHand.Count < maxCardsInHand;

        public void DrawRandomCard() => DrawSpecificCard(GlobalManager.Instance.Database.Cards.RandomFromList());

        public void DrawSpecificCard(Card card)
        {
            cardsInHand.Add(card);
            DrawCardEvent?.Invoke(card);
        }

        public void RemoveCard(Card card) => cardsInHand.Remove(card);

        /// <summary>
        /// Offers every card, and the pawns not unlocked yet.
        /// </summary>
        public void OpenItemShop(ITileBehaviour caller)
        {
            List<Pawn> lockedPawns = GlobalManager.Instance.Database.Pawns.FindAll(x => !pawns.Contains(x));
            OpenShopEvent?.Invoke(caller, GlobalManager.Instance.Database.Cards, lockedPawns);
        }

        public void AddPawn(Pawn pawn)
        {
            pawns.Add(pawn);
            SaveData();
        }

        public void RestartGame()
        {
            Time.timeScale = 1f;
            GlobalManager.Instance.ChangeScene("Game", 100);
        }

        public void PlayAudioClip(AudioClip clip)
        {
            GlobalManager.Instance.PlayAudioClip(clip);
        }
    }
}
