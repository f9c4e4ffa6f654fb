/*
 * Contract for a card effect, given the GameManager and the card being used.
 */
using MideLix.VOTOV.Data;
using MideLix.VOTOV.Singletons;

namespace MideLix.VOTOV.Logic.Cards
{
    public interface ICardBehaviour
    {
        void UseCard(GameManager gM, Card card);
    }
}
