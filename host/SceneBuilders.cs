/*
 * Registers a builder with Driver for each of three scene names and builds those scenes' objects
 * in code. The loader scene gets one object carrying ScreenSettings, iOSFPS and GameLoader, with
 * an inactive logo image handed to the loader. The GDPR scene gets localization, an EventSystem
 * and a consent canvas at the root. Gdpr builds that canvas with its popups and wires every piece
 * into the matching UGDPR field, and it accepts a parent so the same canvas can be placed
 * elsewhere. The game scene builds the world first, then the UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    // One builder per scene the game loads by name: the loader (GameLoader), "_GDPRScene" and "_GameScene".
    // ("_SecondaryContentScene" is named only in WorldManager.CheckSecondaryContentLoaded, which nothing calls.)
    public static class SceneBuilders
    {
        // The first scene: it holds GameLoader, which goes on to GameLoader.sceneName.
        public const string LoaderScene = "_LoaderScene";
        public const string GdprScene = "_GDPRScene";
        public const string GameScene = "_GameScene";

        public static void RegisterAll()
        {
            Driver.RegisterScene(LoaderScene, BuildLoader);
            Driver.RegisterScene(GdprScene, BuildGdpr);
            Driver.RegisterScene(GameScene, BuildGame);
        }

        public static void BuildLoader()
        {
            var go = Build.Go("GameLoader");
            go.AddComponent<ScreenSettings>();
            go.AddComponent<iOSFPS>();
            var loader = go.AddComponent<GameLoader>();
            // The logo is created inactive, and only the reference is passed to GameLoader.
            loader.LogoForAndroid = UiKit.Image("LogoForAndroid", go.transform, false).gameObject;
        }

        public static void BuildGdpr()
        {
            GameSceneUI.EnsureLocalization();
            // Unity UI needs an EventSystem in the scene for Button and Toggle input.
            Build.Add<EventSystem>("EventSystem");
            // A null parent places the canvas at the scene root.
            Gdpr(null);
        }

        // The consent popups: the start popup in the GDPR scene; the settings also sit in the game's settings submenu.
        public static UGDPR Gdpr(Transform parent)
        {
            var canvas = UiKit.Go("GDPRCanvas", parent);
            var gdpr = canvas.AddComponent<UGDPR>();

            // All three popups are created inactive. UGDPR only receives references to them
            // through its public fields.
            var start = UiKit.Go("GDPRPopup", canvas.transform, false);
            UiKit.Text("GDPRTitle", start.transform, "Your privacy");
            UiKit.Text("GDPRText", start.transform,
                "We use your data to show you personalized content and interest-based ads. Accept to continue, or open the settings.");
            gdpr.popupStart = start;
            // The buttons are only assigned to fields here; no click listeners are added in this
            // method.
            gdpr.acceptButton = UiKit.Button("AcceptButton", start.transform);
            gdpr.settingsButton = UiKit.Button("GDPRSettingsButton", start.transform);
            gdpr.buttonLearnMore = UiKit.Button("LearnMoreButton", start.transform);
            gdpr.buttonPrivacyPolicy = UiKit.Button("PrivacyPolicyButton", start.transform);

            var settings = UiKit.Go("GDPRSettingsPopup", canvas.transform, false);
            UiKit.Text("GDPRSettingsTitle", settings.transform, "Privacy settings");
            gdpr.popupSettings = settings;
            gdpr.togglePersonalizedContent = Toggle("PersonalizedContentToggle", settings.transform, "Personalized content");
            gdpr.toggleInterestBasedAds = Toggle("InterestBasedAdsToggle", settings.transform, "Interest-based ads");
            gdpr.saveSettingsButton = UiKit.Button("SaveButton", settings.transform);

            var warning = UiKit.Go("GDPRWarningPopup", canvas.transform, false);
            UiKit.Text("GDPRWarningText", warning.transform, "Your privacy settings have changed.");
            gdpr.popupWarning = warning;
            gdpr.closeWarningButton = UiKit.Button("CloseWarningButton", warning.transform);
            return gdpr;
        }

        /// <summary>
        /// Puts a Toggle on a RectTransform object with a Text child named after it. For example,
        /// "PersonalizedContentToggle" gets a "PersonalizedContentToggleLabel" child holding the
        /// label.
        /// </summary>
        static Toggle Toggle(string name, Transform parent, string label)
        {
            var toggle = UiKit.Add<Toggle>(name, parent);
            UiKit.Text(name + "Label", toggle.transform, label);
            return toggle;
        }

        public static void BuildGame()
        {
            GameSceneWorld.Build();
            GameSceneUI.Build();
        }
    }
}
