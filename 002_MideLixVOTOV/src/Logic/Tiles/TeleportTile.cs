using System.Collections.Generic;
using UnityEngine;
using MideLix.VOTOV.Helpers;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    /// <summary>
    /// Tile that moves the pawn either to a fixed target or to another random teleporter.
    /// </summary>
    public class TeleportTile : MonoBehaviour, ITileBehaviour
    {
        [Header("Audio")]
        [SerializeField] AudioClip clip;

        [Header("Teleporter")]
        [SerializeField] bool teleportToTargetTile;
        [SerializeField] BoardTile targetTile;


        GameManager gameManager;
        BoardMaster boardMaster;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;
        }

        public void OnLandedOn()
        {
            //Get player pawn
            PlayerPawn playerPawn = boardMaster.playerPawn;

            // Fixed target mode skips the random search entirely; targetTile must be set or the
            // move has no destination.
            if (teleportToTargetTile)
            {
                //Move to target tile
                playerPawn.MoveToTile(targetTile);
                //Play teleporter animation
                playerPawn.PlayTeleporterParticles();
                //Play audio
                if (clip) gameManager.PlayAudioClip(clip);

                //Finish off the tile behaviour
                OnTileFinished();
                return;
            }

            //Get all the teleporter tiles
            List<BoardTile> teleporterTiles = boardMaster.GetTeleporterTiles();

            //If none exist
            if (teleporterTiles.Count == 0)
            {
                //Finish off behaviour
                OnTileFinished();
                return;
            }

            //If there are any 
            //Remove this one from it
            teleporterTiles.Remove(GetComponent<BoardTile>());
            //Pick one randomly
            BoardTile targetTeleporter = teleporterTiles.RandomFromList();
            // Null means this was the only teleporter, since RandomFromList returns default on an
            // empty list.
            if (targetTeleporter == null)
            {
                //Finish off behaviour
                OnTileFinished();
                return;
            }

            //Move to that one
            playerPawn.MoveToTile(targetTeleporter);
            //Play teleporter animation
            playerPawn.PlayTeleporterParticles();
            //Play audio
            if (clip) gameManager.PlayAudioClip(clip);
            //Finish off the tile behaviour
            OnTileFinished();
        }

        public void OnTileFinished()
        {
            //Start board movement again
            boardMaster.StartBoardMovement();
        }

        /// <summary>
        /// Draws the fixed teleport link in the editor only when that mode is on and a target is
        /// set.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (teleportToTargetTile == false || targetTile == null)
                return;

            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, targetTile.transform.position);
        }
    }
}
