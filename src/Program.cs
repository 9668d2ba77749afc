namespace ProjAlpha
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            // The using block disposes the game once Run returns after the window closes.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
