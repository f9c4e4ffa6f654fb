/*
 * Tile that draws one random card when GameManager.CanDrawCards allows it, plays an optional clip
 * and resumes board movement straight away. Initialize must run before OnLandedOn.
 */
using UnityEngine;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    public class FreeItemTile : MonoBehaviour, ITileBehaviour
    {
        [Header("Audio")]
        [SerializeField] AudioClip clip;

        GameManager gameManager;
        BoardMaster boardMaster;


        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;
        }

        public void OnLandedOn()
        {
            if (gameManager.CanDrawCards())
                gameManager.DrawRandomCard();

            //Play audio
            if (clip) gameManager.PlayAudioClip(clip);

            OnTileFinished();
        }

        public void OnTileFinished()
        {
            //Start board movement again
            boardMaster.StartBoardMovement();
        }
    }
}
