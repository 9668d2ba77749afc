/*
 * Places a label and a button without an image on one row of a GuiWindow, with the same 12-unit
 * row spacing as FieldRow. The 100 by 24 button starts 100 units right of the label and calls the
 * event given at construction when clicked.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    class FieldRowButton
    {
        string m_label;
        GuiText m_labelElement;
        GuiButton m_button;

        GuiButtonEvent m_onClickEvent;

        public FieldRowButton(string label, GuiButtonEvent onclick)
        {
            m_label = label;
            m_onClickEvent = onclick;
        }

        public void CreateAndAttach(GuiWindow gw, int RowNumber)
        {
            int Y = RowNumber * 12;
            int X = 12;

            //label
            m_labelElement = new GuiText(m_label);
            m_labelElement.SetPosition(new Vector2(X, Y));

            //pretty much constants
            int buttonWidth = 100;
            int buttonHeight = 24;

            //edit
            X += 100;

            m_button = new GuiButton(new Vector2(X, Y), new Vector2(buttonWidth, buttonHeight), Color.White, null, m_onClickEvent);

            gw.AddChild(m_labelElement);
            gw.AddChild(m_button);
        }
    }
}
