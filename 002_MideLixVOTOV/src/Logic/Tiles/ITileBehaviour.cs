/*
 * Tile lifecycle: set up with the GameManager, react to landing, then finish.
 */
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Tiles
{
    public interface ITileBehaviour
    {
        void Initialize(GameManager gM);
		void OnLandedOn();
		void OnTileFinished();
	}
}
