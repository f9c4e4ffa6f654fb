using UnityEngine;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    /// <summary>
    /// Tile that opens a question from the assigned category when landed on.
    /// </summary>
    public class CategoryTriviaTile : MonoBehaviour, ITileBehaviour
    {
        public Category triviaCategory;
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
            //1 - Get a trivia question from the current category 
            //2 - Open the trivia menu with that question
            triviaHandler.ShowNewCategoryQuestion(this, triviaCategory);
        }

        /// <summary>
        /// Called by the trivia handler after the question closes, not by this tile.
        /// </summary>
        public void OnTileFinished()
        {
            //Start board movement again
            boardMaster.StartBoardMovement();
        }
    }
}
