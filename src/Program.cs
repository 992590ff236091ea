namespace PuzzleFighter
{
    static class Program
    {
        /// <summary>
        /// Main entry point for application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns.
            using (CuBlocks game = new CuBlocks())
            {
                game.Run();
            }
        }
    }
}
