namespace ProjAlpha
{
    /// <summary>
    /// Called whenever the level changes.
    /// </summary>
    interface LevelChangeListener
    {

        void OnLevelChange();

    }
}
