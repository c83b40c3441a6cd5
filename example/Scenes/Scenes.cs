// The scenes the game loads, in build order; each file under Scenes/ registers and builds its own.
namespace Example
{
    /// <summary>Scene builders; one file each under Scenes/.</summary>
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            RegisterBoot();
            RegisterMenu();
            RegisterLevel();
            RegisterEnd();
        }

        static partial void RegisterBoot();
        static partial void RegisterMenu();
        static partial void RegisterLevel();
        static partial void RegisterEnd();
    }
}
