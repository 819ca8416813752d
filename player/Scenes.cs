// The scene table: for each scene the game changes to, the root objects with the project
// components the scene holds, and their Inspector fields. Everything else comes from the engine
// stand-in's lookups (ENGINE.md rule 2).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Scenes
    {
        static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            { "Prepare", Prepare },
            { "GarvetraLogo", GarvetraLogo },
            { "Confirm", () => Root<ConfirmController>("Confirm") },
            { "Kiyaku", Kiyaku },
            { "Home", Home },
            { "Collection", Collection },
        };

        public static bool Build(string sceneName)
        {
            if (!table.TryGetValue(sceneName, out Action build)) return false;
            build();
            return true;
        }

        /// <summary>Adds the project components that a prefab carries.</summary>
        public static void BuildPrefab(string path, GameObject prefab)
        {
            if (path == "Common/Prefab/UI.Config")
            {
                // The SE slider's Inspector event plays the SE while it moves.
                GameObject slider = prefab.transform.Find("Mask/se_slider").gameObject;
                configPlaySliderSe se = slider.AddComponent<configPlaySliderSe>();
                slider.GetComponent<Slider>().onValueChanged.AddListener(value => se.onSliderSe());
            }
            if (path == "Collection/Prefab/button.normal")
            {
                // A puzzle's frame in the collection grid: its taps open the detail; the marks wait hidden.
                prefab.AddComponent<CollectionContentButtonEvent>();
                Hidden(prefab.transform, "pause", "push");
            }
        }

        /// <summary>Objects that the scene holds hidden until the code shows them.</summary>
        static void Hidden(Component root, params string[] paths)
        {
            foreach (string path in paths) root.transform.Find(path).gameObject.SetActive(false);
        }

        /// <summary>A root object holding T; Awake runs after the Inspector fields are set.</summary>
        static T Root<T>(string name, Action<T> inspector = null) where T : MonoBehaviour
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            inspector?.Invoke(component);
            go.SetActive(true);
            return component;
        }

        static void Prepare()
        {
            Root<DataDescriptor>("DataDescriptor");
            Root<HttpCommon>("HttpCommon");
            // The achievements live on the sound object, so they are there in every later scene.
            Root<soundManager>("soundManager").gameObject.AddComponent<AchievementManager>();
            Root<PrepareController>("Prepare");
        }

        static void GarvetraLogo()
        {
            GarvetraLogoController logo = Root<GarvetraLogoController>("GarvetraLogo");
            Hidden(logo, "UI.GarvetraLogo/bg/garvetra");
            // The Inspector wires the filter's tap to GameStart (the code adds it again for a player who agreed).
            EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            entry.callback.AddListener(data => logo.GameStart(null));
            new GameObject("NextSceneFilter").GetComponent<EventTrigger>().triggers.Add(entry);
        }

        static void Kiyaku()
        {
            Hidden(Root<KiyakuController>("Kiyaku"), "UI.Country", "UI.TermsYesNo", "UI.PrivacyConfirm", "UI.Terms");
        }
    

        static void Home()
        {
            GameObject root = new GameObject("Root");
            root.SetActive(false);
            root.AddComponent<HomeController>();
            root.AddComponent<configManager>().fromScene = "home";
            for (int i = 1; i <= 4; i++)
                root.transform.Find("AsyncLoad/Puzzle.Select.Contents/Button.puzzle" + i + "/preview").gameObject.AddComponent<previewManager>();
            root.transform.Find("UI.PboxOpen").gameObject.AddComponent<HookHomeAnimation>().root = root;
            // The clear-rate button sits in the collection area (both are looked up by name).
            root.transform.Find("UI.Home/collection.area/button.bg.percent");
            Hidden(root.transform, "UI.PuzzleSelect", "AsyncLoad", "SwitchFilter", "UI.RockOpen", "UI.PboxOpen", "UI.CommonInfo",
                "UI.Home/button.Puzzleplay/hand_anime", "UI.Home/Boss.Area/boss_standby", "UI.Home/Boss.Area/text.image.Count");
            for (int i = 1; i <= 4; i++)
                Hidden(root.transform, "AsyncLoad/Puzzle.Select.Contents/Button.puzzle" + i + "/preview", "AsyncLoad/Puzzle.Select.Contents/Button.puzzle" + i + "/playmark");
            foreach (string mark in new[] { "01star", "02star", "03star", "04star", "05star", "midboss", "boss" })
                Hidden(root.transform, "UI.PboxOpen/jumpout/star/" + mark);
            foreach (string icon in new[] { "01icon_action", "02icon_tate", "03icon_quizdama", "04icon_sports", "05icon_rpg",
                "06icon_yoko_stg", "07icon_animal", "08icon_itemtakara", "09icon_girl", "10icon_other" })
                Hidden(root.transform, "UI.PboxOpen/jumpout/themeIcon/" + icon);
            root.SetActive(true);
            Root<ReviewPopupController>("ReviewManager");
        }

        static void Collection()
        {
            Root<CollectionController>("Collection", collection =>
            {
                collection.gameObject.AddComponent<ShareManager>();
                // The clear count sits in the collection window (looked up by name, and by path for its colour).
                collection.transform.Find("Collection.Window/fraction");
                // The recycling scroll view's content, in a viewport as wide as the screen.
                RectTransform viewport = (RectTransform)collection.transform.Find("Collection.Window/Mask/Collection.Scroll/Viewport");
                viewport.sizeDelta = new Vector2(Screen.width, viewport.sizeDelta.y);
                RecyclableItemsScrollContent content = viewport.Find("Content").gameObject.AddComponent<RecyclableItemsScrollContent>();
                typeof(CollectionController).GetField("scrollContent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(collection, content);
                Hidden(collection, "UI.CollectionPopUp", "PopupContent");
                // The genre tabs; the frame of the chosen one shows.
                foreach (string genre in new[] { "action", "shooting", "thought", "sports", "adventure", "gradius", "parodius", "bomber", "tokimemo", "dracura" })
                    Hidden(collection, "Genres/button." + genre + "/waku_push");
            });
        }
    }
}
