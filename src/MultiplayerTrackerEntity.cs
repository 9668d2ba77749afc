/*
 * An entity that shows both players' scores as one line of text, written from the tracker when its
 * representation is set.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class MultiplayerTrackerEntity : Entity
    {
        private MultiplayerTracker m_info;

        public MultiplayerTrackerEntity(string name, MultiplayerTracker info)
            : base(name)
        {
            m_info = info;
        }

        /// <summary>
        /// The message is built only here, so score changes show only when a representation is set
        /// again; the representation must be a TextEntityRepresentation.
        /// </summary>
        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            base.setRepresentation(newRepresentation);
            ((TextEntityRepresentation)representation).setMessage("Player One: " + m_info.P1Score.ToString() + "             Player Two: " + m_info.P2Score.ToString());
        }
    }
}
