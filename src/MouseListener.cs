using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    /// <summary>
    /// Interface for objects wishing to listen to the MouseManager. These objects will receive messages
    /// about the current state of the mouse.
    /// </summary>
    public interface MouseListener
    {

        /// <summary>
        /// This method is called when the MouseManager receives a left mouse button down.
        /// </summary>
        /// <param name="ms">The state of the mouse at the time of the event.</param>
        void OnLeftMouseDown( MouseState ms );

        /// <summary>
        /// This method is called when the MouseManager receives a left mouse button up event.
        /// </summary>
        /// <param name="ms">The state of the mouse at the time of the event.</param>
        void OnLeftMouseUp( MouseState ms );

        /// <summary>
        /// This method is called when the MouseManager receives a right mouse button down event.
        /// </summary>
        /// <param name="ms">The state of the mouse at the time of the event.</param>
        void OnRightMouseDown( MouseState ms );

        /// <summary>
        /// This method is called when the MouseManager receives a right mouse button up event.
        /// </summary>
        /// <param name="ms">The state of the mouse at the time of the event.</param>
        void OnRightMouseUp( MouseState ms );

        /// <summary>
        /// This method is called when the MouseManager receives a mouse motion event.
        /// </summary>
        /// <param name="ms">The state of the mouse at the time of the event.</param>
        void OnMouseMove( MouseState ms );
    }
}
