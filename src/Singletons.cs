using System.Linq;
using Microsoft.Xna.Framework;

namespace ProjAlpha
{
    /// <summary>
    /// Shared access point for the game, entity library, representation manager, entity manager and
    /// tuning values.
    /// </summary>
    public class Singletons
    {

        /// <summary>
        /// Initializes all singletons - only to be used when the game starts!
        /// </summary>
        public void Initialize(Game1 g, EntityLibrary el, RepresentationManager rm, EntityManager em)
        {
            // Globals is rebuilt here, so any runtime changes to tuning values are lost if this
            // runs again.
            Game = g;
            EntityLibrary = el;
            RepresentationManager = rm;
            EntityManager = em;
            Globals = new Globals();
            Globals.Initialize();
        }

        public Game1 Game { get; set; }
        public EntityLibrary EntityLibrary { get; set; }
        public RepresentationManager RepresentationManager { get; set; }
        public EntityManager EntityManager { get; set; }
        public Globals Globals { get; set; }

        private static Singletons m_instance;

        /// <summary>
        /// Lazily creates the instance on first access; the members stay null until Initialize has
        /// been called. Not guarded for use from several threads.
        /// </summary>
        public static Singletons Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new Singletons();
                }
                return m_instance;
            }
        }

        // Protected constructor to make sure that no instance can be created from outside by calling new
        protected Singletons() { }
    }
}
