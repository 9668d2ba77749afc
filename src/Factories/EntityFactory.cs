namespace ProjAlpha.Factories
{
    /// <summary>
    /// Base of every factory; EntityLibrary registers each one under its type name. argsIn may be
    /// null when an entity is made without level data (editor placement, melting).
    /// </summary>
    public abstract class EntityFactory
    {
        protected string m_typeName;
        protected Game1 m_game;

        public EntityFactory(string typeName, Game1 game)
        {
            m_typeName = typeName;
            m_game = game;
        }

        public string GetTypeName()
        {
            return m_typeName;
        }

        public abstract Entity Create(string name, FactoryArgsIn argsIn);
    }
}
