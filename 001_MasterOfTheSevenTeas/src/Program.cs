namespace MasterOfTheSevenTeas
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (MotST game = new MotST())
            {
                game.Run();
            }
        }
    }
#endif
}
