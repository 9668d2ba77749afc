/*
 * Shows a list of images one at a time through the game's GUI manager. Each image scrolls
 * vertically until its edge meets the screen edge, and then an advance prompt is shown. Start adds
 * the first image, Update scrolls the current one each frame, and OnNextFrame swaps to the next
 * image and hides the prompt. IsDone turns true once the index passes the end. With the direction
 * "up" an image moves down from a bottom-aligned start to Y 0; any other value moves it up until
 * its bottom meets the screen bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    public class CutScene
    {
        /// <summary>
        /// Multiplies elapsed milliseconds to give the pixel step for each move.
        /// </summary>
        private int scrollSpeed;
        private string scrollDir;
        private List<GuiTexture> m_cutSceneScreens;
        private int currentGameScreen;
        /// <summary>
        /// startDelay counts the first 60 scrolling calls; delay then skips one more call. Neither
        /// is reset in OnNextFrame, so the wait happens once per cutscene.
        /// </summary>
        private int delay;
        private int startDelay;

        private Game1 m_game;
        private GuiTexture lastAddedScreen;
        private GuiTexture prompt;

        private bool upScroll = true;

        public CutScene(List<Texture2D> screens, bool isCreatingRightAway)
        {
            m_game = Singletons.Instance.Game;
            scrollDir = Singletons.Instance.Game.GetCurrentLevel().GetScrollDir();
            scrollSpeed = Singletons.Instance.Globals.EndScreenScrollSpeed;
            m_cutSceneScreens = new List<GuiTexture>();
            foreach (Texture2D screen in screens)
            {
                // Screens are centered horizontally here, and later positions keep that X.
                Vector2 pos = new Vector2((m_game.GetScreenDimensions().X/2)-(screen.Width/2), 0);
                m_cutSceneScreens.Add(new GuiTexture(screen, pos, new Vector2(screen.Width, screen.Height)));
            }

            #region creating the prompt in the right position
            Texture2D promptTexture = m_game.GetContent().Load<Texture2D>("gui\\advCutscene_xbox");
            // Puts the prompt at the top of the screen rectangle, with its right edge 45 pixels in
            // from the right side.
            prompt = new GuiTexture(promptTexture, new Vector2(m_game.GetScreenRect().X + m_game.GetScreenRect().Width - (promptTexture.Width + 45), m_game.GetScreenRect().Y), new Vector2(promptTexture.Width, promptTexture.Height));
            #endregion

            if (isCreatingRightAway)
            {
                Start();
            }
        }

        public void Start()
        {
            currentGameScreen = 0;
            // Start needs at least one image, and it resets the index to 0.
            m_game.GetGuiManager().AddGuiElement(m_cutSceneScreens[currentGameScreen]);
            lastAddedScreen = m_cutSceneScreens[currentGameScreen];
        }

        public void OnNextFrame()
        {
            // The current image and prompt are removed before the index advances; past the last
            // image nothing is added, and Update, which indexes the current image, must not run
            // once IsDone is true.
            m_game.GetGuiManager().RemoveGuiElementIfExists(lastAddedScreen);
            m_game.GetGuiManager().RemoveGuiElementIfExists(prompt);
            if((++currentGameScreen) < m_cutSceneScreens.Count)
            {
                m_game.GetGuiManager().AddGuiElement(m_cutSceneScreens[currentGameScreen]);
                lastAddedScreen = m_cutSceneScreens[currentGameScreen];
                upScroll = true;
            }
        }

        public bool IsDone()
        {
            return currentGameScreen >= m_cutSceneScreens.Count;
        }

        public bool IsLastFrame()
        {
            return currentGameScreen == m_cutSceneScreens.Count - 1;
        }

        public void Update(GameTime gameTime)
        {
            
            float screenHeight = m_game.GetScreenDimensions().Y;
            float cutsceneHeight = m_cutSceneScreens[currentGameScreen].GetDimensions().Y;
            
            // Upward scrolls start each screen with the image bottom aligned to the screen bottom;
            // OnNextFrame sets upScroll again for the next screen.
            if(upScroll && scrollDir == "up")
            {
                m_cutSceneScreens[currentGameScreen].SetPosition(new Vector2(m_cutSceneScreens[currentGameScreen].GetPosition().X, -cutsceneHeight + screenHeight));
                System.Console.WriteLine("Fixing start position");
                System.Console.WriteLine(-cutsceneHeight + screenHeight);
                upScroll = false;
                m_game.GetGuiManager().SetIsDirty();
            }
            bool isScrolling;
            float posY = m_cutSceneScreens[currentGameScreen].GetPosition().Y;

            if (scrollDir == null || scrollDir == "down")
            {
                // A null direction is treated as "down": scrolling continues while the image's
                // bottom is still below the screen bottom.
                isScrolling = posY > screenHeight - cutsceneHeight;
            }
            else
            {
                isScrolling = posY <0;
            }

            if (m_cutSceneScreens != null && isScrolling)
            {
                
                #region This is the delayer
                // Only calls made while scrolling count, so the 60-call wait begins when scrolling
                // would begin.
                if(startDelay < 60)
                {
                    startDelay += 1;
                    return;
                }
                delay += 1;
                if (delay == 2)
                {
                #endregion 

                    // The step is the negative of speed times elapsed milliseconds, with at least
                    // 0.7 pixels of movement. For example, speed 1 and a 16.7 ms frame gives
                    // -16.7, while a 0.2 ms frame gives -0.2, which is raised to -0.7.
                    float step = (float) ((-1)*scrollSpeed * gameTime.ElapsedGameTime.TotalMilliseconds);
                    if (step > -0.7)
                    {
                        step = (float)-0.7;
                    }

                    Vector2 newPos = m_cutSceneScreens[currentGameScreen].GetPosition();

                    if (scrollDir == null || scrollDir == "down")
                    {
                        newPos = Vector2.Add(m_cutSceneScreens[currentGameScreen].GetPosition(), new Vector2(0, step));
                    }
                    else
                    {
                        // Subtracting a negative step moves the image down for "up" scrolling,
                        // while adding it moves the image up otherwise.
                        newPos = Vector2.Subtract(m_cutSceneScreens[currentGameScreen].GetPosition(), new Vector2(0, step));
                    }
                    
                   
                    m_cutSceneScreens[currentGameScreen].SetPosition(newPos);

                    m_game.GetGuiManager().SetIsDirty();

                    // Resetting to 1 rather than 0 means that, after the first skipped call, every
                    // later call moves the image.
                    delay = 1;

                }
            }else
            {
                if (scrollDir == "up")
                {
					// Once scrolling ends, the image is snapped to its final position and the
					// prompt is removed and re-added, so it is listed once even though this runs
					// every frame.
					m_cutSceneScreens[currentGameScreen].SetPosition(new Vector2(m_cutSceneScreens[currentGameScreen].GetPosition().X, 0));
                    m_game.GetGuiManager().RemoveGuiElementIfExists(prompt);
                    m_game.GetGuiManager().AddGuiElement(prompt);
                    m_game.GetGuiManager().SetIsDirty();
                }
                else
                {
					m_cutSceneScreens[currentGameScreen].SetPosition(new Vector2(m_cutSceneScreens[currentGameScreen].GetPosition().X, screenHeight-cutsceneHeight));                
                    m_game.GetGuiManager().RemoveGuiElementIfExists(prompt);
                    m_game.GetGuiManager().AddGuiElement(prompt);
                    m_game.GetGuiManager().SetIsDirty();
                }
                
            }

            
        }
    }
}
