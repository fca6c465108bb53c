// The engine's part: the objects of the game's core scene, as the scene holds them.
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.AudioControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models;
using Assets.Scripts.Network;
using Assets.Scripts.UI.LoadingUi;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public static class CoreScene {
    /// <summary>
    /// Build copies this array into a new list for SceneManager.BuildScenes, so later changes to
    /// that list leave this array as it is.
    /// </summary>
    public static readonly string[] BuildScenes = { "CoreScene", "MainMenuSceneNew", "GameIntroScene", "FarmIsland", "HarborIsland", "LootIsland" };

    /// <summary>Builds the scene's objects inactive, wires their fields, then activates them (Awake runs then).</summary>
    public static GameManager Build() {
        SceneManager.BuildScenes = new List<string>(BuildScenes);
        // The root carries GameManager, and every other object below is made under it, either
        // directly or through UI Root and AudioSources.
        var root = new GameObject("GameManager");
        // A child made under an inactive parent is inactive in the hierarchy as well, so no
        // component added below runs Awake until the final SetActive(true).
        root.SetActive(false);
        var gameManager = root.AddComponent<GameManager>();
        root.AddComponent<ParseRestGameServerApi>();
        root.AddComponent<DontDestroyObject>();

        // UI Root parents the camera, the loader screen and the full-screen text.
        var uiRoot = Child(root, "UI Root").AddComponent<UIRoot>();
        var camera = Child(uiRoot.gameObject, "Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        var loader = Child(uiRoot.gameObject, "LoaderScreen").AddComponent<LoaderScreen>();
        // The loader's fields are filled in order of parentage: first the background sprite, then
        // its collider on that same object, then the content object that parents the player id
        // label and the progress bar.
        loader.LoaderBackground = Child(loader.gameObject, "Background").AddComponent<UISprite>();
        loader.LoaderBackgroundCollider = loader.LoaderBackground.gameObject.AddComponent<BoxCollider>();
        loader.LoaderBackgroundImage = Child(loader.gameObject, "BackgroundImage").AddComponent<UITexture>();
        loader.LoaderContent = Child(loader.gameObject, "Content");
        loader.PlayerIdText = Child(loader.LoaderContent, "PlayerId").AddComponent<UILabel>();
        loader.LoadingBar = Child(loader.LoaderContent, "ProgressBar").AddComponent<UiProgressBarController>();
        // The progress bar's Root points at the bar's own object, and its fill sprite and label
        // sit on two children of it.
        loader.LoadingBar.Root = loader.LoadingBar.gameObject;
        loader.LoadingBar.FillSprite = Child(loader.LoadingBar.gameObject, "Fill").AddComponent<UISprite>();
        loader.LoadingBar.ProgressBarLabel = Child(loader.LoadingBar.gameObject, "Label").AddComponent<UILabel>();
        var fullScreenText = Child(uiRoot.gameObject, "FullScreenText").AddComponent<FullScreenTextController>();
        // Text is a label on the controller's own object, not on a child.
        fullScreenText.Text = fullScreenText.gameObject.AddComponent<UILabel>();

        var social = Child(root, "SocialManager");
        social.AddComponent<SocialManager>();
        social.AddComponent<RatingsController>();
        social.AddComponent<AchievementsController>();

        var audio = Child(root, "AudioSources").AddComponent<AudioSourcesManager>();
        // A new AudioMixer is assigned directly rather than loaded as an asset.
        audio.Mixer = new AudioMixer();
        // The five groups hold 2, 4, 2, 2 and 2 sources, twelve children in all, each named from
        // its group and an index, such as Atmosphere0 and Atmosphere1.
        audio.AtmosphereSources = Sources(audio.gameObject, "Atmosphere", 2);
        audio.GameFxSources = Sources(audio.gameObject, "GameFx", 4);
        audio.MusicSources = Sources(audio.gameObject, "Music", 2);
        audio.AtmosphereFxSources = Sources(audio.gameObject, "AtmosphereFx", 2);
        audio.UiSoundSources = Sources(audio.gameObject, "Ui", 2);

        Child(root, "RewardedVideoPlayer").AddComponent<RewardedVideoPlayer>();
        // Activating the root runs the Awake calls held back since the start, and the GameManager
        // is returned for the caller to poll.
        root.SetActive(true);
        return gameManager;
    }

    /// <summary>
    /// Passing false to SetParent keeps the new object's local position, rotation and scale as
    /// created instead of changing them to hold its world pose.
    /// </summary>
    static GameObject Child(GameObject parent, string name) {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Makes count children named name plus index, each with an AudioSource and a
    /// SoundSourceController, and returns the controllers in creation order; a count of zero or
    /// less gives an empty list.
    /// </summary>
    static List<SoundSourceController> Sources(GameObject parent, string name, int count) {
        var list = new List<SoundSourceController>();
        for (int i = 0; i < count; i++) {
            var go = Child(parent, name + i);
            go.AddComponent<AudioSource>();
            list.Add(go.AddComponent<SoundSourceController>());
        }
        return list;
    }
}
