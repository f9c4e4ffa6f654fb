/*
 * Tile that reports to GameManager.PassedOnStart when landed on and then resumes board movement.
 * PassedOnStart is public, so callers can report a pass without restarting movement.
 */
using UnityEngine;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    public class StartTile : MonoBehaviour, ITileBehaviour
    {
        GameManager gameManager;
        BoardMaster boardMaster;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;
        }

        public void PassedOnStart()
        {
            gameManager.PassedOnStart();
        }

        public void OnLandedOn()
        {
            PassedOnStart();
            OnTileFinished();
        }

        public void OnTileFinished()
        {
            //Start board movement again
            boardMaster.StartBoardMovement();
        }
    }
}
