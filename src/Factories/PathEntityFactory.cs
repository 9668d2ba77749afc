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
            // argsIn is not checked for null here, so a path entity placed without arguments fails
            // at this line.
            path.SetPathFilename(argsIn.GetPathFilename());
            return path;
        }
    }
}
