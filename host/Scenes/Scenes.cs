namespace Host
{
    /// <summary>Registers every scene's builder with the engine, as a build's scene list does.</summary>
    public static class Scenes
    {
        public static void RegisterAll()
        {
            MenuScenes.Register();
            GameScene.Register();
            CombatTestingScene.Register();
            DemoScenes.Register();
        }
    }
}
