// The scenes an editor would have held, built from the project's own components with blank placeholder art.
// Each scene is built under inactive roots, its fields set, then switched on, as a loaded scene wakes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    public const string Menu = "Menu";
    public const string Cutscene = "Episode_1_Bridge_Cutscene_Start";
    public const string Level = "Episode_1_Bridge";
    public const string Level2 = "Episode_2_Forest";
    public const string Arena = "Arena_1";
    // The project's layers as the code names and numbers them (RagDollManager sets 9 and 15).
    public const int EnemyLayer = 8, RagdollLayer = 9, CarLayer = 10, NoCollisionsLayer = 15;

    /// Registers every scene by name in build order (the menu is index 0) and the Resources the game loads.
    public static void Register()
    {
        Host.Reset();
        // A fixed seed, so that a run on the same input plays the same game.
        UnityEngine.Random.Generator = new System.Random(1);
        LayerMask.SetLayerName(EnemyLayer, "Enemy");
        LayerMask.SetLayerName(RagdollLayer, "Ragdoll");
        LayerMask.SetLayerName(CarLayer, "Car");
        LayerMask.SetLayerName(NoCollisionsLayer, "NoCollisions");
        BuildWeapons();
        BuildEnemies();
        RegisterResources();
        Host.RegisterScene(Menu, BuildMenu);
        Host.RegisterScene(Cutscene, BuildCutscene);
        Host.RegisterScene(Level, BuildLevel);
        Host.RegisterScene(Level2, BuildLevel);   // the second campaign level: the same ground and spawner
        Host.RegisterScene(Arena, BuildArena);
    }

    /// A GameObject under parent (inactive when it is a root), with the given components added.
    public static GameObject Node(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = Host.Create(name, parent);
        if (parent == null)
            go.SetActive(false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    /// Switches built roots on, which wakes their scripts as a scene load does.
    public static void Wake(params GameObject[] roots)
    {
        foreach (GameObject root in roots)
            root.SetActive(true);
    }

    public static AnimationClip Clip(string name, float length = 1f) { return AnimationClip.Create(name, length); }
    public static AudioClip Sound(string name, float length = 0.5f) { return AudioClip.Create(name, length); }
    public static AudioClip[] Sounds(string name, int count = 2)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
            clips[i] = Sound(name + i);
        return clips;
    }
    public static Sprite Icon(string name)
    {
        Texture2D tex = new Texture2D(64, 64) { name = name };
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
