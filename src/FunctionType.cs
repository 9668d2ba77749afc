namespace ProjAlpha
{
    /// <summary>
    /// The power numbers that levels, unlockers and lockers use.
    /// </summary>
    public enum FunctionType
    {
        CONTROLLER = 1,
        MACROWAVER = 2,
        ROBOBUDDY = 3
    }
}
