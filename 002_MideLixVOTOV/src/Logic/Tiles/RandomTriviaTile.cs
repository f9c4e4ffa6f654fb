/*
 * Tile that asks the trivia handler for a random question and passes itself along. OnLandedOn does
 * not resume board movement; that happens only when OnTileFinished is called.
 */
using UnityEngine;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    public class RandomTriviaTile : MonoBehaviour, ITileBehaviour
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
            triviaHandler.ShowNewRandomQuestion(this);
        }

        public void OnTileFinished()
        {
            //Start board movement again
            boardMaster.StartBoardMovement();
        }
    }
}
