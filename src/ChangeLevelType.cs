/*
 * Names the two levels a level change can target: current or parent.
 */
namespace ProjAlpha
{
    public enum ChangeLevelType
    {
        CurrentLevel,
        ParentLevel,
    }
}
