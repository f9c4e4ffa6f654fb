/*
 * Represents one board square. It links to the following tiles and collects the ITileBehaviour
 * components on the same object. On landing it runs those behaviours, or hands the turn straight
 * back to the board when there are none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    public class BoardTile: MonoBehaviour
    {
        [Header("Next Tiles")]
        [SerializeField] private List<BoardTile> nextTiles = new List<BoardTile>();

        private GameManager gameManager;
        private BoardMaster boardMaster;
        
        public List<ITileBehaviour> tileBehaviours = new List<ITileBehaviour>();

        public void Initialize(GameManager gM)
        {
            gameManager = gM;
            boardMaster = gM.boardMaster;

            // Rebuilds the list from the components on this object, and each one is initialized
            // with the same manager.
            tileBehaviours = GetComponents<ITileBehaviour>().ToList();

            foreach (var tileBehaviour in tileBehaviours)
            {
                tileBehaviour.Initialize(gM);
            }
        }

        public BoardTile GetNextTile()
        {
            // Only the first link is followed; the list must hold at least one tile, or the
            // indexer throws.
            return nextTiles[0];
        }

        public void OnLandedOn()
        {
            // A plain tile has nothing to run, so board movement continues at once.
            if (tileBehaviours.Count == 0)
            {
                boardMaster.StartBoardMovement();
                return;
            }
            
            foreach (var tileBehaviour in tileBehaviours)
            {
                tileBehaviour.OnLandedOn();
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (nextTiles.Count == 0) return;
            Gizmos.color = Color.yellow;
            foreach (var nextTile in nextTiles.Where(x => x != null))
            {
                Gizmos.DrawLine(transform.position, nextTile.transform.position);
            }
        }
    }
}
