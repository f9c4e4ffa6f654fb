using System.Collections;
using UnityEngine;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    /// <summary>
    /// Tile that rolls a die and awards that value times coinMultiplier in V-Coins.
    /// </summary>
    public class FreeCoinsTile : MonoBehaviour, ITileBehaviour
    {
        [Header("Audio")]
        [SerializeField] AudioClip clip;
        [Header("Tile")]
        public int coinMultiplier;

        GameManager gameManager;
        BoardMaster boardMaster;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;
        }

        public void OnLandedOn()
        {
            //Create an event to catch the dice roll value well. 
            boardMaster.CallOnDiceRoll += GetCoinsOfValue;
            //Tell the boardmaster to start the tile dice roll sequence (roll the dice while displaying text)
            boardMaster.StartTileRollTheDice($"Tap to Roll the Dice for times {coinMultiplier} V-Coins!");
            //Will call GetCoinsOfValue when the dice finish rolling
        }

        public void GetCoinsOfValue(int diceValue)
        {
            //Remove the event so the tile can be used again later 
            //and so it does not mess with other systems
            boardMaster.CallOnDiceRoll -= GetCoinsOfValue;
            //Calculate the V-Coins
            int vCoins = diceValue * coinMultiplier;
            gameManager.ChangeVoidCoins(vCoins);
            //Play audio
            if (clip) gameManager.PlayAudioClip(clip);

            //Finish tile behaviour
            OnTileFinished();
        }

        public void OnTileFinished()
        {
            StartCoroutine(StartRollingSequence());
        }

        /// <summary>
        /// One second pause so the coin gain and audio register before movement resumes.
        /// </summary>
        IEnumerator StartRollingSequence()
        {
            yield return new WaitForSeconds(1);
            //Start board movement again
            boardMaster.StartBoardMovement();
        }
    }
}
