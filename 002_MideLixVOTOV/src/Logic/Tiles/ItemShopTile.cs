/*
 * Tile that switches GameState to ItemShop, starts the trivia music track and opens the item shop,
 * passing itself to GameManager.OpenItemShop.
 */
using UnityEngine;
using MideLix.VOTOV.Singletons;
using MideLix.VOTOV.UI;

namespace MideLix.VOTOV.Logic.Tiles
{ 
public class ItemShopTile : MonoBehaviour, ITileBehaviour
    {
        GameManager gameManager;
        BoardMaster boardMaster;
        AudioSpeaker audioSpeaker;

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;
            audioSpeaker = gM.audioSpeaker;
        }

        public void OnLandedOn()
        {
            //Change gamestate
            gameManager.GameState = GameState.ItemShop;
            //Play shop music
            audioSpeaker.PlayTriviaMusic();
            //Open item shop
            gameManager.OpenItemShop(this);
        }

        /// <summary>
        /// Switches back to the main music and resumes board movement; GameState is not changed
        /// here, which leaves it to StartBoardMovement or other code.
        /// </summary>
        public void OnTileFinished()
        {
            //Change back to base game state 
            audioSpeaker.PlayMainMusic();
            boardMaster.StartBoardMovement();
        }
    }
}
