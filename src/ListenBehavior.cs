namespace ProjAlpha
{
    /// <summary>
    /// Behaviors for EntityListener take an action on an entity that owns them. An EntityListenerEvent will dispatch
    /// the OnActivate event when it is triggered.
    /// </summary>
    public interface ListenBehavior
    {
        /// <summary>
        /// This method defines the action the behavior will take on OnActivate
        /// </summary>
        void OnActivate();

        /// <summary>
        /// This method defines the action the behavior will take on deactivation
        /// </summary>
        void OnDeactivate();

        /// <summary>
        /// Setter method for trigger name
        /// </summary>
        /// <param name="name">The new trigger name</param>
        void SetTriggerToListenTo(string name);

        /// <summary>
        /// Getter method to retreive the trigger name
        /// </summary>
        /// <returns></returns>
        string GetTriggerName();

    }
}
