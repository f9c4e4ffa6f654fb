/*
 * States the GameManager can be in, covering menu, dice rolls, movement, trivia, shop and game
 * over.
 */
namespace MideLix.VOTOV.Singletons
{
    public enum GameState
    {
        MainMenu,
        RollDiceBoard,
        MovingOnTheBoard,
        Trivia,
        TriviaAnswered,
        RollDiceTile,
        DecidingDepth,
        ItemShop,
        GameOver
    }
}
