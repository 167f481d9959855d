/*
 * Builds the "Start" scene: a GeneralSettings object carrying the app-wide manager components and
 * an inactive test label, a SoundManager with one AudioSource child per named effect, and the
 * splash Logo, whose SplashLoader is handed the Starter and whose single clip ends with an
 * AnimationFinished event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>Effects SoundManager looks up by name, each with an AudioSource.</summary>
        public static readonly string[] soundEffects =
        {
            "Clock", "Phone", "CarSirene", "Calling", "DoorNock", "DoorBell", "DoorOpen", "PhoneSMS", "WriteOnPaper",
            "ThrowPaper", "Kiss", "Samar", "PhotoCamera", "PhoneEndCall", "Click_Interface", "Click_Forbiden",
            "Click_Choiceser", "Click_Next", "Window", "EmptyBattery", "Interphone", "HornAngryDriver", "GlassBreaking", "Money"
        };

        /// <summary>Length of the logo clip, in seconds.</summary>
        public static float logoLength = 2f;

        /// <summary>"Start": the splash, and the objects kept across scenes.</summary>
        static void BuildStart()
        {
            GameObject settings = Host.Make("GeneralSettings");
            settings.AddComponent<GeneralSettings>();
            settings.AddComponent<AssetsController>();
            settings.AddComponent<NotificationLogic>();
            settings.AddComponent<RewardAndInterstitialAds>();
            settings.AddComponent<InAppManager>();
            settings.AddComponent<LogCollector>();
            // Made inactive (third argument false) under GeneralSettings, holding the text and FPS
            // labels.
            GameObject testLabel = Host.Make("TestLabel", settings.transform, false);
            Host.Label("Text", testLabel.transform);
            Host.Label("FPS", testLabel.transform).gameObject.AddComponent<HUDFPS>();

            GameObject sound = Host.Make("SoundManager");
            // Each effect child gets its AudioSource before SoundManager is added, so its lookups
            // by name find every one.
            foreach (string effect in soundEffects) Host.Make(effect, sound.transform).AddComponent<AudioSource>();
            sound.AddComponent<SoundManager>();

            Starter starter = Host.Make("Starter").AddComponent<Starter>();
            GameObject logo = Host.Make("Logo");
            logo.AddComponent<SplashLoader>().started = starter;
            // The "Logo" state runs logoLength seconds (2 by default), then fires
            // AnimationFinished.
            logo.AddComponent<Animator>().AddState("Logo", logoLength, "AnimationFinished");
        }
    }
}
