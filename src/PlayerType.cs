using System;

namespace ProjAlpha
{
    /// <summary>
    /// An enum for keeping track of different player types.
    /// </summary>
    public enum PlayerType
    {
        /// <summary>
        /// Single is for a one-player game; First and Second name the two players.
        /// </summary>
        Single, First, Second
    }
}
