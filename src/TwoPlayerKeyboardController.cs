/*
 * Turns one gamepad's state into the movement flags and one-shot signal requests held by
 * PlayerController. Each update first checks Start for a pause edge. Only when no pause fires does
 * it count down the cooldown, poll the pad and set the four direction flags from the left stick.
 * In that same branch it treats A and B as edge-triggered signal buttons that share one 2000 ms
 * cooldown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    class TwoPlayerKeyboardController : PlayerController
    {
        double callCooldown;
        bool listeningForSignal;
        bool listeningForMelt;
        PlayerIndex currentPlayerIndex;

        bool m_previousPauseKeyState;
        bool m_currentPauseKeyState;

        int m_playerId;

        public TwoPlayerKeyboardController(int playerID) : base()
        {
            m_playerId = playerID;
            callCooldown = 0;
            listeningForSignal = true;
            listeningForMelt = true;
            // Any other ID leaves currentPlayerIndex at its default, PlayerIndex.One.
            if (playerID == 1)
            {
                currentPlayerIndex = PlayerIndex.One;
            }
            if (playerID == 2)
            {
                currentPlayerIndex = PlayerIndex.Two;
            }
        }

        /// <summary>
        /// Refreshed only in the non-pause branch, so the Start check reads the state polled on the
        /// previous update.
        /// </summary>
        GamePadState currentState;

        public override void update(GameTime time, List<String> eventList)
        {
            m_previousPauseKeyState = m_currentPauseKeyState;
            m_currentPauseKeyState = false;


            if (currentState.IsButtonDown(Buttons.Start))
            {
                m_currentPauseKeyState = true;
            }

            // Only the update where Start goes from up to down fires, and only player 1 raises the
            // pause event. That update skips all other input.
            if (m_currentPauseKeyState && !m_previousPauseKeyState)
            {
                if (1 == m_playerId)
                {
                    eventList.Add("player_onPause");
                }
            }
            else
            {
                // Counts down in milliseconds and clamps at zero once expired.
                if (callCooldown > 0)
                {
                    callCooldown -= time.ElapsedGameTime.TotalMilliseconds;
                }
                else
                {
                    callCooldown = 0;
                }
                
                
                // Keeps the previous update's flags before they are overwritten below.
                movingDownLast = movingDown;
                movingUpLast = movingUp;
                movingLeftLast = movingLeft;
                movingRightLast = movingRight;

                newSignal = false;

                currentState = GamePad.GetState(currentPlayerIndex);

                // Stick axes beyond ±0.5 count as pressed, so a diagonal can set two flags.
                if ((currentState.ThumbSticks.Left.Y) > 0.5f) { movingUp = true; }
                else { movingUp = false; }

                if ((currentState.ThumbSticks.Left.Y < -0.5f)) { movingDown = true; }
                else { movingDown = false; }

                if ((currentState.ThumbSticks.Left.X < -0.5f)) { movingLeft = true; }
                else { movingLeft = false; }

                if ((currentState.ThumbSticks.Left.X > 0.5f)) { movingRight = true; }
                else { movingRight = false; }

                // listeningForSignal makes a held A fire only once, and it re-arms when A is
                // released. A press during the cooldown clears the request instead. For example, A
                // at 0 ms sets CONTROLLER and a 2000 ms cooldown; B at 500 ms finds 1500 left and
                // yields signalType -1.
                if ((currentState.IsButtonDown(Buttons.A)) && (listeningForSignal))
                {
                    listeningForSignal = false;
                    if (newSignal || (callCooldown > 0))
                    {
                        newSignal = false;
                        signalType = -1;
                    }
                    else
                    {
                        newSignal = true;
                        signalType = (int)FunctionType.CONTROLLER;
                        callCooldown = 2000;
                    }
                }
                
                if ((currentState.IsButtonUp(Buttons.A)))
                {
                    listeningForSignal = true;
                }

                if ((currentState.IsButtonDown(Buttons.B)) && (listeningForMelt))
                {
                    listeningForMelt = false;

                    // newSignal is true here only if A fired in this same update, so pressing both
                    // together cancels.
                    if (newSignal || (callCooldown > 0))
                    {
                        newSignal = false;
                        signalType = -1;
                    }
                    else
                    {
                        newSignal = true;
                        signalType = (int)FunctionType.MACROWAVER;
                        callCooldown = 2000;
                    }
                }
                if ((currentState.IsButtonUp(Buttons.B)))
                {
                    listeningForMelt = true;
                }

                // A request lasts only while a signal button is held; releasing both clears it.
                if ((currentState.IsButtonUp(Buttons.B)) && (currentState.IsButtonUp(Buttons.A)))
                {
                    newSignal = false;
                    signalType = -1;
                }
            }
        }
    }
}
