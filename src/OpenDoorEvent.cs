namespace ProjAlpha
{
    /// <summary>
    /// This class handles the event of opening a single door
    /// </summary>
    public class OpenDoorEvent : EventBase
    {
        //Stores the entity to be added to the entity manager
        Entity m_door;

        //Stores the representation for the entity to bne added to the representation manager
        EntityRepresentation m_rep;

        /// <summary>
        /// Constructor for the OpenDoor class
        /// </summary>
        /// <param name="door">Door entity to be added to the Entity manager</param>
        /// <param name="rep">Representation of the door to be added to the Representation manager</param>
        public OpenDoorEvent(Entity door, EntityRepresentation rep)
        {
            m_door = door;
            m_rep = rep;
        }

        /// <summary>
        /// This method defines what happens to create the door when the event is activated
        /// </summary>
        public override void OnEvent()
        {
            // The door entity is always added; the representation is optional and is added only
            // when it is not null.
            Singletons.Instance.EntityManager.addEntity(m_door);
            if (m_rep != null)
            {
                Singletons.Instance.RepresentationManager.addRepresentation(m_rep);
            }
        }
    }
}
