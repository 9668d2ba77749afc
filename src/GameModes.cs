/*
 * Distinguishes the two game modes: Single and Multi.
 */
using System;

namespace ProjAlpha
{
    public enum GameModes
    {
        Single,
        Multi
    }
}
