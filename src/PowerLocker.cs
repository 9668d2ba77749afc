using Microsoft.Xna.Framework;

namespace ProjAlpha
{
	/// <summary>
	/// Entity holding which power it unlocks and whether it is locked, shown through its animation.
	/// </summary>
	class PowerLocker:Entity
	{
		private int         _powerUnlocked;
		private bool        _isLocked;
		/// <summary>
		/// Held from construction; no method reads it.
		/// </summary>
		private Game1       _game;

		public PowerLocker( string name, Game1 game ): base( name )
		{
			_game = game;
		}

		/// <summary>
		/// gets the number of the power which
		/// will be unlocked by this locker
		/// </summary>
		/// <returns>int - corresponding to the power to be unlocked</returns>
		public int getPowerNum()
		{
			return _powerUnlocked;
		}

		/// <summary>
		/// returns whether or not this locker is currently
		/// locked
		/// </summary>
		/// <returns>true, if locked, false otherwise</returns>
		public bool isLocked()
		{
			return _isLocked;
		}

		/// <summary>
		/// sets the number for the power which will
		/// be unlocked (correspons directly to a 
		/// power list)
		/// </summary>
		/// <param name="power">power to be unlocked</param>
		public void setPowerNum( int power )
		{
			_powerUnlocked = power;
		}

		/// <summary>
		/// Also switches the representation animation to "locked" or "unlocked", so representation
		/// must exist before this is called. _isLocked starts false without playing "unlocked"
		/// until this runs.
		/// </summary>
		public void setLocked( bool nowLocked )
		{
			_isLocked = nowLocked;
			if ( _isLocked )
			{
				representation.changeAnimation( "locked" );
			}
			else
			{
				representation.changeAnimation( "unlocked" );
			}
		}
	}
}
