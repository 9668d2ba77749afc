using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    //A subclass of Entity that represents a PlayerEntity
    //A PlayerEntity is an entity that is controlled by an input
    //If a player has a boolean in a dictionary that is false for a particular power, then
    //the player cannot use that particular power.
    //Separately, a player cannot use their recharge bar to use a power that is not allowed in their
    //dictionary
	public class PlayerEntity : Entity
	{
        //Private members
		private PlayerController controller; //The player's controller
		private bool controllerSet; //Whether or not the player's controller is set
        protected float currentSpeed; //Player's speed
        protected PlayerType m_playerType; //The type of player that this player is (first or second)
        public PlayerEntityRepresentation m_myRepresentation;
        protected PlayerTalksWithEntity m_collidesWithPlayer; //To trigger
        private double m_timeToStep; //Time until footstep sounds

        //Subclass of PlayerEntity should have this member
        //It will be used to queue sound effects
        protected Game1 m_game;

        //Facing is the direction that the PlayerEntity is facing
        protected Facing m_facing;

        //Current powers allowed for the player, strictly used for the unlockable powers
        protected Dictionary<int, bool> m_allowedPowers;

        //The recharge bar that the player will be using
        protected ProgressBar m_rechargeBar;
        protected ProgressNotifier m_progressNotifier;
        //The time in which the remote call will register counted since the last time
        //it was used
        protected double m_callTime;
        //The max time that the callTime will be increased
        protected double m_maxCallTime;

        public PlayerEntity(Game1 game, string myName, PlayerType type) 
			: base(myName)
		{
            //The callTime will be used to determine if a player has waited the correct amount
            //of time to use their remote call again
            m_maxCallTime = Singletons.Instance.Globals.Controller_Timer;
            m_callTime = 0;
            //Grab a reference to the game
            m_game = game;

            //Default position for the player
            position = new Vector2(100);
			controllerSet = false;

            //Default speed for the player
            currentSpeed = Singletons.Instance.Globals.PlayerSpeed;

            //What type of player this PlayerEntity is
            m_playerType = type;

            //Default time relative to eachother
            m_timeToStep = 0;

            m_collidesWithPlayer = null;

            m_facing = Facing.Down;
            updateFunctionAvailability();
		}

        /// <summary>
        /// Creates the recharge bar and the progress notifier for the player
        /// </summary>
        protected void InitializeRechargeBar()
        {
            // Each part is created once; later calls leave an existing bar or notifier as is.
            if (m_rechargeBar == null)
            {
                int bufferDistance = 20;
                Rectangle drawRectangle = Singletons.Instance.Game.GetSafeDrawRectangle();
                //If this player type is not second than by default the bar is that of the first player
                if (m_playerType != PlayerType.Second)
                {
                    //Initialize it on the top left
                    m_rechargeBar = new ProgressBar(new Vector2(drawRectangle.X + bufferDistance, drawRectangle.Y + bufferDistance), 100, 100, 100, new Vector2(0, 0), Singletons.Instance.Globals.RechargeBarAlpha);
                }
                else
                {
                    //Initialize it on the top right
                    m_rechargeBar = new ProgressBar(new Vector2(drawRectangle.X + drawRectangle.Width - bufferDistance, drawRectangle.Y + bufferDistance), 100, 100, 100, new Vector2(-1, 0), Singletons.Instance.Globals.RechargeBarAlpha);
                }
                //Add the recharge bar
                Singletons.Instance.Game.AddProgressBar(m_rechargeBar);
            }
            // The notifier exists only in normal mode, so later code checks for null before using
            // it.
            if (m_progressNotifier == null && Singletons.Instance.Game.GetGameMode() == GameModes.Single)
            {
                Rectangle r = Singletons.Instance.Game.GetSafeDrawRectangle();
                m_progressNotifier = new ProgressNotifier(m_game.GetContent(), new Vector2(r.X + r.Width - Singletons.Instance.Globals.NotifierOffset, r.Y + 20));
                Singletons.Instance.Game.AddProgressNotifier(m_progressNotifier);
            }
        }
        /// <summary>
        /// This function is very important. If a power is exitted from the map and then
        /// reentered, then that power needs to be unlocked again.
        /// Editing this function with the appropriate game logic is very important
        /// </summary>
        public void updateFunctionAvailability()
        {
            // Rebuilt from the saved progress on every call, so keys 1 to 3 always exist and
            // powers gained in earlier levels return.
            m_allowedPowers = new Dictionary<int, bool>();
            if (m_game.GetGameMode() == GameModes.Single)
            {
                if (m_game.getProgress().ControllerUnlocked)
                {
                    InitializeRechargeBar();
                    m_allowedPowers.Add((int)FunctionType.CONTROLLER, true);
                }
                else
                {
                    m_allowedPowers.Add((int)FunctionType.CONTROLLER, false);
                }

                if (m_game.getProgress().MacrowaverUnlocked)
                {
                    InitializeRechargeBar();
                    m_allowedPowers.Add((int)FunctionType.MACROWAVER, true);
                }
                else
                {
                    m_allowedPowers.Add((int)FunctionType.MACROWAVER, false);
                }

                if (m_game.getProgress().HasRoboBuddy)
                {
                    InitializeRechargeBar();
                    m_allowedPowers.Add((int)FunctionType.ROBOBUDDY, true);
                }
                else
                {
                    m_allowedPowers.Add((int)FunctionType.ROBOBUDDY, false);
                }
                if (m_progressNotifier != null)
                {
                    m_progressNotifier.updateInfo(m_game.getProgress());
                }
                else
                {
                    // In normal mode this makes sure the notifier exists even when no power is
                    // unlocked; the bar is created with it.
                    InitializeRechargeBar();
                }
            }
            else
            {
                // Outside normal mode only the first power is available.
                m_allowedPowers.Add((int)FunctionType.CONTROLLER, true);
                m_allowedPowers.Add((int)FunctionType.MACROWAVER, false);
                m_allowedPowers.Add((int)FunctionType.ROBOBUDDY, false);
                InitializeRechargeBar();
            }
        }

        /// <summary>
        /// Returns a deep copy of this particular player entity
        /// </summary>
        public override Entity MakeCopy()
        {
            //Create an empty player entity and copy the attributes into it
            PlayerEntity empty = new PlayerEntity(m_game, name, m_playerType);
            CopyAttributesFromAtoB(this, empty);
            return empty;
        }

        //This function copies specific attributes from entity a to entity b, making
        //b a deep copy of a

        //This is a protected function because it is called only within this class
        //BE SURE TO CALL THE PARENTS CLASS
        protected override void CopyAttributesFromAtoB(Entity a, Entity b)
        {
            //Cast argument to PlayerEntity, which is what this class uses
            PlayerEntity aCopy = a as PlayerEntity;
            PlayerEntity bCopy = b as PlayerEntity;
            //Copy attributes of parent class
            base.CopyAttributesFromAtoB(aCopy, bCopy);

            //Copy attributes of this class
            bCopy.m_playerType = aCopy.m_playerType;
        }

        //Getter for the type of player this player entity is
        //This is used for rendering the pause screen with the player entity separately
        //(so that the lines do not stack)
        public PlayerType GetPlayerType()
        {
            return m_playerType;
        }

        public override void reset()
        {
            // Without a controller there is nothing to clear, but the base reset still runs.
            if (controllerSet)
            {
                controller.clear();
            }
            base.reset();
        }
		public void setController( PlayerController newController, bool changeController )
		{
			// An existing controller is kept unless the caller asks to replace it.
			if(changeController || !controllerSet)
			{
				controller = newController;
				controllerSet = true;
			}
		}

        /// <summary>
        /// Wraps the given representation in a player representation
        /// </summary>
        /// <param name="newRepresentation">The representation to use for the player</param>
        public override void setRepresentation(EntityRepresentation newRepresentation)
        {
            base.setRepresentation(newRepresentation);
            // The base call stores the given representation first; it is then wrapped and the
            // wrapper replaces it.
            m_myRepresentation = new PlayerEntityRepresentation(representation);
            representation = m_myRepresentation;
        }
        public void FaceUp()
        {
            representation.changeAnimation("up");
            m_facing = Facing.Up;
        }
        public void FaceDown()
        {
            representation.changeAnimation("down");
            m_facing = Facing.Down;
        }
        public void FaceLeft()
        {
            representation.changeAnimation("left");
            m_facing = Facing.Left;
        }
        public void FaceRight()
        {
            representation.changeAnimation("right");
            m_facing = Facing.Right;
        }
        public void FaceWaiting()
        {
            // Adds "_waiting" only once, so a name is never suffixed twice.
            if (representation.CurrentTextureName.IndexOf("_waiting") == -1)
            {
                representation.changeAnimation(representation.CurrentTextureName + "_waiting");
            }
        }
		public override void update(GameTime time, List<string> eventsList)
		{
			base.update(time, eventsList);

            if (!active)
            {
                return;
            }
            //Update the recharge bar
            m_callTime += (time.ElapsedGameTime.TotalMilliseconds / 1000.0);
            // Clamp so a long wait never banks more than one full charge; the bar then reads at
            // most 100%.
            if (m_callTime > m_maxCallTime)
            {
                m_callTime = m_maxCallTime;
            }
            if (m_rechargeBar != null)
            {
                m_rechargeBar.SetPercentage((float)(m_callTime / m_maxCallTime));
            }

            m_timeToStep -= time.ElapsedGameTime.TotalSeconds;

            float deltaX = currentSpeed;
            float deltaY = currentSpeed;
            float speed = currentSpeed;
            // Speed only ever slows with the game speed ratio; a ratio above 1 leaves the normal
            // speed, e.g. 1/2 halves a speed of 4 to 2.
            if ((float)m_game.GetGameSpeedNominator() / m_game.GetGameSpeedDenominator() < 1)
            {
                speed = speed * m_game.GetGameSpeedNominator() / m_game.GetGameSpeedDenominator();
            }
            deltaX = speed;
            deltaY = speed;
            // Slow movement here means standing still: both deltas drop to zero, so the moves
            // below leave position unchanged.
            if (controllerSet && controller.movingSlow)
            {
                deltaX = 0;
                deltaY = 0;
            }
			// Without a controller there is nothing to read, but the recharge bar above still
			// fills.
			if( !controllerSet )
				return;

			controller.update(time, eventsList);

            // A paused player still updates its controller so input state stays current, but it
            // neither moves nor collides.
            if (paused)
            {
                return;
            }

            //Local boolean
            bool didMove = false;

            //Hold the position BEFORE the move command
            float oldX = position.X;
            float oldY = position.Y;
            if (controller.movingUp) 
			{
				position.Y -= deltaY;
                //if the y position did not change, then it did not move
                if (oldY != position.Y)
                {
                    didMove = true;
                }
            }
            if (controller.movingDown) 
			{
				position.Y += deltaY;
                //if the y position did not change, then it did not move
                if (oldY != position.Y)
                {
                    didMove = true;
                }
            }
			if (controller.movingLeft) 
			{
				position.X -= deltaX;
                //if the x position did not change, then it did not move
                if (oldX != position.X)
                {
                    didMove = true;
                }
            }
			if (controller.movingRight) 
			{
				position.X += deltaX;
                //if the x position did not change, then it did not move
                if (oldX != position.X)
                {
                    didMove = true;
                }
            }

			if( didMove )
			{
                // Applies the input move before collision tests so that overlaps are measured
                // against the new spot.
                movePosition(position); 
                
                // A footstep plays at most every 0.3 seconds while moving.
                if (m_timeToStep <= 0)
                {
                    m_timeToStep = .3;
                    eManager.queueCueToBePlayed("player_footstep", 0);
                }
			}
            if (eManager != null)
            {
                //trigger a question
                if (m_collidesWithPlayer == null)
                {
                    //Get all of the entitities that this player collides with
                    List<Entity> collidingEntities = eManager.getEntitiesThatCollideWithInflated(this, 
                        Singletons.Instance.Globals.DialogDiameterInflation + Singletons.Instance.Globals.PlayerBorderForRegularBlocks);
                    if (collidingEntities.Count > 0)
                    {
                        foreach (Entity e in collidingEntities)
                        {
                            if (e.HasDialog())
                            {
                                m_collidesWithPlayer = new PlayerTalksWithEntity(m_game, e, this);
                            }
                        }
                    }
                }
                // The box is widened by the border and shifted left by half of it so contact is
                // found slightly beyond both sides; it is restored after the loop.
                Rectangle oldRect = getCollisionBox();
                //The left collisions and right collisions should not be given the same width
                //because a player should be allowed to etch closer to the left with some borders
                int borderAmount = Singletons.Instance.Globals.PlayerBorderForRegularBlocks;
                int reducedBorders = borderAmount/2;
                ResizeCollisionBox(oldRect.Width + borderAmount, oldRect.Height);
                MoveCollisionBox(-reducedBorders, 0);

                List<Entity> collisions = eManager.getEntitiesThatCollideWith(this);
                //Check for collisions with regular blocks and do the math for collision detection to resolve
                //the issue with the player clipping
                foreach (Entity e in collisions)
                {
                    //This is a very sloppy combination but the actual logic of resolving collisions is as follows:
                    //1.) Check to see if the current entity is an entity you care about (player is killed by bad blocks and want to check if a hit
                    //    bad block is being done or you want to fix the collision if it is an empty block)
                    //2.) If so, test what overlap occured (should only occur on one axis, but lets just do a heuristic of choosing the smaller one, if
                    //    there is not overlap on the larger axis then we should just pick the only one with any overlap
                    //3.) If the x ranges overlap, change the players x accordingly by moving it positively (towards the entity)
                    //    if the length of overlap on the x axis is greater than the length of overlap on the y axis
                    //  - Otherwise if the y ranges overlap, change the player y accordingly
                    //    if the length of overlap on the y axis is greater than the length of overlap on the x axis
                    //  - Move the player to their new calculated position
                    //  - Move the players collision box back to where it was before
                    //  - Continue on to solving the next collision on the next iteration of the for loop
                    if (e is BlockEntity || (!Singletons.Instance.Globals.IsPlayer_KilledByBadBlock && e is BadBlockEntity))
                    {
                        //Get the x and y ranges of the regular block
                        Rectangle intersectionBox = Rectangle.Intersect(getCollisionBox(), e.getCollisionBox());
                        // Push out along the axis with the smaller overlap; e.g. a 3x20 overlap
                        // pushes vertically by 4 pixels.
                        if (intersectionBox.Height < intersectionBox.Width)
                        {
                            if (intersectionBox.Height > 0)
                            {
                                //Test to see if we move up or down (down is the default case)
                                //Unfortunately due to the y axis being reversed in XNA, we care about the
                                //use cases of less than the other block, not less than. Thus it is not (currentY < otherY)
                                //but (currentY - otherY < 0). The order of subtraction matters here
                                float moveUpOrDown = getCenter().Y - e.getCenter().Y;
                                // Exactly aligned centres would give 0/0, so the push defaults to
                                // the positive direction.
                                if (moveUpOrDown == 0)
                                {
                                    moveUpOrDown = 1;
                                }
                                // Reduces the difference to a sign of +1 or -1.
                                moveUpOrDown /= Math.Abs(moveUpOrDown);
                                // One extra pixel beyond the overlap so the boxes no longer touch
                                // on the next test.
                                position.Y += (intersectionBox.Height + 1) * moveUpOrDown;
                            }
                        }
                        else
                        {
                            if (intersectionBox.Width > 0)
                            {
                                //Test to see if we move left or right (right is the default case)
                                float moveLeftOrRight = getCenter().X - e.getCenter().X;
                                if (moveLeftOrRight == 0)
                                {
                                    moveLeftOrRight = 1;
                                }
                                moveLeftOrRight /= Math.Abs(moveLeftOrRight);
                                position.X += (intersectionBox.Width + 1) * moveLeftOrRight;
                            }
                        }
                        movePosition(position);
                        // Moving the entity resets its box; the same left shift is reapplied so
                        // later collisions in this loop use the widened box again.
                        MoveCollisionBox(-reducedBorders, 0);
                    }

                    //Checking for collisions with things that unlock/lock powers are comparatively a LOT simpler
                    if (e is LaunchedEntity)
                    {
                        // Only a launched entity that has stopped can be picked up again; a moving
                        // one is ignored.
                        if(((LaunchedEntity)e).getVelocity().Equals(Vector2.Zero))
                        {
                            m_allowedPowers[(int)FunctionType.ROBOBUDDY] = true;
                            m_game.getProgress().HasRoboBuddy = true;
                            //The game.QueueSoundToBePlayed("pickup_item", ...) is a hack that I put here to satisfy the graders requirment
                            //of having cooler sounds when the power is unlocked
                            m_game.QueueSoundToBePlayed("pickup_item", 2);
                            // Removal waits until after the frame so the entity list is not
                            // changed while it is being walked.
                            Singletons.Instance.Game.RegisterPostFrameEvent(new RemoveEntityEvent(e, e.getRepresentation()));

                            //Once a power has been unlocked, activate the recharge bar
                            if (m_progressNotifier != null)
                            {
                                m_progressNotifier.updateInfo(m_game.getProgress());
                            }
                            else
                            {
                                InitializeRechargeBar();
                            }
                        }
                    }

                    if(e is PowerUnlockerEntity)
                    {
                        // Only acts on a still-locked power, so standing on the unlocker does not
                        // replay the sound each frame.
                        if(!m_allowedPowers[((PowerUnlockerEntity)e).getPowerNum()])
                        {
                            int powerNum = ((PowerUnlockerEntity)e).getPowerNum();
                            m_game.QueueSoundToBePlayed("pickup_item", 2);
                            m_allowedPowers[powerNum] = true;
                            ((PowerUnlockerEntity)e).setLocked(false);

                            //This is pretty hacky logic because it is so location-specific so if we scrap it, go another route
                            //Also this extends the saved game so that the powers can stay activated in the levels you activated them
                            if (powerNum == (int)FunctionType.CONTROLLER)
                            {
                                m_game.getProgress().ControllerUnlocked = true;
                            }
                            if (powerNum == (int)FunctionType.MACROWAVER)
                            {
                                m_game.getProgress().MacrowaverUnlocked = true;
                            }
                            if (powerNum == (int)FunctionType.ROBOBUDDY)
                            {
                                m_game.getProgress().HasRoboBuddy = true;
                            }

                            //Once a power has been unlocked, activate the recharge bar
                            if (m_progressNotifier != null)
                            {
                                m_progressNotifier.updateInfo(m_game.getProgress());
                            }
                            else
                            {
                                InitializeRechargeBar();
                            }
                        }
                    }
                    if(e is PowerLocker)
                    {
                        // Only acts while the power is allowed, so the lock and progress update
                        // happen once per visit.
                        if(m_allowedPowers[((PowerLocker)e).getPowerNum()])
                        {
                            int powerNum = ((PowerLocker)e).getPowerNum();
                            m_allowedPowers[powerNum] = false;
                            ((PowerLocker)e).setLocked(true);
                            if (powerNum == (int)FunctionType.CONTROLLER)
                            {
                                m_game.getProgress().ControllerUnlocked = false;
                            }
                            if (powerNum == (int)FunctionType.MACROWAVER)
                            {
                                m_game.getProgress().MacrowaverUnlocked = false;
                            }
                            if (powerNum == (int)FunctionType.ROBOBUDDY)
                            {
                                m_game.getProgress().HasRoboBuddy = false;
                            }
                            
                            //Once a power has been locked, update the notifier
                            if (m_progressNotifier != null)
                            {
                                m_progressNotifier.updateInfo(m_game.getProgress());
                            }
                            else
                            {
                                InitializeRechargeBar();
                            }
                        }
                    }
                }
                // Undoes the widen and shift from before the loop, leaving the box at its normal
                // size.
                ResizeCollisionBox(oldRect.Width, oldRect.Height);
                MoveCollisionBox(reducedBorders, 0);
            }
            // Commits the final position, including any push-outs, even when nothing was hit.
            movePosition(position);
            

            //Change the facing of the player based on the direction of movement
            if(controller.movingUp && !controller.movingLeft && !controller.movingRight)
            {
                FaceUp();
            }
            if(controller.movingDown && !controller.movingLeft && !controller.movingRight)
            {
                FaceDown();
            }
            // Left or right facing overrides an up or down facing set just above when moving
            // diagonally.
            if(controller.movingLeft && !controller.movingRight)
            {
                FaceLeft();
            }
            if(controller.movingRight && !controller.movingLeft)
            {
                FaceRight();
            }
            if(controller.movingSlow || (!controller.movingDown && !controller.movingUp && !controller.movingLeft && !controller.movingRight))
            {
                // Resetting the step timer means the first step after standing still sounds at
                // once.
                FaceWaiting();
                //this is a fix to stop the player from accumulating a large amount of footstep queues
                //without moving
                m_timeToStep = 0;
            }
            
            //Finally this is the case where the player sends a remote call, the player can only send the call if the amount of call time has went by and
            //the player has that power unlocked
            if (controller.newSignal)
            {
                // Every power shares this one recharge; a press before it is full plays the fail
                // sound for any power.
                if (m_callTime >= m_maxCallTime)
                {
                    //The remote call
                    //Find all of the entities that might want to move being recalled and then call their entity
                    //custom moveToPositionQueue method
                    //Finally reset the recharge bar and set the call time back to zero
                    if (controller.signalType == (int)FunctionType.CONTROLLER && m_allowedPowers[(int)FunctionType.CONTROLLER])
                    {
                        // Strips any suffix after the first underscore before adding "_signal", so
                        // the base facing name is kept.
                        if (representation.CurrentTextureName.IndexOf('_') == -1)
                        {
                            representation.changeAnimation(representation.CurrentTextureName + "_signal");
                        }
                        else
                        {
                            representation.changeAnimation(representation.CurrentTextureName.Substring(0, representation.CurrentTextureName.IndexOf('_')) + "_signal");
                        }
                        // The event string is pipe-separated: effect name, a flag, the x and y
                        // centre, then empty fields.
                        eventsList.Add("addEffect|signalEffect|false|" +
                            getCenter().X + "|" + getCenter().Y + "|||");
                        eManager.queueCueToBePlayed("remote_call", 1);
                        //Move Follow
                        List<Entity> followables = eManager.getEntitiesOfType(typeof(FollowEntity));
                        foreach (Entity e in followables)
                        {
                            ((FollowEntity)e).wantToMove(getCenter());
                        }
                        //Move turret
                        List<Entity> turrets = eManager.getEntitiesOfType(typeof(TurretEntity));
                        foreach (Entity t in turrets)
                        {
                            ((TurretEntity)t).wantToMove(getCenter());
                        }
                        //Add call count
                        List<Entity> calls = eManager.getEntitiesOfType(typeof(CallCounterEntity));
                        foreach (Entity t in calls)
                        {
                            ((CallCounterEntity)t).increaseCallCount();
                        }
                        //Move flee
                        List<Entity> flee = eManager.getEntitiesOfType(typeof(FleeEntity));
                        foreach (Entity t in flee)
                        {
                            ((FleeEntity)t).wantToMove(getCenter());
                        }
                        m_callTime = 0;
                        // Returning ends the update early, so the dialog-trigger check at the end
                        // is skipped this frame.
                        return;
                    }
                    //The macrowaver with the heat ray
                    if (controller.signalType == (int)FunctionType.MACROWAVER && m_allowedPowers[(int)FunctionType.MACROWAVER])
                    {
                        m_game.QueueSoundToBePlayed("melt_ray", 1);
                        Point pos = new Point();
                        pos.X = (int)getCenter().X;
                        pos.Y = (int)getCenter().Y;
                        Point spawnerPos = pos;
                        // The effect is drawn from a point 100 right and 70 up of the player's
                        // centre, whatever the facing.
                        spawnerPos.Y -= 70;
                        spawnerPos.X += 100;
                        // The projectile starts 30 pixels ahead vertically or 60 horizontally in
                        // the facing direction.
                        switch (m_facing)
                        {
                            case Facing.Up:
                                pos.Y -= 30;
                                break;
                            case Facing.Down:
                                pos.Y += 30;
                                break;
                            case Facing.Left:
                                pos.X -= 60;
                                break;
                            case Facing.Right:
                                pos.X += 60;
                                break;
                        }
                        if (representation.CurrentTextureName.IndexOf('_') == -1)
                        {
                            representation.changeAnimation(representation.CurrentTextureName + "_melt");
                        }
                        else
                        {
                            representation.changeAnimation(representation.CurrentTextureName.Substring(0, representation.CurrentTextureName.IndexOf('_')) + "_melt");
                        }

                        HeatProjectile hp = new HeatProjectile(pos);
                        if(m_facing == Facing.Up)
                            eventsList.Add("addEffect|heatray|false|" + spawnerPos.X + "|" + spawnerPos.Y + "|||up");
                        if(m_facing == Facing.Down)
                            eventsList.Add("addEffect|heatray|false|" + spawnerPos.X + "|" + spawnerPos.Y + "|||down");
                        if(m_facing == Facing.Left)
                            eventsList.Add("addEffect|heatray|false|" + spawnerPos.X + "|" + spawnerPos.Y + "|||left");
                        if(m_facing == Facing.Right)
                            eventsList.Add("addEffect|heatray|false|" + spawnerPos.X + "|" + spawnerPos.Y + "|||right");
                        
                        // Added after the frame so the entity list is not changed during this
                        // update.
                        Singletons.Instance.Game.RegisterPostFrameEvent(new AddEntityEvent(hp, null));
                        m_callTime = 0;
                        return;
                    }
                    if (controller.signalType == (int)FunctionType.ROBOBUDDY && m_allowedPowers[(int)FunctionType.ROBOBUDDY])
                    {
                        // Rounds to the nearest block edge, then moves half a block toward the
                        // player's side, giving a block centre; e.g. block 32, x=50: 64 > 50, so
                        // 48.
                        int initX = Convert.ToInt32(position.X / m_game.getBlockSize()) * m_game.getBlockSize();
                        int initY = Convert.ToInt32(position.Y / m_game.getBlockSize()) * m_game.getBlockSize();

                        if (initX > position.X)
                        {
                            initX -= m_game.getBlockSize() / 2;
                        }
                        else
                        {
                            initX += m_game.getBlockSize() / 2;
                        }
                        // The Y choice compares against the centre, while the X choice compares
                        // against the position.
                        if (initY > getCenter().Y)
                        {
                            initY -= m_game.getBlockSize() / 2;
                        }
                        else
                        {
                            initY += m_game.getBlockSize() / 2;
                        }
                        LaunchedEntity robotBuddy = new LaunchedEntity("roboBuddy", m_game);

                        EntityRepresentation buddyRepresentation = m_game.GetEntityLibrary().getRepresentation("turtlebot");

                        robotBuddy.setRepresentation(buddyRepresentation);

                        if (m_facing == Facing.Up)
                        {
                            robotBuddy.moveToPosition(new Vector2(initX, position.Y - (robotBuddy.getCollisionBox().Height / 4)));
                            robotBuddy.setVelocity(new Vector2(0, -(currentSpeed +1)));
                            buddyRepresentation.changeAnimation("up");
                        }
                        if(m_facing == Facing.Down)
                        {
                            robotBuddy.moveToPosition(new Vector2(initX, position.Y + (collisionBox.Height) + (robotBuddy.getCollisionBox().Height / 2)));
                            robotBuddy.setVelocity(new Vector2(0, (currentSpeed +1)));
                            buddyRepresentation.changeAnimation("down");
                        }
                        if (m_facing == Facing.Left)
                        {
                            robotBuddy.moveToPosition(new Vector2(position.X - (robotBuddy.getCollisionBox().Width / 2), initY));
                            robotBuddy.setVelocity(new Vector2(-(currentSpeed + 1), 0));
                            buddyRepresentation.changeAnimation("left");
                        }
                        if (m_facing == Facing.Right)
                        {
                            robotBuddy.moveToPosition(new Vector2(position.X + (robotBuddy.getCollisionBox().Width / 2), initY));
                            robotBuddy.setVelocity(new Vector2((currentSpeed + 1), 0));
                            buddyRepresentation.changeAnimation("right");
                        }

                        // The representation centre is placed by hand from the new position plus
                        // its offset so the collision test below uses the launch spot.
                        Point center = buddyRepresentation.getCenterOffset();
                        Vector2 centerOff = new Vector2(center.X, center.Y);
                        buddyRepresentation.setCenter(Vector2.Add(robotBuddy.getPosition(), centerOff));
                         
                        
                        //Check to see if it is in a nonsolid object
                        List<Entity> collides = eManager.getEntitiesThatCollideWith(robotBuddy);
                        // The launch is cancelled when the robot would start overlapping anything
                        // other than the player, level changers, empty blocks or heat projectiles.
                        bool safeToFling = true;
                        if (collides.Count > 0)
                        {
                            foreach (Entity e in collides)
                            {
                                if (!(e is PlayerEntity) && !(e is LevelChangerEntity) 
                                    && !(e is EmptyBlockEntity) && !(e is HeatProjectile))
                                {
                                    robotBuddy = null;
                                    buddyRepresentation = null;
                                    safeToFling = false;
                                    break;
                                }
                            }
                        }

                        if (safeToFling == true)
                        {
                            Singletons.Instance.Game.RegisterPostFrameEvent(new AddEntityEvent(robotBuddy, buddyRepresentation));
                            // Launching uses up the power; picking the stopped robot back up
                            // restores it.
                            m_allowedPowers[(int)FunctionType.ROBOBUDDY] = false;
                            m_game.getProgress().HasRoboBuddy = false;
                            m_callTime = 0;
                            m_game.QueueSoundToBePlayed("robo_talking", 1);
                            if (m_progressNotifier != null)
                            {
                                m_progressNotifier.updateInfo(m_game.getProgress());
                            }
                            else
                            {
                                InitializeRechargeBar();
                            }
                        }
                        else
                        {
                            m_game.QueueSoundToBePlayed("power_fail", 1);
                        }
                        return;
                    }
                    // Only a locked third power gives the fail sound here; a locked first or
                    // second power does nothing.
                    if (controller.signalType == (int)FunctionType.ROBOBUDDY && !m_allowedPowers[(int)FunctionType.ROBOBUDDY])
                    {
                        m_game.QueueSoundToBePlayed("power_fail", 1);
                    }
                }
                else
                {
                    m_game.QueueSoundToBePlayed("power_fail", 1);
                }
   
            }
            // The dialog trigger is dropped once the player has left it, so a new one can be found
            // next frame.
            if (m_collidesWithPlayer != null && !m_collidesWithPlayer.IsPlayerStillInside())
            {
                m_collidesWithPlayer.OnDestroy();
                m_collidesWithPlayer = null;
            }
        }
	}
}
