/*
 * The seven states the game can be in, from Intro to DisconnectedController.
 */
namespace ProjAlpha
{
    public enum GameStates
    {
        Intro,
        RunningGame,
        WaitForDecision,
        Paused,
        Credits,
        Loading,
        DisconnectedController
    }
}
