/*
 * Turns one InputDevice's state into PlayerController flags once per update. It first copies the
 * current directions into the Last fields, so readers can compare this update with the previous
 * one. Escape then short-circuits with a player_onPause event. Otherwise held buttons set the
 * directions and the slow flag. The three ability buttons raise a signal lasting one update, but
 * only after all three have been released since the last one, which m_isListeningForSignal tracks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha {
    public class SinglePlayerController : PlayerController
    {
        /// <summary>
        /// Starts at false by default, so an ability press is ignored until one update has seen all
        /// three ability buttons released.
        /// </summary>
        private Boolean m_isListeningForSignal; //stops holding the button down from flicking the signal repeatedly

        protected Game1 m_game;
        private InputDevice m_device;
        public SinglePlayerController(Game1 game, InputDevice device)
        {
            m_game = game;
            m_device = device;
        }

        public override void update(GameTime time, List<string> eventList)
        {
            movingDownLast = movingDown;
            movingUpLast = movingUp;
            movingLeftLast = movingLeft;
            movingRightLast = movingRight;

            // Clearing this every update means a raised signal is visible for exactly one update.
            newSignal = false;
            
            if (m_device.OnEscape())
            {
                // Returning here leaves the directions as they were, so after a pause the Last
                // fields equal the current ones and no edge is seen.
                eventList.Add("player_onPause");
                return;
            }

            if (m_device.IsUpPressed())
            {
                movingUp = true;
            }
            else
            {
                movingUp = false;
            }

            if (m_device.IsDownPressed())
            {
                movingDown = true;
            }
            else
            {
                movingDown = false;
            }

            if (m_device.IsLeftPressed())
            {
                movingLeft = true;
            }
            else
            {
                movingLeft = false;
            }

            if (m_device.IsRightPressed())
            {
                movingRight = true;
            }
            else
            {
                movingRight = false;
            }

            // The interact button drives movingSlow, not a signal.
            if (m_device.IsInteractPressed())
            {
                movingSlow = true;
            }
            else
            {
                movingSlow = false;
            }

         
            // Melt, Signal and Launch are checked in that order. The first one that fires clears
            // the listening flag, so only one signal can be raised in a single update.
            if (m_device.OnMelt() && m_isListeningForSignal)
            {
                m_isListeningForSignal = false;
                if (newSignal)
                {
                    newSignal = false;
                    signalType = -1;
                }
                else
                {
                    newSignal = true;
                    signalType = (int)FunctionType.MACROWAVER;
                }
            }

            if (m_device.OnSignal() && m_isListeningForSignal)
            {
                m_isListeningForSignal = false;
                if (newSignal)
                {
                    newSignal = false;
                    signalType = -1;
                }
                else
                {
                    newSignal = true;
                    signalType = (int)FunctionType.CONTROLLER;
                }
            }

            if (m_device.OnLaunch() && m_isListeningForSignal)
            {
                m_isListeningForSignal = false;
                if (newSignal)
                {
                    newSignal = false;
                    signalType = -1;
                }
                else
                {
                    newSignal = true;
                    signalType = (int)FunctionType.ROBOBUDDY;
                }
            }

            // Re-arms only when none of the three is held and resets the signal fields at the same
            // time. Holding any ability button keeps the others locked out.
            if (!m_device.IsSignalPressed() && !m_device.IsMeltPressed() && !m_device.IsLaunchPressed())
            {
                m_isListeningForSignal = true;
                newSignal = false;
                signalType = -1;
            }
        }
    }
}
