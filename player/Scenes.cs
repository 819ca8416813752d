// The scene table: for each scene the game changes to, the root objects with the project
// components the scene holds, and their Inspector fields. Everything else comes from the engine
// stand-in's lookups (ENGINE.md rule 2).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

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
            Root<soundManager>("soundManager");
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
    }
}
