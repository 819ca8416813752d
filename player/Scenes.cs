// The scene table: for each scene the game changes to, the root objects with the project
// components the scene holds, and their Inspector fields. Everything else comes from the engine
// stand-in's lookups.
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
        /// <summary>
        /// Maps each scene name the game asks for to the method that builds it. A name missing from
        /// this table makes Build return false, so the engine gets no objects for that scene. The
        /// short scenes are lambdas that make one controller root and, for News, hide its info
        /// panel.
        /// </summary>
        static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            { "Prepare", Prepare },
            { "GarvetraLogo", GarvetraLogo },
            { "Confirm", () => Root<ConfirmController>("Confirm") },
            { "Kiyaku", Kiyaku },
            { "Home", Home },
            { "Collection", Collection },
            { "PlayGame", PlayGame },
            { "News", () => Hidden(Root<NewsController>("News"), "UI.CommonInfo") },
            { "Help", Help },
            { "Howtoplay", () => Root<HowtoplayController>("Howtoplay") },
            { "License", () => Root<LicenseController>("License") },
            { "Other", Other },
        };

        /// <summary>
        /// Called by the engine through Engine.SceneBuilder, which Host.Start sets before booting
        /// "Prepare". The return value tells the engine whether the name is known.
        /// </summary>
        public static bool Build(string sceneName)
        {
            if (!table.TryGetValue(sceneName, out Action build)) return false;
            // The build method runs immediately and makes every root of the scene before Build
            // returns true.
            build();
            return true;
        }

        /// <summary>Adds the project components that a prefab carries.</summary>
        public static void BuildPrefab(string path, GameObject prefab)
        {
            // The path strings are compared exactly, so each prefab gets its components only when
            // it is loaded under this exact path.
            if (path == "Common/Prefab/UI.Config")
            {
                // The SE slider's Inspector event plays the SE while it moves.
                GameObject slider = prefab.transform.Find("Mask/se_slider").gameObject;
                // The component is added to the slider child found under Mask, not to the prefab
                // root.
                configPlaySliderSe se = slider.AddComponent<configPlaySliderSe>();
                // The listener ignores the new value and calls onSliderSe on every change,
                // including one made by Host.Slider setting value directly.
                slider.GetComponent<Slider>().onValueChanged.AddListener(value => se.onSliderSe());
            }
            // This if starts a new chain, so the Config branch above does not stop the info and
            // collection checks. Only one of these two paths can match.
            if (path == "Common/Prefab/info") prefab.transform.Find("waku").gameObject.AddComponent<NewsButtonEvent>();
            else if (path == "Collection/Prefab/button.normal")
            {
                // A puzzle's frame in the collection grid: its taps open the detail; the marks wait hidden.
                prefab.AddComponent<CollectionContentButtonEvent>();
                // The pause and push marks are set inactive on the prefab object itself, before
                // any code shows them.
                Hidden(prefab.transform, "pause", "push");
            }
        }

        /// <summary>Objects that the scene holds hidden until the code shows them.</summary>
        static void Hidden(Component root, params string[] paths)
        {
            // Each path is looked up from the given root, so nested paths work. When a parent and
            // one of its children are both listed, the child stays inactive after the code shows
            // the parent.
            foreach (string path in paths) root.transform.Find(path).gameObject.SetActive(false);
        }

        /// <summary>A root object holding T; Awake runs after the Inspector fields are set.</summary>
        static T Root<T>(string name, Action<T> inspector = null) where T : MonoBehaviour
        {
            // The object is made inactive before the component is added. Awake is then deferred
            // until SetActive(true), after the inspector callback has filled in the fields.
            GameObject go = new GameObject(name);
            go.SetActive(false);
            T component = go.AddComponent<T>();
            // With no callback, the component keeps its default field values when Awake runs.
            inspector?.Invoke(component);
            go.SetActive(true);
            // The component is returned so that callers can hide children or wire events on its
            // object.
            return component;
        }

        static void Prepare()
        {
            // Each Root call activates its object before the next one is made. These four objects
            // therefore wake in this order, and PrepareController is added last, after the other
            // three are already active.
            Root<DataDescriptor>("DataDescriptor");
            Root<HttpCommon>("HttpCommon");
            // The achievements live on the sound object, so they are there in every later scene.
            Root<soundManager>("soundManager").gameObject.AddComponent<AchievementManager>();
            Root<PrepareController>("Prepare");
        }

        static void GarvetraLogo()
        {
            // The logo child is hidden here, so it stays off until the controller shows it.
            GarvetraLogoController logo = Root<GarvetraLogoController>("GarvetraLogo");
            Hidden(logo, "UI.GarvetraLogo/bg/garvetra");
            // The Inspector wires the filter's tap to GameStart (the code adds it again for a player who agreed).
            EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            // The listener drops the event data and calls GameStart with null.
            entry.callback.AddListener(data => logo.GameStart(null));
            // The filter is a separate root object. Its EventTrigger gets a PointerClick entry,
            // and Host.Click reaches that entry through the trigger's pointer-click handler.
            new GameObject("NextSceneFilter").GetComponent<EventTrigger>().triggers.Add(entry);
        }

        static void Kiyaku()
        {
            // All four panels start inactive, so on entry the Kiyaku root shows only what
            // KiyakuController itself turns on.
            Hidden(Root<KiyakuController>("Kiyaku"), "UI.Country", "UI.TermsYesNo", "UI.PrivacyConfirm", "UI.Terms");
        }
    

        static void Home()
        {
            // Root<T> is not used here because the Home root carries several components. The
            // object is kept inactive by hand until the end of the method.
            GameObject root = new GameObject("Root");
            root.SetActive(false);
            root.AddComponent<HomeController>();
            // fromScene is set while the root is still inactive, so configManager's Awake sees
            // "home".
            root.AddComponent<configManager>().fromScene = "home";
            for (int i = 1; i <= 4; i++)
                root.transform.Find("AsyncLoad/Puzzle.Select.Contents/Button.puzzle" + i + "/preview").gameObject.AddComponent<previewManager>();
            // HookHomeAnimation gets a reference to the root object, not to the HomeController
            // component.
            root.transform.Find("UI.PboxOpen").gameObject.AddComponent<HookHomeAnimation>().root = root;
            // The clear-rate button sits in the collection area (both are looked up by name).
            root.transform.Find("UI.Home/collection.area/button.bg.percent");
            // The hand animation, boss standby and count are hidden only under UI.Home. Their
            // parent UI.Home is not in this list and stays active.
            Hidden(root.transform, "UI.PuzzleSelect", "AsyncLoad", "SwitchFilter", "UI.RockOpen", "UI.PboxOpen", "UI.CommonInfo",
                "UI.Home/button.Puzzleplay/hand_anime", "UI.Home/Boss.Area/boss_standby", "UI.Home/Boss.Area/text.image.Count");
            for (int i = 1; i <= 4; i++)
                Hidden(root.transform, "AsyncLoad/Puzzle.Select.Contents/Button.puzzle" + i + "/preview", "AsyncLoad/Puzzle.Select.Contents/Button.puzzle" + i + "/playmark");
            // Seven marks are hidden: five stars plus midboss and boss. One of them is expected to
            // be turned on per opened box.
            foreach (string mark in new[] { "01star", "02star", "03star", "04star", "05star", "midboss", "boss" })
                Hidden(root.transform, "UI.PboxOpen/jumpout/star/" + mark);
            // The ten theme icons are hidden the same way under themeIcon.
            foreach (string icon in new[] { "01icon_action", "02icon_tate", "03icon_quizdama", "04icon_sports", "05icon_rpg",
                "06icon_yoko_stg", "07icon_animal", "08icon_itemtakara", "09icon_girl", "10icon_other" })
                Hidden(root.transform, "UI.PboxOpen/jumpout/themeIcon/" + icon);
            // All Home components wake here, after every field has been set and every hidden
            // object has been switched off.
            root.SetActive(true);
            // ReviewManager is made after Home is active, so its Awake runs after
            // HomeController's.
            Root<ReviewPopupController>("ReviewManager");
        }

        // ---- PlayGame: the board, its clues and tools, the header, the footer ----

        /// <summary>Tiles and clue tiles are 0.45 world units; the board's centre sits right of and below the clues.</summary>
        const float TileSize = 0.45f;
        /// <summary>
        /// This is the world position of the PlayArea root and of the colour answer. The mask and
        /// pointer positions below are offset from it.
        /// </summary>
        static readonly Vector3 BoardCentre = new Vector3(2.775f, -0.5f, 0f);

        /// <summary>A prefab asset the scene's Inspector points at (a blank prefab object, scaled, with the components given).</summary>
        static GameObject Prefab(string name, float scale, string tag = "Untagged", bool collider = false)
        {
            // The prefab is loaded by name under PlayGame/Prefab/, and the scale and tag are set
            // on that loaded object.
            GameObject prefab = Resources.Load<GameObject>("PlayGame/Prefab/" + name);
            // Only x and y are scaled, so a tile prefab with scale 0.45 is 0.45 by 0.45 world
            // units with depth 1.
            prefab.transform.localScale = new Vector3(scale, scale, 1f);
            prefab.tag = tag;
            if (collider) prefab.GetComponent<BoxCollider2D>();
            return prefab;
        }

        /// <summary>
        /// This places an existing child at a local x, y with z set to 0. It returns the GameObject
        /// so callers can chain Find and AddComponent.
        /// </summary>
        static GameObject At(Transform parent, string path, float x, float y)
        {
            Transform t = parent.Find(path);
            t.localPosition = new Vector3(x, y, 0f);
            return t.gameObject;
        }

        static void OnClick(GameObject go, UnityEngine.Events.UnityAction action)
        {
            // Host.Click calls every IPointerClickHandler on the object, and Button is one of
            // them. A click command on this object therefore runs the listeners in the order they
            // were added.
            go.GetComponent<Button>().onClick.AddListener(action);
        }

        /// <summary>
        /// One PointerDown entry is made per call, holding all the actions given. Each action runs
        /// in argument order whenever the trigger's pointer-down fires, which happens from
        /// Host.Click and from the pressed object in Host.Drag.
        /// </summary>
        static void OnPointerDown(GameObject go, params UnityEngine.Events.UnityAction[] actions)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            // The foreach variable is a fresh variable each pass, so each lambda calls its own
            // action. The event data is ignored.
            foreach (UnityEngine.Events.UnityAction action in actions) entry.callback.AddListener(data => action());
            go.GetComponent<EventTrigger>().triggers.Add(entry);
        }

        static void PlayGame()
        {
            // The main camera is taken before any PlayGame object exists and is later handed to
            // cameraManager.
            Camera camera = Camera.main;
            Transform ui = new GameObject("UI").transform;
            Transform header = At(ui, "UI.PuzzleHeader", 0f, 9f).transform;
            Transform footer = At(ui, "UI.PuzzleFooter", 0f, -8f).transform;
            // With x = -4 + 4i, the footer's three groups sit at x = -4, 0 and 4: tool,
            // tool_option and undo_redo.
            for (int i = 0; i < 3; i++) At(footer, new[] { "tool", "tool_option", "undo_redo" }[i], -4f + 4f * i, 0f);
            At(footer, "tool_option/arrows", -4f, -2f);
            // The main-toolbar maru button carries gameBtn and is handed to several managers as
            // gameBtnObj.
            GameObject maruBtn = footer.Find("tool/Button_maru").gameObject;
            gameBtn tools = maruBtn.AddComponent<gameBtn>();
            header.Find("UI.Count").gameObject.AddComponent<PuzzleClock>();
            header.Find("button.hint").gameObject.AddComponent<HintClock>();
            new GameObject("preview").AddComponent<previewManager>();

            // The board: its pivot, the tiles' mat and the markers of each row and column; the clue mats.
            GameObject playArea = new GameObject("PlayArea");
            playArea.transform.position = BoardCentre;
            GameObject pivot = playArea.transform.Find("playMat_pivot").gameObject;
            GameObject playMat = pivot.transform.Find("playMat").gameObject;
            // first = -0.45 * 15 / 2 + 0.225 = -3.15, the x of the first tile column's centre on a
            // 15-by-15 board.
            float first = -TileSize * 15 / 2 + TileSize / 2;
            for (int n = 0; n < 15; n++)
            {
                // Row markers sit at x = -3.15 and y = 3.375 - 0.45n. For example, n = 0 gives
                // 3.375 and n = 14 gives -2.925, half a tile above each row's centre.
                playMat.transform.Find("qtile_yoko_posMarker" + n).localPosition = new Vector3(first, -first + TileSize / 2 - TileSize * n, 0f);
                // Column markers sit at x = -3.15 + 0.45n (from -3.15 to 3.15 at n = 14), all on
                // the line y = 3.375 above the first row.
                playMat.transform.Find("qtile_tate_posMarker" + n).localPosition = new Vector3(first + TileSize * n, -first + TileSize / 2, 0f);
            }
            GameObject rowPivot = new GameObject("rowMat_pivot"), colPivot = new GameObject("colMat_pivot");
            GameObject rowKeyMat = rowPivot.transform.Find("rowKeyMat").gameObject, colKeyMat = colPivot.transform.Find("colKeyMat").gameObject;
            // half = 3.375 is half the board's width. top = -0.5 + 3.375 + 0.225 = 3.1.
            float half = TileSize * 15 / 2, top = BoardCentre.y + half + TileSize / 2;
            Transform masks = new GameObject("masks").transform;
            // maskTop sits at y = 3.6, and maskBot at 3.1 - 6.75 - 0.5 = -4.15. Both are at x =
            // 2.775.
            GameObject maskTop = At(masks, "maskTop", BoardCentre.x, top + 0.5f), maskBot = At(masks, "maskBot", BoardCentre.x, top - 2 * half - 0.5f);
            // maskLeft sits at x = 2.775 - 3.375 - 0.5 = -1.1, and maskRight at 6.65. Both are at
            // the board's centre y of -0.5.
            GameObject maskLeft = At(masks, "maskLeft", BoardCentre.x - half - 0.5f, BoardCentre.y), maskRight = At(masks, "maskRight", BoardCentre.x + half + 0.5f, BoardCentre.y);
            GameObject pointer = new GameObject("playerPointTile");
            GameObject scalingPoint = new GameObject("rayCastScalingPoint");
            // The scaling point is half a tile above the board's centre, at (2.775, -0.275, 0).
            scalingPoint.transform.position = BoardCentre + new Vector3(0f, TileSize / 2, 0f);
            GameObject countANumber = new GameObject("countANumber");
            // The absorber blocks the board's touches while a popup or menu is open.
            GameObject absorber = new GameObject("absorber");
            // At a scale of 30 by 30 the absorber's collider covers far more than the 6.75-unit
            // board. It starts inactive, and tileManager, hintManager and pauseManager get it to
            // turn on.
            absorber.transform.localScale = new Vector3(30f, 30f, 1f);
            absorber.GetComponent<BoxCollider2D>();
            absorber.SetActive(false);

            GameObject script = new GameObject("Script");
            script.SetActive(false);
            playGame play = script.AddComponent<playGame>();
            // The game starts in the LOADING status, which is set before playGame's Awake.
            play.gameStatus = GAMESTATUS.LOADING;
            play.debugBtn = ui.Find("button.debug").GetComponent<Button>();
            script.AddComponent<puzzleLoad>();
            tileManager tiles = script.AddComponent<tileManager>();
            // Only the tile prefab gets the "tile" tag and a collider. The clue, guide, line and
            // yose prefabs keep "Untagged".
            tiles.tilePrefab = Prefab("tile", TileSize, "tile", true);
            tiles.qTilePrefab = Prefab("qTile", TileSize);
            tiles.countGuidePrefab = Prefab("countGuide", TileSize);
            tiles.hitLinePrefab = Prefab("hitLine", TileSize);
            tiles.yosePrefab = Prefab("yose", TileSize);
            tiles.playMat = playMat;
            tiles.rowKeyMat = rowKeyMat;
            tiles.colKeyMat = colKeyMat;
            tiles.gameBtnObj = maruBtn;
            tiles.countANumber = countANumber;
            tiles.absoberObj = absorber;
            tiles.tileBg2Sprite = Resources.Load<Sprite>("puzzle/Texture/tile_bg2");
            tiles.tileBatsu2Sprite = Resources.Load<Sprite>("puzzle/Texture/tile_batsu2");
            tiles.answerQTileBgSprite = Resources.Load<Sprite>("puzzle/Texture/qtile_answer");
            // This debugText is reused by both the puzzle pickers and the auto-batsu toggle, so
            // their output goes to one text object.
            tiles.debugTextObj = ui.Find("debugText").gameObject.AddComponent<debugText>();
            gameUi toolUi = ui.Find("gameUi").gameObject.AddComponent<gameUi>();
            toolUi.maruTexture = Resources.Load<Texture>("puzzle/Texture/maru");
            toolUi.batsuTexture = Resources.Load<Texture>("puzzle/Texture/batsu");
            toolUi.normalTexture = Resources.Load<Texture>("puzzle/Texture/eraser");
            usedNumberKeyManager used = script.AddComponent<usedNumberKeyManager>();
            used.playMat = playMat;
            used.rowKeyMat = rowKeyMat;
            used.colKeyMat = colKeyMat;
            script.AddComponent<multiTouch>().gameBtnObj = maruBtn;
            script.AddComponent<touch>();
            script.AddComponent<testFunc>();
            playerPointTile point = script.AddComponent<playerPointTile>();
            point.playerPointTileObj = pointer;
            point.playMat = playMat;
            point.gameBtnObj = maruBtn;
            point.scriptObg = script;
            playMatManager mat = script.AddComponent<playMatManager>();
            mat.playMatObj = playMat;
            mat.playMat_pivot = pivot;
            mat.rowMat_pivot = rowPivot;
            mat.colMat_pivot = colPivot;
            mat.maskTop = maskTop;
            mat.maskBot = maskBot;
            mat.maskLeft = maskLeft;
            mat.maskRight = maskRight;
            kakudaiBtn zoom = script.AddComponent<kakudaiBtn>();
            zoom.playMat_pivot = pivot;
            zoom.playMat = playMat;
            zoom.rowKeyMat = rowKeyMat;
            zoom.colKeyMat = colKeyMat;
            zoom.rowMat_pivot = rowPivot;
            zoom.colMat_pivot = colPivot;
            zoom.playerPointTileObj = pointer;
            zoom.rayCastScalingPointObj = scalingPoint;
            zoom.zoomInOutObj = footer.Find("Button_kakudai").GetComponent<Image>();
            cameraManager cameras = script.AddComponent<cameraManager>();
            cameras.cameraObj = camera.gameObject;
            cameras.localizeText = ui.Find("text.localize").GetComponent<Text>();
            // The second configManager in the game is made here, with fromScene "playGame". The
            // pause menu's config icon opens this one.
            script.AddComponent<configManager>().fromScene = "playGame";
            script.AddComponent<tutorialManager>();
            hintManager hints = script.AddComponent<hintManager>();
            hints.scriptObg = script;
            hints.playMat = playMat;
            hints.absoberObj = absorber;
            script.AddComponent<backKeyManager>();
            pauseManager pause = script.AddComponent<pauseManager>();
            pause.pauseObj = ui.Find("UI.Pause").gameObject;
            pause.absoberObj = absorber;
            pause.pauseBtnObj = header.Find("button.pause").gameObject;
            // The result: the answer's colour picture over the board, and the result window in place of the header and footer.
            playResult result = script.AddComponent<playResult>();
            // The answer subtree under UI.Result holds the colour image, the share button and the
            // home button.
            Transform window = ui.Find("UI.Result"), ans = window.Find("result/ans");
            GameObject colour = new GameObject("ColorAnswer");
            colour.transform.position = BoardCentre;
            // At the result, the footer and header are the objects turned off, and the result
            // window and colour picture are the ones turned on.
            result.offObj1 = footer.gameObject;
            result.offObj2 = header.gameObject;
            result.onObj1 = window.gameObject;
            result.onObj2 = colour;
            result.colorAnsObj = ans.Find("ans/color").GetComponent<Image>();
            // The board-sized colour picture is a SpriteRenderer on ColorAnswer, placed at
            // BoardCentre. The window version is an Image.
            result.colorAns2Obj = colour.GetComponent<SpriteRenderer>();
            result.debugBtn = play.debugBtn;
            script.AddComponent<ShareManager>();
            tools.scriptObg = script;
            tools.img_maru = Resources.Load<Sprite>("puzzle/Texture/maru");
            tools.img_batsu = Resources.Load<Sprite>("puzzle/Texture/batsu");
            tools.img_eraser = Resources.Load<Sprite>("puzzle/Texture/eraser");
            // The pressed sprites are the ones getMode reads the selected tool from.
            tools.img_maru2 = Resources.Load<Sprite>("puzzle/Texture/pencil_press");
            tools.img_batsu2 = Resources.Load<Sprite>("puzzle/Texture/batsu_press");
            tools.img_eraser2 = Resources.Load<Sprite>("puzzle/Texture/eraser_press");

            // The Inspector's events.
            OnClick(footer.Find("undo_redo/Button_undo").gameObject, tiles.doUndo);
            OnClick(footer.Find("undo_redo/Button_redo").gameObject, tiles.doRedo);
            OnClick(maruBtn, tools.maruPush);
            OnClick(footer.Find("tool/Button_batsu").gameObject, tools.batsuPush);
            OnClick(footer.Find("tool/Button_eraser").gameObject, tools.eraserPush);
            // The tool_option buttons have the same names as the main tool buttons but call the
            // _Tool2 handlers. Paths must keep the group prefix to tell them apart.
            OnClick(footer.Find("tool_option/Button_maru").gameObject, tools.maruPush_Tool2);
            OnClick(footer.Find("tool_option/Button_batsu").gameObject, tools.batsuPush_Tool2);
            OnClick(footer.Find("tool_option/Button_eraser").gameObject, tools.eraserPush_Tool2);
            OnClick(footer.Find("tool_option/maru_straight").gameObject, tools.pushLockBtnMaru);
            OnClick(footer.Find("tool_option/batsu_straight").gameObject, tools.pushLockBtnBatsu);
            OnClick(footer.Find("tool_option/eraser_straight").gameObject, tools.pushLockBtnEraser);
            // toolSelectSe is added after each tool's push listener, so on a click the tool
            // changes before the sound plays.
            foreach (string path in new[] { "tool/Button_maru", "tool/Button_batsu", "tool/Button_eraser" })
                OnClick(footer.Find(path).gameObject, tools.toolSelectSe);
            // Both methods run on one pointer-down, press first, then keep. Nothing is wired here
            // to stop the keep on pointer-up.
            OnPointerDown(footer.Find("tool_option/arrows/Button_up").gameObject, point.startKeyPressUp, point.startKeyKeepUp);
            OnPointerDown(footer.Find("tool_option/arrows/Button_down").gameObject, point.startKeyPressDown, point.startKeyKeepDown);
            OnPointerDown(footer.Find("tool_option/arrows/Button_left").gameObject, point.startKeyPressLeft, point.startKeyKeepLeft);
            OnPointerDown(footer.Find("tool_option/arrows/Button_right").gameObject, point.startKeyPressRight, point.startKeyKeepRight);
            OnClick(ans.Find("timeset/button_sns").gameObject, result.pushSnsBtn);
            OnClick(ans.Find("button_home").gameObject, result.goTitle);
            // The magnifier button sets the scaling point, while the camera buttons zoom the
            // camera itself.
            OnClick(footer.Find("Button_kakudai").gameObject, zoom.setScalePoint);
            OnClick(footer.Find("camera/Button_zoomin").gameObject, cameras.kakudaiCamera);
            OnClick(footer.Find("camera/Button_zoomout").gameObject, cameras.syukusyouCamera);

            // The tutorial: its window, a centre popup over the board (the absorber is on while it shows) that pages by flick
            // (tutorialFlick) and by tap (a Button), and its guide above the board (the absorber is off then), each with a
            // skip button; hidden until tutorialManager shows them.
            tutorialManager tutorial = script.GetComponent<tutorialManager>();
            // The window is placed at the centre of the tutorial UI, and the guide 6 units above
            // it.
            Transform tutorialUi = ui.Find("UI.Tutorial");
            GameObject tutorialWindow = At(tutorialUi, "window", 0f, 0f), guide = At(tutorialUi, "guide", 0f, 6f);
            tutorialFlick flick = tutorialWindow.AddComponent<tutorialFlick>();
            flick.scriptObg = script;
            // Flicks at 270 and 90 degrees call OnTutorialFlickLeft and OnTutorialFlickRight by
            // name.
            flick.rules = new[]
            {
                new FlickCallBackRule { deg = 270, callbackName = "OnTutorialFlickLeft" },
                new FlickCallBackRule { deg = 90, callbackName = "OnTutorialFlickRight" },
            };
            // A tap anywhere on the window pages the tutorial through its Button.
            OnClick(tutorialWindow, tutorial.pushTutorialWin);
            // Each skip button is placed before it is wired: at (2, -3) in the window and at (2,
            // 0) in the guide. Both call the same skip method.
            OnClick(At(tutorialWindow.transform, "button.skip", 2f, -3f), tutorial.pushTutorialWinSkip);
            OnClick(At(guide.transform, "button.skip", 2f, 0f), tutorial.pushTutorialWinSkip);
            // Both parts are hidden last, after their children have been positioned and wired.
            Hidden(tutorialUi, "window", "guide");

            // The pause menu (a popup at the centre, the absorber under it), the hint button, and the debug tools
            // (the debug button, hidden by playGame, opens its menu; the menu sits above the header, off the board).
            Transform pauseMenu = pause.pauseObj.transform;
            // The header's pause button and the menu's resume icon both call changePauseWindow, so
            // each press flips the menu open or shut.
            OnClick(pause.pauseBtnObj, pause.changePauseWindow);
            OnClick(pauseMenu.Find("icon_resume").gameObject, pause.changePauseWindow);
            OnClick(pauseMenu.Find("icon_title").gameObject, pause.pushPauseTitle);
            OnClick(pauseMenu.Find("icon_restart").gameObject, pause.pushPauseRestart);
            // The trash icon gets two listeners, so one click runs pushPauseDelete and then
            // showJudgmentDelete.
            OnClick(pauseMenu.Find("icon_trush").gameObject, pause.pushPauseDelete);
            OnClick(pauseMenu.Find("icon_trush").gameObject, pause.showJudgmentDelete);
            // The config opened here belongs to the configManager on Script, the one with
            // fromScene "playGame".
            OnClick(pauseMenu.Find("icon_config").gameObject, script.GetComponent<configManager>().openConfig);
            // The help icon: no file of the play screen holds a help method, so no event is wired to it.
            pauseMenu.Find("icon_help").GetComponent<Button>();
            GameObject hintBtn = header.Find("button.hint").gameObject;
            // The hint clock's limit is 600 seconds, set before its object wakes with the rest of
            // the scene.
            hintBtn.GetComponent<HintClock>().LimitSecond = 600;
            OnClick(hintBtn, hints.pushHintBtn);
            GameObject debugBtn = play.debugBtn.gameObject;
            // The debug button sits at (3, 9), on the header's row at y = 9.
            debugBtn.transform.localPosition = new Vector3(3f, 9f, 0f);
            // The debug UI is placed at y = 11, above the header at 9, so its menu does not cover
            // the board.
            Transform debugUi = At(ui, "UI.Debug", 0f, 11f).transform, canvas = debugUi.Find("Canvas");
            debugMenu debug = debugBtn.AddComponent<debugMenu>();
            debug.menuObj = debugUi.gameObject;
            debug.scriptObj = script;
            debug.goalGraObj = At(ui, "image.goalGra", BoardCentre.x, BoardCentre.y);
            canvas.Find("puzzleId_text").gameObject.AddComponent<debugText>();
            OnClick(debugBtn, debug.onOffPush);
            OnClick(canvas.Find("button.reset").gameObject, debug.gameReset);
            OnClick(canvas.Find("button.title").gameObject, debug.goTitle);
            OnClick(canvas.Find("button.goal").gameObject, debug.goGoal);
            OnClick(canvas.Find("button.config").gameObject, debug.goConfig);
            OnClick(canvas.Find("button.tool2").gameObject, debug.goTool2);
            OnClick(canvas.Find("button.result").gameObject, debug.goPlayGameTest);
            OnClick(canvas.Find("button.goalGra").gameObject, debug.goGoalGra);
            OnClick(canvas.Find("button.deleteHint").gameObject, hints.deleteHintPower);
            // The puzzle picker: one dropdown for each part of the id (<id>_<A>_<B>); its list (the Template, shown while it is open) scrolls to the choice.
            string[] parts = { "id", "numA", "numB" };
            // Each pass wires one dropdown: id, numA, then numB.
            for (int i = 0; i < parts.Length; i++)
            {
                GameObject dropdownObj = canvas.Find("dropdown." + parts[i]).gameObject;
                Dropdown dropdown = dropdownObj.GetComponent<Dropdown>();
                debugDropdown picker = dropdownObj.AddComponent<debugDropdown>();
                picker.scriptObj = script;
                picker.debugTextObj = tiles.debugTextObj;
                picker.findBatsu = canvas.Find("findBatsu").gameObject;
                // debugNum is 2, 3 and 4 for id, numA and numB.
                picker.debugNum = i + 2;
                // The private field "dropdown" is set by reflection, since the picker has no
                // public field for its Dropdown.
                typeof(debugDropdown).GetField("dropdown", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(picker, dropdown);
                dropdown.onValueChanged.AddListener(picker.OnValueChanged);
                GameObject list = dropdownObj.transform.Find("Template").gameObject;
                // Each dropdown's Template list gets its own scroll helper bound to that dropdown,
                // and the list starts inactive.
                list.AddComponent<debugDropdownScrollRect>().dropdown = dropdown;
                list.SetActive(false);
            }
            GameObject toggleObj = canvas.Find("toggle.autoBatsu").gameObject;
            Toggle toggle = toggleObj.GetComponent<Toggle>();
            // isOn is set to false before the listener is added, so this initial value does not
            // call OnValueChanged.
            toggle.isOn = false;
            debugtoggle autoBatsu = toggleObj.AddComponent<debugtoggle>();
            autoBatsu.scriptObj = script;
            autoBatsu.debugTextObj = tiles.debugTextObj;
            // The toggle is stored in the private field "Toggle" by the same reflection used for
            // the dropdowns.
            typeof(debugtoggle).GetField("Toggle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(autoBatsu, toggle);
            toggle.onValueChanged.AddListener(autoBatsu.OnValueChanged);
            // findBatsu is hidden along with its parent UI.Debug, so it stays off when the debug
            // menu opens.
            Hidden(ui, "UI.Debug", "UI.Debug/Canvas/findBatsu", "image.goalGra");

            // Hidden until the code shows them.
            Hidden(footer, "tool_option");
            // The result's Ip.ScrollView is hidden as well as UI.Result, so showing the result
            // window does not show that scroll view.
            Hidden(ui, "UI.Pause", "UI.Result", "UI.Result/result/ans/Ip.ScrollView");
            // ColorAnswer is a root, not under UI, so it is hidden directly.
            colour.SetActive(false);
            foreach (string name in new[] { "maru_straight", "batsu_straight", "eraser_straight" })
                Hidden(footer, "tool_option/" + name + "/on");
            // Every Script component wakes here, after all fields, events and hidden objects are
            // in place.
            script.SetActive(true);
        }

        static void Help()
        {
            // Help builds its controller, then a ReviewManager of its own, the same as Home does.
            Root<HelpController>("Help");
            Root<ReviewPopupController>("ReviewManager");
        }

        static void Other()
        {
            OtherController other = Root<OtherController>("Other");
            // Both web view panels start hidden. Only their close buttons are wired below.
            Hidden(other, "UI.Terms", "UI.Privacy");
            // The close buttons' Inspector events.
            OnClick(other.transform.Find("UI.Terms/WebViewFrame/batsu").gameObject, other.CloseWebView);
            // Each close button calls its own method, CloseWebView for Terms and
            // PrivacyCloseWebView for Privacy.
            OnClick(other.transform.Find("UI.Privacy/WebViewFrame/batsu").gameObject, other.PrivacyCloseWebView);
        }

        static void Collection()
        {
            // Everything in this callback runs while the Collection root is still inactive, so
            // CollectionController's Awake sees the share manager, the scroll content and the
            // hidden objects.
            Root<CollectionController>("Collection", collection =>
            {
                collection.gameObject.AddComponent<ShareManager>();
                // The clear count sits in the collection window (looked up by name, and by path for its colour).
                collection.transform.Find("Collection.Window/fraction");
                // The recycling scroll view's content, in a viewport as wide as the screen.
                RectTransform viewport = (RectTransform)collection.transform.Find("Collection.Window/Mask/Collection.Scroll/Viewport");
                // Only the viewport's width changes, to Screen.width, and its height is kept.
                viewport.sizeDelta = new Vector2(Screen.width, viewport.sizeDelta.y);
                RecyclableItemsScrollContent content = viewport.Find("Content").gameObject.AddComponent<RecyclableItemsScrollContent>();
                // The private field scrollContent is filled by reflection with the content
                // component made just above.
                typeof(CollectionController).GetField("scrollContent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(collection, content);
                // The popup and its content start hidden until the controller opens them.
                Hidden(collection, "UI.CollectionPopUp", "PopupContent");
                // The genre tabs; the frame of the chosen one shows.
                foreach (string genre in new[] { "action", "shooting", "thought", "sports", "adventure", "gradius", "parodius", "bomber", "tokimemo", "dracura" })
                    Hidden(collection, "Genres/button." + genre + "/waku_push");
            });
        }
    }
}
