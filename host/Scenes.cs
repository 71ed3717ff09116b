using UnityEngine;

/// <summary>
/// The scenes the game loads, each built from the view files under Resources/scenes/<scene>/:
/// one file a root object, created in the order given.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("main_menu", () => Build("main_menu", "audio_manager", "SteamManager", "main_controller", "Canvas"));
        EngineLoop.RegisterScene("loadingMain", () => Build("loadingMain", "Canvas"));
        EngineLoop.RegisterScene("Main", () => Build("Main", "audio_manager", "Canvas"));
    }

    static void Build(string scene, params string[] roots)
    {
        foreach (string root in roots)
        {
            GameObject go = Object.Instantiate(Resources.Load<GameObject>("scenes/" + scene + "/" + root));
            go.name = root;
        }
    }
}
