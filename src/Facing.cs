/*
 * The four directions something can face: up, down, left, right.
 */
namespace ProjAlpha
{
    public enum Facing
    {
        Up,
        Down,
        Left,
        Right
    }
}
