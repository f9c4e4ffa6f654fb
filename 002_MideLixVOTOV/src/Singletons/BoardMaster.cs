/*
 * Spawns the player pawn, initializes the board tiles and runs dice rolls that either move the
 * pawn or serve a tile's own roll. StartBoardMovement subscribes the pawn's MoveBetweenTiles to
 * CallOnDiceRoll and raises StartDiceRollEvent. RollTheDice or ForceDiceValue then announce the
 * value through CallOnDiceRoll and afterwards EndDiceRollEvent. Initialize must run first, because
 * it stores the GameManager and camera references that the other methods use.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MideLix.VOTOV.Logic;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Helpers;

namespace MideLix.VOTOV.Singletons
{
    public class BoardMaster : MonoBehaviour
    {
        [Header("Player Pawn")]
        [SerializeField] private GameObject playerPawnPrefab;
        public PlayerPawn playerPawn;
        /// <summary>
        /// Set by StartBoardMovement and cleared by the next roll, so repeated start requests in
        /// between are ignored.
        /// </summary>
        private bool movementOngoing = false;

        [SerializeField] private List<BoardTile> boardTiles = new List<BoardTile>();
        [Header("Board")]
        public BoardTile startingTile;
        [SerializeField] private int maxDiceRollValue;
        private GameManager gameManager;
        private CameraController cameraController;

        public delegate void StartDiceRollEventHandler(string message);
        public event StartDiceRollEventHandler StartDiceRollEvent;
        public delegate void EndDiceRollEventHandler();
        public event EndDiceRollEventHandler EndDiceRollEvent;
        
        public delegate void CallOnDiceRollEventHandler(int value);
        public event CallOnDiceRollEventHandler CallOnDiceRoll;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            cameraController = gM.cameraController;
            SpawnPlayerPawn();

            foreach (BoardTile tile in boardTiles)
            {
                tile.Initialize(gameManager);
            }
        }

        public void SpawnPlayerPawn()
        {
            // The prefab must carry a PlayerPawn component; the new pawn is placed on startingTile
            // and becomes the camera's follow target.
            playerPawn = Instantiate(playerPawnPrefab).GetComponent<PlayerPawn>();
            playerPawn.Initialize(gameManager);

            playerPawn.MoveToTile(startingTile);
            cameraController.AssignTarget(playerPawn.transform);
        }

        public void StartBoardMovement()
        {
            if (movementOngoing) return;
            movementOngoing = true;

            gameManager.GameState = GameState.RollDiceBoard;
            CallOnDiceRoll += playerPawn.MoveBetweenTiles;
            StartRollTheDice("Tap to Roll the Dice and Move!");
        }

        public void StartTileRollTheDice(string message)
        {
            gameManager.GameState = GameState.RollDiceTile;
            StartRollTheDice(message);
        }

        public void StartRollTheDice(string message)
        {
            playerPawn.HideDice();
            playerPawn.ShowDice();

            StartDiceRollEvent?.Invoke(message);
        }

        public void RollTheDice()
        {
            if (movementOngoing) { movementOngoing = false; }
            
            // Random.Range with ints excludes its upper bound, so the added 1 makes
            // maxDiceRollValue reachable: with 6 the result is 1 to 6.
            int diceValue = UnityEngine.Random.Range(1, maxDiceRollValue + 1);

            playerPawn.DiceSound();
            playerPawn.UpdateDiceValue(diceValue);

            // Listeners get the value before EndDiceRollEvent fires, so movement or tile handlers
            // react first.
            CallOnDiceRoll?.Invoke(diceValue);
            EndDiceRollEvent?.Invoke();
        }

        /// <summary>
        /// Makes the same announcement as RollTheDice, but with a value chosen by the caller
        /// instead of a random one.
        /// </summary>
        public void ForceDiceValue(int value)
        {
            if (movementOngoing) { movementOngoing = false; }

            playerPawn.DiceSound();
            playerPawn.UpdateDiceValue(value);

            CallOnDiceRoll?.Invoke(value);
            EndDiceRollEvent?.Invoke();
        }

        public BoardTile GetRandomTile()
        {
            // Leaves out the tile the pawn stands on, so the pick is a different tile.
            return boardTiles.FindAll(x => x != playerPawn.currentTile).RandomFromList();
        }

        public List<BoardTile> GetTeleporterTiles()
        {
            // A tile counts as a teleporter when it carries a TeleportTile component; a missing
            // component converts to false.
            return boardTiles.FindAll(x => x.GetComponent<TeleportTile>());
        }
    }
}
