/*
 * Moves an entity along a looping script of compass moves and timed pauses read from a text file.
 * SetPathFilename loads the start position and the command list. Update then runs one command at a
 * time. The frame that picks a command sets velocity, animation and a remaining budget in
 * m_needToGo, and later frames move and drain that budget until it reaches zero. After the last
 * command the index wraps to the first, so the path repeats.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ProjAlpha
{
    class PathEntity : Entity
    {
        /// <summary>
        /// Default speed per update, used when a command line has no third field.
        /// </summary>
        protected int m_currentSpeed;

        protected List<String> m_directionList;
        /// <summary>
        /// Index of the running command; -1 means none is picked yet, so the next update starts
        /// with entry 0.
        /// </summary>
        protected int m_directionIndex;
        protected Vector2 m_currentVelocity;
        /// <summary>
        /// Remaining budget of the current command: distance units for moves, milliseconds for
        /// pauses.
        /// </summary>
        protected int m_needToGo;
        protected String m_filePath;
        
        public PathEntity(String myName)
            : base(myName)
        {
            m_currentSpeed = Singletons.Instance.Globals.FollowEntitySpeed;

            m_directionList = new List<String>();
            m_directionIndex = -1;
            m_currentVelocity = Vector2.Zero;
            m_needToGo = 0;
            m_filePath = "";
        }

        public String getPathFilename()
        {
            return m_filePath;
        }

        public void SetPathFilename(String pathFilename)
        {
            m_filePath = pathFilename;
            m_directionList.Clear();
            m_directionIndex = -1;
            // The first line that does not start with "//" holds "x y" for the start position.
            // Every later such line is a command of the form "dir amount [speed]".
            String filename = Path.Combine("Content", "Paths", pathFilename);
            StreamReader reader = null;
            try
            {

                reader = new StreamReader(filename);

                String line;
                Boolean firstLine = true;
                while ((line = reader.ReadLine()) != null && line.Length > 0) //stop at the end or at a blank line
                {
                    if (!line.Substring(0, 2).Equals("//"))   //make sure it ain't a comment
                    {
                        if (firstLine)
                        {
                            String[] coord = line.Split(' ');
                            initialPosition.X = Convert.ToSingle(coord[0]);
                            initialPosition.Y = Convert.ToSingle(coord[1]);
                            firstLine = false;
                        }
                        else
                        {
                            m_directionList.Add(line);
                        }

                    }
                }
                // Reached only if the whole file was read without an exception; it restarts the
                // walk at the first command.
                reset();

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            if (reader != null)
                reader.Close();

            // m_dialog comes from the base class; any non-empty text marks the entity as having
            // dialog.
            if (m_dialog != "")
                m_hasDialog = true;
        }


        public override void reset()
        {
            base.reset();

            m_directionIndex = -1;
            m_currentVelocity = Vector2.Zero;
            m_needToGo = 0;
        }

        /**
         * If we've reached the end, start again
         */
        public override void update(GameTime time, List<String> eventsList)
        {
            base.update(time, eventsList);

            // While paused, the base update still runs, but the path neither advances nor moves.
            if (paused)
                return;

            if (m_directionList.Count > 0)
            {
                // Example: "e 30 5" sets velocity (5,0) and budget 30. Six moving frames drain it
                // to 0, and the next frame picks the following command.
                if ( (m_directionIndex <= -1) || (m_needToGo <= 0))
                {
                    ++m_directionIndex;
                    if (m_directionIndex >= m_directionList.Count)
                    {
                        m_directionIndex = 0;
                    }

                    String[] parts = m_directionList[m_directionIndex].Split(' ');

                    int speed = m_currentSpeed;
                    if (parts.Length > 2)
                    {
                        speed = Convert.ToInt32(parts[2]);
                    }

                    // A first field other than n, s, w, e or p keeps the previous velocity for the
                    // new budget.
                    if (parts[0].ToLower().Equals("n"))
                    {
                        this.m_currentVelocity.X = 0;
                        this.m_currentVelocity.Y = -speed;
                        this.representation.changeAnimation("up");
                    }
                    if (parts[0].ToLower().Equals("s"))
                    {
                        this.m_currentVelocity.X = 0;
                        this.m_currentVelocity.Y = speed;
                        this.representation.changeAnimation("down");
                    }
                    if (parts[0].ToLower().Equals("w"))
                    {
                        this.m_currentVelocity.Y = 0;
                        this.m_currentVelocity.X = -speed;
                        this.representation.changeAnimation("left");
                    }
                    if (parts[0].ToLower().Equals("e"))
                    {
                        this.m_currentVelocity.Y = 0;
                        this.m_currentVelocity.X = speed;
                        this.representation.changeAnimation("right");
                    }
                    if (parts[0].ToLower().Equals("p"))
                    {
                        this.m_currentVelocity.Y = 0;
                        this.m_currentVelocity.X = 0;
                        // The "_waiting" suffix is added only once, so back-to-back pauses do not
                        // stack it.
                        if (this.representation.CurrentTextureName.IndexOf("_waiting") == -1)
                            this.representation.changeAnimation(this.representation.CurrentTextureName + "_waiting");
                    }

                    m_needToGo = Convert.ToInt32(parts[1]);
                    // Returning here means the frame that picks a command never moves the entity.
                    return;
                }
            }

            this.movePosition(Vector2.Add(this.position, m_currentVelocity));
            if (Math.Abs(m_currentVelocity.X) > 0)
                m_needToGo = (m_needToGo - Math.Abs(Convert.ToInt32(m_currentVelocity.X)));
            if (Math.Abs(m_currentVelocity.Y) > 0)
                m_needToGo = (m_needToGo - Math.Abs(Convert.ToInt32(m_currentVelocity.Y)));

            //If there is no movement, then it's the only way we can get out of it
            if ((m_currentVelocity.Y == 0) && (m_currentVelocity.X == 0))
            {
                // With zero velocity the budget drains by elapsed milliseconds, so "p 500" holds
                // position for about half a second.
                m_needToGo = (m_needToGo - (int)time.ElapsedGameTime.TotalMilliseconds);
            }
        }

    }
}
