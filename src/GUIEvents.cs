using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    /// <summary>
    /// A somewhat Unreal style event implementation (container objects for methods we will call sometimes)
    /// One shot events that can be configured during initialization whose sole purpose is to encapsulate
    /// method calls. 
    /// 
    /// Typically used for remote procedure calls where the events are only produced during runtime.
    /// </summary>
    public class GuiEvent
    {
        public virtual void Update()
        {

        }
    }

    class GuiEvent_OnMouseMoveGridHighlight : GuiEvent
    {
        protected LevelEditorGrid m_grid;
        protected MouseState m_state;

        public GuiEvent_OnMouseMoveGridHighlight(LevelEditorGrid grid)
        {
            m_grid = grid;
        }

        public virtual void SetMouseState(MouseState state)
        {
            m_state = state;
        }

        public override void Update()
        {
            m_grid.OnMouseMove(m_state);
        }
        
    }

    class GuiEvent_OnMouseLeftClickGridAdd : GuiEvent
    {
        protected LevelEditorGrid m_grid;
        protected MouseState m_state;

        public GuiEvent_OnMouseLeftClickGridAdd(LevelEditorGrid grid)
        {
            m_grid = grid;
        }

        public virtual void SetMouseState(MouseState state)
        {
            m_state = state;
        }

        public override void Update()
        {
            m_grid.OnCreateItem(m_state);
        }

    }

    class GuiEvent_OnMouseRightClickGridRemove : GuiEvent
    {
        protected LevelEditorGrid m_grid;
        protected MouseState m_state;

        public GuiEvent_OnMouseRightClickGridRemove(LevelEditorGrid grid)
        {
            m_grid = grid;
        }

        public virtual void SetMouseState(MouseState state)
        {
            m_state = state;
        }

        public override void Update()
        {
            m_grid.OnRemoveItem(m_state);
        }

    }
  

    class OnSaveEvent
    {
        public OnSaveEvent()
        {

        }

        public virtual void OnSave(string value)
        {

        }
    }
}
