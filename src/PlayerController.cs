/*
 * Holds one player's input state as public flags for other code to read. These are four held
 * directions, their values from the previous update, a slow-move flag, and a signal flag with a
 * type where -1 means none. update here does nothing, so subclasses must set the flags. clear
 * returns every field to its constructor value.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ProjAlpha;
using Microsoft.Xna.Framework.Input;

namespace ProjAlpha
{
    public class PlayerController : EntityController
    {
        public bool movingUp;
        public bool movingDown;
        public bool movingLeft;
        public bool movingRight;

        public bool movingUpLast;
        public bool movingDownLast;
        public bool movingLeftLast;
        public bool movingRightLast;
        public bool movingSlow;

        /// <summary>
        /// newSignal and signalType travel together. When the flag is false the type is -1, and a
        /// set flag carries a FunctionType value cast to int.
        /// </summary>
        public bool newSignal;
        public int signalType;
        
        public PlayerController()
        {
            movingUp = false;
            movingDown = false;
            movingDownLast = false;
            movingLeft = false;
            movingLeftLast = false;
            movingRight = false;
            movingRightLast = false;
            movingUpLast = false;

            newSignal = false;
            signalType = -1;

            movingSlow = false;
        }

        public override void update(GameTime time, List<string> eventsList)
        {

        }

        public virtual void clear()
        {
            movingUp = false;
            movingDown = false;
            movingDownLast = false;
            movingLeft = false;
            movingLeftLast = false;
            movingRight = false;
            movingRightLast = false;
            movingUpLast = false;

            newSignal = false;
            signalType = -1;

            movingSlow = false;
        }
    }
}
