/*
 * Tile that resets the trivia combo when landed on and then resumes board movement at once.
 * Initialize must run first, because it caches the board master and trivia handler from the
 * GameManager.
 */
using UnityEngine;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    public class ComboResetTile : MonoBehaviour, ITileBehaviour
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
            //Reset the combo
            triviaHandler.ResetCombo();
            OnTileFinished();
        }

        public void OnTileFinished()
        {
            //Start board movement again
            boardMaster.StartBoardMovement();
        }
    }
}
