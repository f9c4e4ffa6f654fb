/*
 * Card behaviour that moves the player pawn to a tile from boardMaster.GetRandomTile and plays
 * teleporter particles; unlike MoveToStartCard, it does not call OnLandedOn on the destination.
 */
using System;
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Logic.Tiles;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Cards
{
    [Serializable]
    public class RandomTeleportCard : ICardBehaviour
    {
        public void UseCard(GameManager gM, Card card)
        {
            BoardMaster boardMaster = gM.boardMaster;
            //Get a random tile
            BoardTile targetTile = boardMaster.GetRandomTile();
            //Move player to it
            PlayerPawn player = boardMaster.playerPawn;
            player.MoveToTile(targetTile);
            player.PlayTeleporterParticles();
        }
    }
}
