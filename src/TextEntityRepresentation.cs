using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    /// <summary>
    /// This class is used to render text at desired points in the world. It
    /// can optionally contain an icon to be rendered left of the text.
    /// </summary>
    public class TextEntityRepresentation : EntityRepresentation
    {
        private SpriteFont myFont;
        private String message;
        private Texture2D icon;
        private Rectangle iconRenderRect;


        /// <summary>
        /// Creates a new TextEntitytRepresentation that uses the passed in Spritefont
        /// </summary>
        /// <param name="fontToUse">The font that this Representation will render Strings in.</param>
        public TextEntityRepresentation(SpriteFont fontToUse)
        {
            this.myFont = fontToUse;
            this.message = "";
        }

        /// <summary>
        /// Creates a new TextEntityRepresentation that uses the passed in Spritefont and
        /// Texture 2D
        /// </summary>
        /// <param name="fontToUse">The Spritefont for this Representation to use</param>
        /// <param name="icon">The icon to render left of the string</param>
        public TextEntityRepresentation(SpriteFont fontToUse, Texture2D icon)
        {
            this.myFont = fontToUse;
            this.message = "";
            setIcon(icon);
        }

        /// <summary>
        /// Changes the message that is rendered.
        /// </summary>
        /// <param name="newMessage"></param>
        public void setMessage(String newMessage) {
            this.message = newMessage;
        }

        public void setIcon(Texture2D newTex) {
            this.icon = newTex;
            // Places the icon left of the text point, its width plus a 5 pixel gap away: a 16-wide
            // icon at X 100 starts at X 79. Throws if newTex is null, because icon.Width is read.
            this.iconRenderRect = new Rectangle(Convert.ToInt32(this.m_point.X - this.icon.Width) - 5, 
                                                Convert.ToInt32(this.m_point.Y),
                                                this.icon.Width, this.icon.Height);
        }

        /// <summary>
        /// The icon rectangle is rebuilt after every move so it stays next to the text; with no
        /// icon it becomes an empty rectangle.
        /// </summary>
        public override void setCenter(Vector2 newPoint) {
            base.setCenter(newPoint);
            if (this.icon != null)
            {
                this.iconRenderRect = new Rectangle(Convert.ToInt32(this.m_point.X - this.icon.Width) - 5,
                                                        Convert.ToInt32(this.m_point.Y),
                                                        this.icon.Width, this.icon.Height);
            }
            else {
                this.iconRenderRect = new Rectangle();
            }
        }

        public override void setPoint(Vector2 newPoint) {
            base.setPoint(newPoint);
            if (this.icon != null)
            {
                this.iconRenderRect = new Rectangle(Convert.ToInt32(this.m_point.X - this.icon.Width) - 5,
                                                        Convert.ToInt32(this.m_point.Y),
                                                        this.icon.Width, this.icon.Height);
            }
            else {
                this.iconRenderRect = new Rectangle();
            }
            
        }

        /// <summary>
        /// Implementation of update frame. This doesn't need to doo anything so it's just empty
        /// </summary>
        public override void updateFrame()
        {

        }

        /// <summary>
        /// Renders the passed in message to the screen at the desired location.
        /// </summary>
        /// <param name="drawSurface">The SpriteBatch to render to.</param>
        public override void render(SpriteBatch drawSurface)
        {

            // Nothing is drawn without a font. The icon is drawn before the text so the text
            // appears on top.
            if (this.myFont != null)
            {
                if (this.icon != null)
                {
                    drawSurface.Draw(this.icon, this.iconRenderRect, Color.White);
                    drawSurface.DrawString(this.myFont, this.message, this.m_point, Color.White);
                }
                else
                {
                    drawSurface.DrawString(this.myFont, this.message, this.m_point, Color.White);
                }

            }

        }
    }
}
