public static partial class Scenes
{
    static void BuildMenu() { }
    static void BuildCutscene() { }
    static void BuildLevel() { }
    static void BuildArena() { }
    static void RegisterResources() { }
}
