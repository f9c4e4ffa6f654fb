/*
 * Card behaviour that moves the player pawn to the board's starting tile, runs that tile's landing
 * logic, then plays the teleporter particles.
 */
using System;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Cards
{
    [Serializable]
    public class MoveToStartCard : ICardBehaviour
    {
        public void UseCard(GameManager gM, Card card)
        {
            BoardMaster boardMaster = gM.boardMaster;

            PlayerPawn player = boardMaster.playerPawn;
            Tiles.BoardTile targetTile = boardMaster.startingTile;

            player.MoveToTile(targetTile);
            // Calling OnLandedOn here applies the start tile's own effect after the move.
            targetTile.OnLandedOn();
            player.PlayTeleporterParticles();
        }
    }
}
