using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha.Factories
{
    /// <summary>
    /// Registered as "path_entity"; the path follower reads its route from a named file.
    /// </summary>
    public class PathEntityFactory : EntityFactory
    {
        public PathEntityFactory(Game1 game) : base("path_entity", game)
        {

        }

        public override Entity Create(string name, FactoryArgsIn argsIn)
        {
            PathEntity path = new PathEntity(name);
            // A path entity placed from the editor has no arguments, and so no path file.
            if (argsIn != null)
            {
                path.SetPathFilename(argsIn.GetPathFilename());
            }
            return path;
        }
    }
}
