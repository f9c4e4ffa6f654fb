/*
 * Moves the board piece along the tile chain after a dice roll and runs the dice display and
 * sounds around it. Initialize caches the manager, board and components, and must run before any
 * other call. MoveBetweenTiles steps one tile at a time in a coroutine, counts the dice face down
 * through UpdateDiceValue, and hands off to the landing tile when the steps run out. MoveToTile is
 * the one place that changes currentTile and the world position.
 */
using System.Collections;
using UnityEngine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic
{
    public class PlayerPawn : MonoBehaviour
    {
        /// <summary>
        /// Hashed once, so the animator triggers skip a string lookup on every call.
        /// </summary>
        private static readonly int idleAnimatorParam = Animator.StringToHash("Idle");
        private static readonly int hitAnimatorParam = Animator.StringToHash("Hit");

        [Header("Tiles")] public BoardTile currentTile;
        public int tilesTraveled;
        
        public Pawn equippedPawn;

        [SerializeField] private AudioClip pawnUpClip;
        [SerializeField] private AudioClip pawnDownClip;

        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private SpriteRenderer shadowRenderer;
        [SerializeField] private GameObject teleporterParticles;

        [SerializeField] private GameObject dice;
        private Animator diceAnimator;
        [SerializeField] private SpriteRenderer diceRoll;
        [SerializeField] private Sprite[] diceNumbers;
        [SerializeField] private AudioClip diceRollClip;

        private Animator animator;
        private AudioSource audioSource;

        private GameManager gameManager;
        private BoardMaster boardMaster;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;
            
            animator = GetComponent<Animator>();
            audioSource = GetComponent<AudioSource>();

            diceAnimator = dice.GetComponent<Animator>();

            dice.SetActive(false);
        }

        public void MoveBetweenTiles(int movement)
        {
            gameManager.GameState = GameState.MovingOnTheBoard;
            // Removes itself from the roll event so that one roll starts only one walk; it has to
            // be subscribed again before the next roll.
            boardMaster.CallOnDiceRoll -= MoveBetweenTiles;
            StartCoroutine(Movement());

            IEnumerator Movement()
            {
                yield return new WaitForSeconds(0.75f);
                // Each step stops early if another system changed the game state, and the landing
                // call is then skipped. Otherwise it plays the hop sounds, advances one tile and
                // shows the remaining count. With a roll of 3 the dice shows 2, then 1, and is
                // hidden at 0.
                while (movement > 0)
                {
                    if (gameManager.GameState != GameState.MovingOnTheBoard) yield break;
                    audioSource.PlayOneShot(pawnUpClip);
                    yield return new WaitForSeconds(0.1f);
                    audioSource.PlayOneShot(pawnDownClip);
                    tilesTraveled++;
                    var nextTile = currentTile.GetNextTile();
                    UpdateDiceValue(--movement);
                    MoveToTile(nextTile);
                    // Passing the start tile counts only when steps remain, so landing exactly on
                    // it goes through OnLandedOn instead.
                    if(movement > 0 && nextTile.GetComponent<StartTile>())
                        nextTile.GetComponent<StartTile>().PassedOnStart();
                    yield return new WaitForSeconds(0.4f);
                }

                currentTile.OnLandedOn();
            }
        }

        public void ShowDice()
        {
            // Plays the clip already assigned to the AudioSource; DiceSound stops it.
            audioSource.Play();
            dice.SetActive(true);
        }

        public void DiceSound()
        {
            animator.SetTrigger(hitAnimatorParam);
            audioSource.Stop();
            audioSource.PlayOneShot(diceRollClip);
        }

        public void UpdateDiceValue(int value)
        {
            gameManager.GameState = GameState.MovingOnTheBoard;
            diceAnimator.SetTrigger(idleAnimatorParam);

            // Zero means no steps are left, so the dice is hidden rather than indexing the sprite
            // array.
            if (value == 0)
            {
                HideDice();
                return;
            }

            // Face value v uses element v - 1, so the array holds faces from 1 upward and value
            // must not exceed its length.
            diceRoll.sprite = diceNumbers[value - 1];
        }

        public void HideDice()
        {
            dice.SetActive(false);
        }
        
        public void EquipPawn(Pawn pawn)
        {
            equippedPawn = pawn;
            spriteRenderer.sprite = pawn.pawnSprite;
            shadowRenderer.sprite = pawn.pawnShadow;
        }

        public void MoveToTile(BoardTile tile)
        {
            // Faces the sprite left when the target lies left of the piece. This is skipped on the
            // first placement, when there is no previous tile.
            if (currentTile != null) spriteRenderer.flipX = tile.transform.position.x < transform.position.x;
            currentTile = tile; 
            transform.position = currentTile.transform.position - new Vector3(0, 0.1f, 0);
        }

        public void PlayTeleporterParticles()
        {
            // Deactivating first lets the particles replay even when they are still active from an
            // earlier teleport.
            if (teleporterParticles.activeInHierarchy) teleporterParticles.SetActive(false);
            teleporterParticles.SetActive(true);
        }
    }
}
