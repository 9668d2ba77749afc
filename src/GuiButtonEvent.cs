/*
 * Click actions for GUI buttons: the base OnClickEvent does nothing, and each subclass overrides
 * it to act on an object handed to its constructor. FieldGroupSave asks every row in a list to
 * save, while the three flip events read and rewrite the SpriteEffects of the entity's current
 * representation, either toggling one flip flag or clearing both.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ProjAlpha
{
    /// <summary>
    /// Subclasses keep their target from construction and override OnClickEvent; an instance of
    /// this base class does nothing when clicked.
    /// </summary>
    public class GuiButtonEvent
    {
        public virtual void OnClickEvent()
        {

        }
    }

    class FieldGroupSave : GuiButtonEvent
    {
        /// <summary>
        /// Held by reference, so rows added to or removed from the caller's list before a click are
        /// the ones that get saved.
        /// </summary>
        protected List<FieldRow> m_fieldRows;

        public FieldGroupSave(List<FieldRow> fieldRows)
        {
            m_fieldRows = fieldRows;
        }

        public override void OnClickEvent()
        {
            foreach (FieldRow f in m_fieldRows)
            {
                f.OnSave();
            }
        }
    }

    class FlipHorizontallyEvent : GuiButtonEvent
    {
        protected Entity m_entity;

        public FlipHorizontallyEvent(Entity e)
        {
            m_entity = e;
        }

        public override void OnClickEvent()
        {
            SpriteEffects e = m_entity.getRepresentation().GetFlipEffect();
            // Tests only the horizontal bit and inverts it, leaving any vertical flip in place:
            // FlipHorizontally|FlipVertically becomes FlipVertically, and None becomes
            // FlipHorizontally.
            if (SpriteEffects.FlipHorizontally == (e & SpriteEffects.FlipHorizontally))
            {
                e = e & ~SpriteEffects.FlipHorizontally;
            }
            else
            {
                e |= SpriteEffects.FlipHorizontally;
            }
            m_entity.getRepresentation().SetFlipEffect(e);
        }
    }

    class FlipNoneEvent : GuiButtonEvent
    {
        protected Entity m_entity;

        public FlipNoneEvent(Entity e)
        {
            m_entity = e;
        }

        public override void OnClickEvent()
        {
            m_entity.getRepresentation().SetFlipEffect(SpriteEffects.None);
        }
    }

    class FlipVerticallyEvent : GuiButtonEvent
    {
        protected Entity m_entity;

        public FlipVerticallyEvent(Entity e)
        {
            m_entity = e;
        }

        public override void OnClickEvent()
        {
            SpriteEffects e = m_entity.getRepresentation().GetFlipEffect();
            // Same toggle as the horizontal event but on the vertical bit, so a horizontal flip
            // survives.
            if (SpriteEffects.FlipVertically == (e & SpriteEffects.FlipVertically))
            {
                e = e & ~SpriteEffects.FlipVertically;
            }
            else
            {
                e |= SpriteEffects.FlipVertically;
            }
            m_entity.getRepresentation().SetFlipEffect(e);
        }
    }
}
