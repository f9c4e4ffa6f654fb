using System.Collections;
using UnityEngine;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    /// <summary>
    /// Tile that asks for an extra dice roll and raises the combo by the rolled value.
    /// </summary>
    public class ComboUpTile : MonoBehaviour, ITileBehaviour
    {
        GameManager gameManager;
        BoardMaster boardMaster;
        TriviaHandler triviaHandler;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;
            triviaHandler = gM.triviaHandler;
        }

        public void OnLandedOn()
        {
            //Create an event to catch the dice roll value well. 
            boardMaster.CallOnDiceRoll += IncreaseComboByValue;
            //Tell the boardmaster to start the tile dice roll sequence (roll the dice while displaying text)
            boardMaster.StartTileRollTheDice("Tap to Roll the Dice and Up Your Combo!");
            //Will call IncreaseComboByValue when the dice finish rolling
        }

        /// <summary>
        /// Runs once per landing; if the unsubscribe were dropped, later rolls anywhere would keep
        /// raising the combo.
        /// </summary>
        public void IncreaseComboByValue(int diceValue)
        {
            //Remove the event so the tile can be used again later 
            //and so it does not mess with other systems
            boardMaster.CallOnDiceRoll -= IncreaseComboByValue;
            //Increase the combo by the dice roll
            triviaHandler.IncreaseCombo(diceValue);
            //Finish tile behaviour
            OnTileFinished();
        }

        public void OnTileFinished()
        {
            StartCoroutine(StartRollingSequence());
        }

        /// <summary>
        /// The one second pause lets the combo change be seen before the board moves again.
        /// </summary>
        IEnumerator StartRollingSequence()
        {
            yield return new WaitForSeconds(1);
            //Start board movement again
            boardMaster.StartBoardMovement();
        }
    }
}
