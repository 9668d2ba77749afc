/*
 * Pairs a text label with a value element on one row of a GuiWindow and reports the value through
 * an OnSaveEvent. When an initial value exists, CreateAndAttach builds the label and either
 * read-only text or a text input holding that value. OnSave reads the input back, so it reports
 * edits only after CreateAndAttach has run. Before that, and for read-only rows, the initial value
 * is reported as given.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    class FieldRow
    {
        string m_label;
        GuiText m_labelElement;

        string m_initialEditValue;
        GuiBase m_editValueElement;

        OnSaveEvent m_onSaveEvent;

        bool m_isEditable;

        /// <summary>
        /// Rows built this way are editable.
        /// </summary>
        public FieldRow(string label, string initialEditValue, OnSaveEvent onSaveEvent)
        {
            m_label = label;
            m_initialEditValue = initialEditValue;
            m_onSaveEvent = onSaveEvent;
            m_isEditable = true;
        }

        public FieldRow(string label, string initialEditValue, OnSaveEvent onSaveEvent, bool isEditable)
        {
            m_label = label;
            m_initialEditValue = initialEditValue;
            m_onSaveEvent = onSaveEvent;
            m_isEditable = isEditable;
        }

        public void OnSave()
        {
            if (m_onSaveEvent != null)
            {
                String str = m_initialEditValue;
                // Only an editable row gets a GuiTextInput, so the cast matches what
                // CreateAndAttach created. With no initial value no element exists, and null is
                // passed on.
                if (m_editValueElement != null && m_isEditable)
                {
                    str = (m_editValueElement as GuiTextInput).GetString();
                }
                m_onSaveEvent.OnSave(str);
            }
        }

        public void CreateAndAttach(GuiWindow gw, int RowNumber)
        {
            // Rows are spaced 12 units apart: row 3 sits at Y 36, with the label at X 12 and the
            // value at X 112.
            int Y = RowNumber * 12;
            int X = 12;

            //label
            m_labelElement = new GuiText(m_label);
            m_labelElement.SetPosition(new Vector2(X, Y));

            //pretty much constants
            int editWidth = 300;
            int editHeight = 24;

            gw.AddChild(m_labelElement);
            if (m_initialEditValue != null)
            {
                //edit
                X += 100;
                if (!m_isEditable)
                {
                    m_editValueElement = new GuiText(m_initialEditValue);
                    m_editValueElement.SetPosition(new Vector2(X, Y));
                }
                else
                {
                    m_editValueElement = new GuiTextInput(new Vector2(X, Y), new Vector2(editWidth, editHeight));
                    (m_editValueElement as GuiTextInput).SetString(m_initialEditValue);
                }

                gw.AddChild(m_editValueElement);
            }

        }
    }
}
