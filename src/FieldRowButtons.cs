/*
 * Places a label and a row of image buttons, one per click event, on one row of a GuiWindow. The
 * 100-unit width is split evenly between the buttons, and each button takes the image at the same
 * index, so images needs at least as many entries as there are events.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    class FieldRowButtons
    {
        string m_label;
        GuiText m_labelElement;
        List<GuiButton> m_button;

        List<GuiButtonEvent> m_onClickEvent;
        int m_count;
        Texture2D[] m_images;

        public FieldRowButtons(string label, List<GuiButtonEvent> onclick, Texture2D[] images)
        {
            m_label = label;
            m_onClickEvent = onclick;
            m_count = 0;

            m_button = new List<GuiButton>();
            // Counts the events; m_count is the divisor for the button width.
            foreach (GuiButtonEvent gbe in m_onClickEvent)
            {
                m_count++;
            }

            m_images = images;
        }

        public void CreateAndAttach(GuiWindow gw, int RowNumber)
        {
            int Y = RowNumber * 12;
            int X = 12;

            //label
            m_labelElement = new GuiText(m_label);
            m_labelElement.SetPosition(new Vector2(X, Y));

            gw.AddChild(m_labelElement);

            //pretty much "constants"
            int buttonWidth = 100;
            int buttonHeight = 24;

            //edit
            X += 100;

            // Integer division: three events give 33 each, so buttons 31 wide start at X 112, 145
            // and 178. An empty event list throws DivideByZeroException here.
            buttonWidth /= m_count;
            int imageIndex = 0;
            GuiButton button;
            foreach (GuiButtonEvent gbe in m_onClickEvent)
            {
                button = new GuiButton(new Vector2(X, Y), 
                    new Vector2(buttonWidth - 2, buttonHeight), Color.White, m_images[imageIndex], gbe);
                m_button.Add(button);
                gw.AddChild(button);
                X += buttonWidth;
                imageIndex++;
            }
        }
    }
}
