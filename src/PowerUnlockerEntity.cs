/*
 * Block entity that records a power number and a locked flag. setLocked also switches the
 * representation to its "locked" or "unlocked" animation. The flag starts false without any
 * animation being chosen, so the animation follows the flag only once setLocked has been called.
 */
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    class PowerUnlockerEntity : BlockEntity
    {
        int _powerUnlocked;
        bool _isLocked;
        Game1 _game;

        public PowerUnlockerEntity(string name, Game1 game)
            :base(name)
        {
            _game = game;
        }

        public int getPowerNum()
        {
            return _powerUnlocked;
        }

        public bool isLocked()
        {
            return _isLocked;
        }

        public void setPowerNum(int power)
        {
            _powerUnlocked = power;
        }

        public void setLocked(bool nowLocked)
        {
            _isLocked = nowLocked;
            if (_isLocked)
            {
                representation.changeAnimation("locked");
            }
            else
            {
                representation.changeAnimation("unlocked");
            }
        }
    }
}
