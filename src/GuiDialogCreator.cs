/*
 * Creates the dialog window, hidden at first, and hands it to the manager both as a GUI element
 * and as its dialog window.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    class GuiDialogCreator
    {
        public const int topAndBottomMargin = 10;

        public static void Create(GuiManager manager, Game1 g)
        {
            // Width is 720 minus the margin on both sides, so 700 px starting at x 10; y and
            // height are both 360.
            int dialogWidth = 720 - topAndBottomMargin * 2;
            int dialogHeight = 360;

            GuiWindow dialogWindow = new GuiWindow(
                new Vector2(topAndBottomMargin, dialogHeight),
                new Vector2(dialogWidth, dialogHeight),
                Color.White,
                null);

            dialogWindow.SetIsVisible(false);

            manager.AddGuiElement(dialogWindow);
            manager.SetDialogWindow(dialogWindow);
        }
    }
}
