// The game scene and its prefabs, built in code as the Unity scene, the prefabs and the data assets would hold them.
using System;
using System.Collections.Generic;
using System.Reflection;
using Obdevia.Games.My90s;
using Obdevia.Games.My90s.Bundles;
using Obdevia.Games.My90s.Core;
using Obdevia.Games.My90s.Data;
using Obdevia.Games.My90s.Debugging;
using Obdevia.Games.My90s.Game;
using Obdevia.Games.My90s.Player;
using Obdevia.Games.My90s.UI;
using Obdevia.Games.My90s.UI.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEditor.Events;
using static Example.Kit;

namespace Example
{
    /// <summary>
    /// Builds the game's scene entirely in code. Each Build call first resets the scene through
    /// NewScene. It then creates the data assets and the manager objects, and after that each
    /// canvas with its controller. Templates that the controllers clone are parented to Holder.
    /// Controllers are created before the buttons that call their methods, so handlers can be bound
    /// as persistent listeners when each button is made.
    /// </summary>
    public static class GameScene
    {
        /// <summary>The one inactive holder of every prefab template, so templates never wake.</summary>
        public static GameObject Holder;

        /// <summary>An active root under a disabled Canvas for the Resources prefab the game reads before cloning
        /// (ShopController's GetComponentInChildren on the NumberIncrement prefab needs it active, as an asset is).</summary>
        public static GameObject Assets;

        /// <summary>
        /// Exactly 18 entries. Build's loop, Level's Answers[i] lookup and its modulo-18 distractor
        /// picks all depend on this count.
        /// </summary>
        public static readonly string[] Answers =
        {
            "小霸王学习机", "大白兔奶糖", "小浣熊干脆面", "铁皮青蛙", "玻璃弹珠", "北冰洋汽水",
            "随身听", "呼啦圈", "搪瓷缸", "二八自行车", "黑白电视机", "粮票",
            "收音机", "连环画", "泡泡糖", "万花筒", "跳皮筋", "传呼机",
        };

        /// <summary>Level i costs 10 + 5i jiao and awards 10 jiao more than it costs.</summary>
        public static int Cost(int i) { return 10 + 5 * i; }

        /// <summary>Starts a new scene: clears the engine and every singleton slot, then lays out the holder.</summary>
        public static void NewScene()
        {
            // The engine is reset before the singleton slots are cleared and before Holder is
            // rebuilt, so nothing from an earlier scene survives into the new one.
            Engine.NewScene();
            // Scans every type in the assembly that declares GameController. Types from other
            // assemblies are not visited.
            foreach (Type t in typeof(GameController).Assembly.GetTypes())
            {
                // Only the immediate base type is checked. A type matches only when it derives
                // directly from a constructed ISingleton<T>.
                Type b = t.BaseType;
                // GetProperty is called on the closed generic base type, so it finds that type's
                // own static Instance. Setting it to null empties the slot. If no public static
                // Instance property exists, the null return makes SetValue throw
                // NullReferenceException.
                if (b != null && b.IsGenericType && b.GetGenericTypeDefinition() == typeof(ISingleton<>))
                    b.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static).SetValue(null, null);
            }
            // Build assigns Assets again further down. Scenes built through NewScene alone, such
            // as the demo scenes, keep it null.
            Assets = null;
            // Holder is deactivated right after creation, before any template is parented to it.
            // Every child made later is therefore inactive in the hierarchy from the moment it is
            // attached.
            Holder = new GameObject("Prefabs");
            Holder.SetActive(false);
        }

        /// <summary>
        /// The order of steps matters. Each block uses objects from earlier blocks, for example
        /// menu methods in the divider, dialogs in the restart button's listener, and coins in the
        /// award dialog and the doober.
        /// </summary>
        public static void Build()
        {
            // Build always starts from an empty scene, so calling it twice does not leave two sets
            // of managers behind.
            NewScene();

            // Data assets.
            var map = ScriptableObject.CreateInstance<MapLevelData>();
            // The list is created here because the loop below calls Add on it.
            map.LevelData = new List<MapLevelDataItem>();
            // The same GameLevelObject asset is given to both the play controller and the gallery,
            // so both read the same 18 level entries.
            var levels = ScriptableObject.CreateInstance<GameLevelObject>();
            // The collection data gets one backer template, which is shared by all 18 entries.
            var collection = ScriptableObject.CreateInstance<CollectionData>();
            collection.CollectionDatas = new List<CollectionDataItem>();
            // Backer is built under Holder, so it stays an inactive template.
            collection.BackerPrefabs = new[] { Backer() };
            // Loops once per level, 0 through 17, to match the 18 Answers.
            for (int i = 0; i < 18; i++)
            {
                // The title shows the 1-based level number. Cost comes from Cost(i): level index 0
                // costs 10 and index 17 costs 10 + 85 = 95.
                map.LevelData.Add(new MapLevelDataItem { LevelTitle = "第" + (i + 1) + "关", LevelDescription = "猜一猜这件老物件", Cost = Cost(i) });
                // AddObjectToEnd is called before LevelObjects[i] is read on the next line, so the
                // entry for this index comes from the call made in this same iteration.
                levels.AddObjectToEnd();
                // Level fills in the entry and returns the answer template. The same object is
                // stored as both the answer prefab and the detailed answer prefab.
                RectTransform answer = Level(levels.LevelObjects[i], i);
                collection.CollectionDatas.Add(new CollectionDataItem { LevelIndex = i, AnswerPrefab = answer, DetailedAnswerPrefab = answer });
            }
            // The coin templates are built only once. The same array is used later by the award
            // dialog and by the doober.
            Transform[] coins = Coins();

            // Managers.
            GameObject managers = Go("Managers", null);
            // Managers are created as children of one Managers root object.
            var data = Add<GameBaseData>(Go("GameBaseData", managers));
            // One award per level, with the same count as the map entries.
            data.LevelAward = new int[18];
            // Each award is the level's cost plus 10. For example, index 0 awards 20 and index 17
            // awards 105.
            for (int i = 0; i < 18; i++) data.LevelAward[i] = Cost(i) + 10;
            var sound = Add<SoundRoom>(Go("SoundRoom", managers));
            sound.BackgroundMusic = Sound("BackgroundMusic");
            sound.PlayfieldMusic = Sound("PlayfieldMusic");
            // The sound effects are stored in this fixed order: click, close, select, correct.
            sound.SFXs = new[] { Sound("ClickSFX"), Sound("CloseSFX"), Sound("SelectSFX"), Sound("CorrectSFX") };
            Add<Warehouse>(Go("Warehouse", managers));
            Add<Inventory>(Go("Inventory", managers));
            Add<AdController>(Go("AdController", managers));
            Add<Business>(Go("Business", managers));
            var bundles = Add<BundleLoader>(Go("BundleLoader", managers));
            // The environment variable overrides the bundle config URL only when it is set and not
            // empty. Otherwise BundleConfigURL keeps the value the component already has.
            string url = Environment.GetEnvironmentVariable("BUNDLE_CONFIG_URL");
            if (!string.IsNullOrEmpty(url)) bundles.BundleConfigURL = url;
            // game is kept in a variable because the level-quit button is bound to
            // game.BackFromLevel.
            var game = Add<GameController>(Go("GameController", managers));

            // Warehouse's Resources prefabs.
            Resources.Register("Data/Prefabs/System/SYS_SettingsDialog", SettingsPrefab());
            // The quick-info template lives under the inactive Holder, unlike the number-increment
            // prefab below.
            GameObject quick = Go("QuickInfo", Holder);
            var info = Add<QuickInfo>(quick);
            info.MyAnimator = Anim(quick, "Show", "Hide");
            info.ContentText = Text("QuickInfoText", quick, "");
            Resources.Register("Data/Prefabs/Dialogs/DLG_QuickInfoDialog", quick);
            // The disabled canvas becomes the active Assets root.
            Assets = Cnv("ResourceAssets", null, false).gameObject;
            // The number-increment prefab is parented under Assets, so it stays active inside the
            // disabled canvas.
            GameObject increment = Go("NumberIncrement", Assets);
            Text("NumberIncrementText", increment, "");
            Resources.Register("Data/Prefabs/Effects/VFX_NumberIncrement", increment);

            // Splash.
            Canvas splashCanvas = Cnv("SplashCanvas");
            // The splash controller sits on the splash canvas itself.
            var splash = Add<SplashController>(splashCanvas);
            // The animated splash body is a separate child, and it is passed false.
            GameObject splashBody = Go("Splash", splashCanvas, false);
            splash.SplashAnimator = Anim(splashBody, "Show", "Hide");
            Text("SplashTitle", splashBody, "怀旧问答");

            // Main menu, with the one LayoutUpdater.
            Canvas menuCanvas = Cnv("MainMenuCanvas", null, false);
            // The menu controller is created before any menu button, because MenuButton binds the
            // controller's methods as onClick listeners.
            var menu = Add<MainMenuController>(menuCanvas);
            menu.UICanvas = menuCanvas;
            GameObject safeArea = Go("SafeArea", menuCanvas);
            // Places the safe-area rect on the menu canvas.
            Rect(safeArea, 0, -30, 576, 964);
            Image background = Img("MenuBackground", menuCanvas);
            // The LayoutUpdater goes on the safe area and is given the background's rect as the
            // rect it adjusts. The offsets are set on the next line.
            var layout = Add<LayoutUpdater>(safeArea);
            layout.ResponsiveRectTransforms = new[] { background.rectTransform };
            layout.Offsets = new Vector4(10, 0, 30, 0);
            GameObject menuBody = Go("MainMenu", menuCanvas, false);
            menu.MainMenuAnimator = Anim(menuBody, "Show", "Hide");
            Text("GameTitle", menuBody, "怀旧问答");
            // MenuButton binds the given controller method and also a menu-click emitter.
            Button newGame = MenuButton("NewGameButton", menuBody, "新游戏", menu.StartNewGame);
            Button resume = MenuButton("ContinueButton", menuBody, "继续游戏", menu.ContinueGame);
            MenuButton("SettingsButton", menuBody, "设置", menu.OpenSettingsDialog);
            // No call is passed here. Its onClick listener is added near the end of Build, once
            // the dialog control exists.
            Button restart = MenuButton("RestartButton", menuBody, "重新开始");
            // A null label gives an icon-only button. Its Image and an Animator are handed to the
            // menu.
            Button shopIcon = MenuButton("ShopButton", menuBody, null, menu.EnterShop);
            menu.ShopIconImage = shopIcon.GetComponent<Image>();
            menu.ShopIconAnimator = Anim(shopIcon.gameObject);
            // Two state roots sit under the shop icon: one for the opened shop and one for the
            // shop still opening. Both are created active.
            menu.ShopIconOpenedParent = Go("ShopOpened", shopIcon);
            Text("ShopOpenedText", menu.ShopIconOpenedParent, "小卖部");
            menu.ShopIconOpenningParent = Go("ShopOpening", shopIcon);
            Text("ShopOpeningText", menu.ShopIconOpenningParent, "小卖部（过一关后开张）");
            // These three buttons are written through Set under their serialized field names. This
            // covers the fields that the lines above do not assign directly.
            Set(menu, "m_NewGameButton", newGame);
            Set(menu, "m_ContinueButton", resume);
            Set(menu, "m_RestartButton", restart);

            // The menu's collection divider.
            Canvas dividerCanvas = Cnv("DividerCanvas");
            var divider = Add<MenuCollectionDivider>(dividerCanvas);
            // BottomEdge is placed at y = -380 on the divider canvas. The body is nested inside it
            // and passed false.
            GameObject body = Go("DividerBody", Rect(Go("BottomEdge", dividerCanvas), 0, -380), false);
            divider.Body = Rect(body, 0, -180, 576, 80);
            divider.FirstTimeVFX = Go("FirstTimeVFX", body);
            // The down arrow opens the collection lobby through the menu controller. This is why
            // the menu block comes first.
            divider.DownArrowButton = Btn("CollectionDownArrow", body, "收藏馆 ↓", menu.EnterCollectionLobby);
            divider.CollectionTitle = Img("CollectionTitle", dividerCanvas, false);
            Text("CollectionTitleText", divider.CollectionTitle, "我的收藏");
            divider.BackgroundMask = Img("BackgroundMask", dividerCanvas, false);
            divider.CollectionLobbyVFX = Go("CollectionLobbyVFX", dividerCanvas, false);
            // Links the divider back to the menu so the menu can reach it.
            menu.MenuCollectionDivider = divider;

            // The map.
            Canvas mapCanvas = Cnv("MegaLevelCanvas");
            var mega = Add<MegaLevelController>(mapCanvas);
            mega.MegaLevelCanvas = mapCanvas;
            // The map controller reads the 18 MapLevelData entries built at the start.
            mega.LevelData = map;
            GameObject levelMenu = Go("LevelMenu", mapCanvas, false);
            // The level menu's CanvasGroup is created here and stored in the same step.
            Set(mega, "m_LevelMenu", Add<CanvasGroup>(levelMenu));
            // Both map effects are inactive templates under Holder.
            Set(mega, "m_LevelUnlockEffect", Effect("LevelUnlockEffect"));
            Set(mega, "m_LevelFinishEffect", Effect("LevelFinishEffect"));
            // The drag control sits on an Image, so the drag area has a graphic.
            mega.SagaGestureControl = Add<UISagaGestureControl>(Img("MapDragArea", levelMenu));
            mega.LevelContainer = Go("LevelContainer", levelMenu).transform;
            GameObject bottom = Go("BottomInfoPanel", levelMenu);
            // Unlike the plain two-state menus, this Animator is given several comma-separated
            // names per argument.
            mega.BottomInfoAnimator = Anim(bottom, "Show,Idle,Shake", "Hide,Init");
            mega.BottomInfoTitle = Text("BottomInfoTitle", bottom, "");
            mega.ExpenseText = Text("ExpenseText", bottom, "");
            mega.StartGameButton = Btn("StartLevelButton", bottom, "开始闯关");
            // Page 1 covers global levels 0–9 and page 2 covers levels 10–17. Together that is 10
            // + 8 = 18 nodes, one per level.
            mega.LevelPages = new[] { Page(1, 0, 10), Page(2, 10, 8) };

            // The game play screen.
            Canvas playCanvas = Cnv("GamePlayCanvas", null, false);
            var play = Add<GamePlayController>(playCanvas);
            // The same levels asset is also set on the gallery further down.
            Set(play, "m_GameLevelSettings", levels);
            Set(play, "m_GamePlayCanvas", playCanvas);
            Set(play, "m_GameHintContainer", Go("HintContainer", playCanvas).transform);
            GameObject choiceField = Go("MultipleChoiceField", playCanvas);
            // The 2x2 grid canvas is the only choice container passed to MultipleChoiceElement. It
            // matches the TwoByTwo grid type that Level sets on even levels.
            Canvas grid = Cnv("ChoiceGrid2x2", choiceField);
            GameObject matchField = Go("ScrollMatchField", playCanvas);
            // ScrollMatchElement is created with new, not Add. Its fields are filled by the two
            // Row calls and assigned to the controller afterwards.
            var match = new ScrollMatchElement();
            // The top and bottom rows differ only in name, y offset and which controller handlers
            // they call. Row returns each row's CanvasGroup and passes its ScrollRect out through
            // the out parameter.
            match.TopScrollCanvasGroup = Row("Top", matchField, 190.84f, play.PrevTopScrollViewOption, play.NextTopScrollViewOption, play.OnEndScrollTopScrollView, out match.TopScrollRect);
            match.BtmScrollCanvasGroup = Row("Bottom", matchField, -197, play.PrevBtmScrollViewOption, play.NextBtmScrollViewOption, play.OnEndScrollBtmScrollView, out match.BtmScrollRect);
            GameObject matchButtons = Go("MatchButtons", matchField);
            Rect(matchButtons, 0, -9);
            match.ButtonCanvasGroup = Group(matchButtons);
            Btn("ConfirmMatchButton", matchButtons, "确定", play.ConfirmMatch);
            // The empty scroll item is a Holder template with the same ScrollMatchGrid-plus-Image
            // setup that MatchItem gives real items.
            GameObject empty = Go("ScrollEmptyItem", Holder);
            Add<GameChoiceScrollMatchGrid>(empty).ChoiceGraphic = Add<Image>(empty);
            match.ScrollRectEmptyItem = (RectTransform)empty.transform;
            Set(play, "_scrollMatchElement", match);
            // The choice-pick effect is a Holder template, like the other effects.
            Set(play, "_multipleChoiceElement", new MultipleChoiceElement { GameChoiceContainers = new[] { grid.transform }, ChoicePickEffect = Effect("ChoicePickEffect") });
            // The fields array is ordered: multiple-choice field first, scroll-match field second.
            Set(play, "_gameFields", new[] { choiceField, matchField });
            Set(play, "m_LeftArrow", Btn("HintPrevButton", playCanvas, "上一页", play.PrevHint).gameObject);
            Set(play, "m_RightArrow", Btn("HintNextButton", playCanvas, "下一页", play.NextHint).gameObject);
            // Quitting a level goes through the game controller, not the play controller.
            Btn("LevelQuitButton", playCanvas, "退出", game.BackFromLevel);
            Set(play, "_gameInventoryPanel", InventoryPanel(playCanvas));
            var extra = Add<GameExtraHintPanel>(Go("ExtraHintPanel", playCanvas));
            // The hint body is a child of the panel object and is passed false. The panel's
            // Animator and text live on that body.
            GameObject extraBody = Go("ExtraHint", extra, false);
            extra.MyAnimator = Anim(extraBody);
            extra.HintText = Text("ExtraHintText", extraBody, "");
            Set(play, "_gameExtraHintPanel", extra);
            Set(play, "m_Shroud", Mask("Shroud", playCanvas, false));
            // The result dialog is a Holder template that the play controller holds by reference.
            Set(play, "m_ResultDialogPrefab", ResultPrefab());

            // The gallery.
            Canvas galleryCanvas = Cnv("CollectionCanvas", null, false);
            var gallery = Add<CollectionLobbyController>(galleryCanvas);
            // The gallery reads the collection data built in the level loop, so each answer prefab
            // appears in both the level and its collection entry.
            Set(gallery, "_collectionData", collection);
            Set(gallery, "_gameLevelObject", levels);
            Set(gallery, "_canvas", galleryCanvas);
            // Reads the GraphicRaycaster that Cnv put on the canvas. Without one, the gallery
            // would receive null.
            Set(gallery, "_graphicRaycaster", galleryCanvas.GetComponent<GraphicRaycaster>());
            Text("GalleryTitle", galleryCanvas, "收藏馆");
            // The scroll content sits one level below GalleryScroll.
            GameObject galleryContent = Go("GalleryContent", Go("GalleryScroll", galleryCanvas));
            Set(gallery, "_scrollViewContent", galleryContent.transform);
            Btn("GalleryCloseButton", galleryCanvas, "返回", gallery.Close);
            GameObject detail = Go("GalleryDetailView", galleryCanvas);
            var view = Add<CollectionDetailedView>(detail);
            view.ViewAnimator = Anim(detail, "Show", "Hide");
            view.TitleText = Text("DetailTitle", detail, "");
            view.ContentText = Text("DetailContent", detail, "");
            view.CollectionPivot = Rect(Go("DetailPivot", detail), 0, 0);
            Btn("GalleryDetailCloseButton", detail, "关闭", gallery.CloseCollectionDetailedView);
            // The detail view is a live child of the gallery canvas, not a template.
            gallery.DetailedView = view;

            // The shop.
            Canvas shopCanvas = Cnv("ShopCanvas");
            var shop = Add<ShopController>(shopCanvas);
            GameObject shopPanel = Go("ShopPanel", shopCanvas);
            shop.MyAnimator = Anim(shopPanel, "Show", "Hide");
            Text("ShopTitle", shopPanel, "小卖部");
            shop.MoneyText = Text("ShopMoneyText", Go("ShopMoney", shopPanel), "");
            shop.EraserInventoryCountText = Text("ShopEraserCount", shopPanel, "");
            shop.MemoryBreadInventoryCountText = Text("ShopMemoryBreadCount", shopPanel, "");
            // Two items are for sale: Eraser priced at 20 and MemoryBread priced at 30.
            shop.SellItems = new List<ShopSellItem> { SellItem("Eraser", shopPanel, ItemName.Eraser, 20), SellItem("MemoryBread", shopPanel, ItemName.MemoryBread, 30) };
            shop.CloseShopButton = Btn("ShopCloseButton", shopPanel, "返回");

            // The top bar.
            Canvas navCanvas = Cnv("TopNavCanvas");
            // TopEdge is placed at y = 462 on its canvas. The nav root is nested inside it.
            GameObject navBody = Go("TopNav", Rect(Go("TopEdge", navCanvas), 0, 462));
            var nav = Add<UITopNavControl>(navBody);
            // The nav's own rect is set at y = 150 within TopEdge, 576 wide and 100 tall.
            Set(nav, "m_RectTransform", Rect(navBody, 0, 150, 576, 100));
            GameObject moneyFrame = Go("MoneyFrame", navBody);
            Set(nav, "m_MoneyFrame", moneyFrame);
            Set(nav, "m_MoneyAmountText", Text("MoneyText", moneyFrame, ""));
            // The doober anchor sits 200 units to the left inside the money frame.
            Set(nav, "m_MoneyDooberAnchor", Rect(Go("MoneyDooberAnchor", moneyFrame), -200, 0));
            Set(nav, "_CloseButton", Btn("TopNavCloseButton", navBody, "返回"));
            // The field name string must match the component's field exactly as it is written.
            Set(nav, "m_WatchAdBUtton", Btn("TopNavWatchAdButton", navBody, "看广告领零花钱", nav.OpenWatchAdDialog));
            Set(nav, "m_GlowEffect", Go("AdGlow", navBody));
            GameObject timer = Go("AdTimerFrame", navBody);
            Set(nav, "m_AdTimerFrame", timer.transform);
            Set(nav, "m_TimerCounter", Text("AdTimerText", timer, ""));
            // The collection logo is passed false, like the other bodies that are shown only on
            // demand.
            GameObject logo = Go("CollectionLogo", navBody, false);
            Text("CollectionLogoText", logo, "收藏馆");
            Set(nav, "m_CollectionLogo", logo);

            // Dialogs and notices.
            Canvas dialogCanvas = Cnv("DialogCanvas");
            // The dialog control is created after the menu. The restart button's listener is bound
            // to it at the end of this block.
            var dialogs = Add<UIDialogControl>(dialogCanvas);
            dialogs.DialogControlCanvas = dialogCanvas;
            // Quick-info messages get their own canvas, separate from the dialog canvas.
            dialogs.QuickInfoParentTransform = (RectTransform)Cnv("QuickInfoCanvas").transform;
            dialogs.QuickInfoMessagePresets = new[] { "小卖部开张了！快去看看吧。" };
            // Two-button presets, each with yes and no labels.
            dialogs.DialogMessagePresets = new List<DialogMessageCapsule>
            {
                Msg("重新开始", "确定要清除进度，重新开始吗？", "确定", "取消"),
                Msg("零花钱不够了", "看一段广告，领2元零花钱吧！", "看广告", "算了"),
            };
            // One-button presets. Msg's default fills in an empty no-button label.
            dialogs.OKDialogMessagePresets = new List<DialogMessageCapsule>
            {
                Msg("恭喜过关", "获得零花钱奖励！", "收下"),
                Msg("全部通关", "你已经通关了所有关卡！", "好的"),
                Msg("购买失败", "支付没有完成，请稍后再试。", "好的"),
                Msg("感谢支持", "送你30元零花钱！", "收下"),
            };
            // The first-time award preset is another one-button message.
            dialogs.FTMoneyAwardMessagePreset = Msg("新手礼包", "送你2元零花钱，开始闯关吧！", "收下");
            dialogs.GenericYesNoDialog = YesNoPrefab();
            dialogs.GenericAwardDialog = AwardPrefab(coins);
            dialogs.GenericMessageDialog = MessagePrefab();
            dialogs.GenericLowFundDialog = LowFundPrefab();
            dialogs.GenericTutorialDialog = TutorialPrefab();
            // Completes the restart button left without a call above. It appends a persistent
            // listener that opens the reset dialog.
            UnityEventTools.AddPersistentListener(restart.onClick, dialogs.OpenResetGameDialog);

            // Effects.
            Canvas vfxCanvas = Cnv("VFXCanvas");
            var vfx = Add<UIVFXControl>(vfxCanvas);
            // Only the menu-click effect is set in the capsule.
            vfx.Effects = new UIVFXControl.EffectCapsule { MenuClick = Effect("MenuClickEffect") };
            vfx.DooberContainer = Go("DooberContainer", vfxCanvas).transform;
            // The doober template sits under Holder and shows the same six coins used by the award
            // dialog.
            GameObject doober = Go("Doober", Holder);
            var dooberItem = Add<DooberItem>(doober);
            // Each coin Transform is cast to RectTransform. A coin without a RectTransform would
            // make this throw InvalidCastException.
            dooberItem.AwardItems = Array.ConvertAll(coins, c => (RectTransform)c);
            vfx.DooberPrefab = doober.transform;

            // Debugging.
            Canvas debugCanvas = Cnv("DebugCanvas");
            var debug = Add<DebugManager>(debugCanvas);
            Btn("DebugButton", debugCanvas, "调试", debug.OpenDebugPanel);
            // The debug panel's root canvas is parented to Holder, so the whole panel is an
            // inactive template handed to DebugManager.
            Canvas debugRoot = Cnv("DebugPanelRoot", Holder);
            var panel = Add<DebugPanel>(Go("DebugPanel", debugRoot));
            // Each debug button calls a method on the panel it sits under.
            Btn("DebugUnlockZoneOneButton", panel, "解锁第一区", panel.UnlockZoneOne);
            Btn("DebugMoreMoneyButton", panel, "+50元", panel.MoreMoney);
            Btn("DebugZeroMoneyButton", panel, "零花钱清零", panel.ResetMoneyToZero);
            Btn("DebugCloseButton", panel, "关闭", panel.CloseDebugPanel);
            debug.DebugPanelPrefab = debugRoot.transform;

            // The transition cover, drawn over every other canvas.
            Canvas cover = Cnv("TransitionCanvas");
            // The transition canvas is created last of the canvases. Its SpriteRenderer is added
            // to the object returned by Mask.
            Add<TransitionController>(cover).TransitionImage = Add<SpriteRenderer>(Mask("TransitionImage", cover));
        }

        /// <summary>
        /// The no-button label defaults to an empty string, which marks a one-button preset.
        /// </summary>
        static DialogMessageCapsule Msg(string title, string message, string yes, string no = "")
        {
            return new DialogMessageCapsule { Title = title, Message = message, YesButton = yes, NoButton = no };
        }

        /// <summary>
        /// The calls are forwarded to Btn unchanged. A UIVFXMenuClickEmitter is then added to the
        /// button, and its OnClick is appended to the same onClick event.
        /// </summary>
        static Button MenuButton(string name, GameObject parent, string label, params UnityAction[] calls)
        {
            Button b = Btn(name, parent, label, calls);
            UnityEventTools.AddPersistentListener(b.onClick, Add<UIVFXMenuClickEmitter>(b).OnClick);
            return b;
        }

        /// <summary>
        /// Effects are plain Image templates under Holder. Their names are the only thing that sets
        /// them apart.
        /// </summary>
        static Transform Effect(string name)
        {
            GameObject go = Go(name, Holder);
            Add<Image>(go);
            return go.transform;
        }

        /// <summary>The six coin prefabs, one per money unit: 50, 20, 10, 5, 2 and 1 jiao.</summary>
        static Transform[] Coins()
        {
            // Coin units run from largest to smallest. The result keeps this order, so index 0 is
            // the 50 coin.
            int[] units = { 50, 20, 10, 5, 2, 1 };
            // Each unit's template shows its value formatted by GameUtility.MoneyToString.
            return Array.ConvertAll(units, u =>
            {
                GameObject coin = Go("Coin" + u, Holder);
                Add<Image>(coin);
                Text("Coin" + u + "Text", coin, GameUtility.MoneyToString(u));
                return coin.transform;
            });
        }

        /// <summary>One level's prefabs and texts: multiple choice for even levels, scroll match for odd ones.</summary>
        static RectTransform Level(GameLevelObjectItem item, int i)
        {
            // i must be between 0 and 17, or Answers[i] throws IndexOutOfRangeException.
            string answer = Answers[i];
            item.LevelName = "第" + (i + 1) + "关";
            item.AnswerTitleText = answer;
            item.AnswerContentText = answer + "，九十年代的美好回忆。";
            // Uses the answer's last character. For a three-character answer, this is answer[2].
            item.InGameHintText = "额外提示：最后一个字是“" + answer[answer.Length - 1] + "”";
            // Two hint pages per level. The first gives the answer's length and the second its
            // first character.
            item.HintPrefabs = new List<Transform>
            {
                Hint("HintPage1", "提示一：它的名字有" + answer.Length + "个字"),
                Hint("HintPage2", "提示二：第一个字是“" + answer[0] + "”"),
            };
            // Distractors are taken at offsets 1, 5 and 11, modulo 18. For i = 0 these are
            // Answers[1], [5] and [11]; for i = 17 they are Answers[0], [4] and [10]. The offsets
            // are distinct and none is 0 mod 18, so the three never repeat each other or the
            // answer.
            string[] others = { Answers[(i + 1) % 18], Answers[(i + 5) % 18], Answers[(i + 11) % 18] };
            // All three lists are created for every level, so the lists a level type does not use
            // are empty rather than null.
            item.ChoicePrefabs = new List<Transform>();
            item.TopScrollMatchPrefabs = new List<Transform>();
            item.BottomScrollMatchPrefabs = new List<Transform>();
            // Even indices, such as level 1 at index 0, are multiple choice. Odd indices are
            // scroll match.
            if (i % 2 == 0)
            {
                item.LevelType = GameLevelType.Multiplechoice;
                item.GridType = ChoiceGridType.TwoByTwo;
                item.Choice = ChoiceType.Fixednumber;
                item.NumberOfChoices = 4;
                // The correct answer is always choice A, placed at (-150, 150). The distractors
                // fill the other three corners.
                item.ChoicePrefabs.Add(Choice("A", answer, true, -150, 150));
                item.ChoicePrefabs.Add(Choice("B", others[0], false, 150, 150));
                item.ChoicePrefabs.Add(Choice("C", others[1], false, -150, -150));
                item.ChoicePrefabs.Add(Choice("D", others[2], false, 150, -150));
            }
            else
            {
                item.LevelType = GameLevelType.ScrollMatch;
                // In both rows the correct entry is at index 1. In the top row that is the answer
                // itself, and in the bottom row it is the decade string that also appears in
                // AnswerContentText.
                string[] top = { others[0], answer, others[1], others[2] }, bottom = { "八十年代", "九十年代", "两千年后", "七十年代" };
                for (int k = 0; k < 4; k++)
                {
                    // k == 1 marks both correct items. Item names are 1-based, from TopItem1 to
                    // TopItem4.
                    item.TopScrollMatchPrefabs.Add(MatchItem("TopItem" + (k + 1), top[k], k == 1));
                    item.BottomScrollMatchPrefabs.Add(MatchItem("BottomItem" + (k + 1), bottom[k], k == 1));
                }
            }
            // The "00" format gives names Answer01 through Answer18.
            GameObject answerGo = Go("Answer" + (i + 1).ToString("00"), Holder);
            Add<Image>(answerGo);
            Text("AnswerText", answerGo, answer);
            item.AnswerPrefab = answerGo.transform;
            // The same object is returned as a RectTransform for the collection entry.
            return (RectTransform)answerGo.transform;
        }

        static Transform Hint(string name, string text)
        {
            GameObject go = Go(name, Holder);
            var hint = Add<GameHint>(go);
            // The hint's CanvasGroup and transform are set on its serialized fields by name.
            Set(hint, "m_CanvasGroup", Group(go));
            Set(hint, "m_RectTransform", go.transform);
            Text(name + "Text", go, text);
            return go.transform;
        }

        /// <summary>A choice: its button picks it; its first child is the image the pick flies to the middle.</summary>
        static Transform Choice(string letter, string text, bool correct, float x, float y)
        {
            GameObject go = Go("Choice" + letter, Holder);
            var choice = Add<GameChoiceTypeGrid>(go);
            choice.IsCorrectAnswer = correct;
            // Choices are 260 square. At positions ±150 on each axis, neighbouring choices overlap
            // by 260 - 300 = -40, leaving a 40-unit gap.
            Set(choice, "m_RectTransform", Rect(go, x, y, 260, 260));
            // The choice's CanvasGroup is created with false passed.
            Set(choice, "m_CanvasGroup", Group(go, false));
            // The image is the first child created on the choice. The text sits inside that image.
            Text("Choice" + letter + "Text", Img("Choice" + letter + "Image", go), text);
            // The Button is added to the choice root, so a click anywhere on it calls
            // PickThisChoice.
            UnityEventTools.AddPersistentListener(Add<Button>(go).onClick, choice.PickThisChoice);
            return go.transform;
        }

        static Transform MatchItem(string name, string text, bool correct)
        {
            GameObject go = Go(name, Holder);
            // 182 square, the same step that Row uses for its view and content widths.
            Rect(go, 0, 0, 182, 182);
            var grid = Add<GameChoiceScrollMatchGrid>(go);
            grid.ChoiceGraphic = Add<Image>(go);
            grid.IsCorrectAnswer = correct;
            Text(name + "Text", go, text);
            return go.transform;
        }

        /// <summary>One scroll row: a view three items wide over content six items wide (three steps of 182),
        /// its prev / next buttons, and an EventTrigger whose EndDrag snaps the row.</summary>
        static CanvasGroup Row(string side, GameObject field, float y, UnityAction prev, UnityAction next, UnityAction<BaseEventData> endDrag, out ScrollRect scroll)
        {
            GameObject row = Go(side + "ScrollRow", field);
            Rect(row, 0, y);
            GameObject viewGo = Go(side + "ScrollView", row);
            // The view is 3 × 182 = 546 wide.
            Rect(viewGo, 0, 0, 3 * 182, 182);
            Add<Image>(viewGo);
            scroll = Add<ScrollRect>(viewGo);
            GameObject content = Go(side + "Content", viewGo);
            Add<RowLayout>(content);
            // The content is 6 × 182 = 1092 wide, so the scroll range is 1092 - 546 = 546, which
            // is three item steps.
            scroll.content = Rect(content, 0, 0, 6 * 182, 182);
            // Only EndDrag is registered, so the snap handler runs when a drag ends, not while
            // dragging.
            var entry = new EventTrigger.Entry { eventID = EventTriggerType.EndDrag };
            UnityEventTools.AddPersistentListener(entry.callback, endDrag);
            // The trigger goes on the view, the same object that holds the ScrollRect.
            Add<EventTrigger>(viewGo).triggers.Add(entry);
            Btn(side + "PrevButton", row, "<", prev);
            Btn(side + "NextButton", row, ">", next);
            // The returned CanvasGroup covers the whole row, including its buttons.
            return Group(row);
        }

        /// <summary>A level page prefab: count LevelNodes from global index first, a target ring, art and VFX.</summary>
        static LevelPagination Page(int number, int first, int count)
        {
            GameObject go = Go("LevelPage" + number, Holder);
            var page = Add<LevelPagination>(go);
            page.MyCanvasGroup = Add<CanvasGroup>(go);
            page.LevelGraphicImage = Img("PageArt" + number, go);
            page.VFXGroup = Go("PageVFX" + number, go);
            page.LevelNodeGroup = Go("Nodes" + number, go);
            page.LevelNodes = new LevelNode[count];
            for (int k = 0; k < count; k++)
            {
                // Node names use the global level number. Page 2's first node, at k = 0, is
                // LevelNode11 with level index 10.
                GameObject nodeGo = Go("LevelNode" + (first + k + 1).ToString("00"), page.LevelNodeGroup);
                // x alternates -150 / 150 and y rises by 100 per node from -450. Page 1's last
                // node (k = 9) is at y = 450, and page 2's last (k = 7) is at y = 250.
                Rect(nodeGo, k % 2 == 0 ? -150 : 150, -450 + 100 * k, 120, 120);
                Add<Image>(nodeGo);
                var node = Add<LevelNode>(nodeGo);
                // LevelIndex is the global index. InMapLevelIndex counts from 0 within this page.
                node.LevelIndex = first + k;
                node.InMapLevelIndex = k;
                node.LevelButton = Add<Button>(nodeGo);
                Set(node, "m_UnlockedGraphic", Img("Unlocked", nodeGo));
                Set(node, "m_FinishedGraphic", Img("Finished", nodeGo));
                Set(node, "m_LevelText", Text("Title", nodeGo, ""));
                Set(node, "m_PathAnimator", Anim(Go("Path", nodeGo)));
                page.LevelNodes[k] = node;
            }
            GameObject ring = Go("TargetRing" + number, go);
            page.TargetPivot = Rect(ring, 0, 0, 140, 140);
            // The target ring is 140 square, with a vertical offset of 60.
            page.TargetPivotOffsetY = 60;
            // The Animator is created on the ring but not stored on the page.
            Anim(ring, "Appear", "Disappear");
            return page;
        }

        static GameInventoryPanel InventoryPanel(Canvas canvas)
        {
            GameObject go = Go("InventoryPanel", canvas);
            var panel = Add<GameInventoryPanel>(go);
            panel.MyAnimator = Anim(go, "Show", "Hide");
            // A null label makes icon buttons. Each item's icon and count text are children of its
            // button.
            panel.UseItem1Button = Btn("UseEraserButton", go, null);
            panel.Item1ButtonImage = Img("EraserIcon", panel.UseItem1Button);
            panel.Item1InventoryCountText = Text("EraserCount", panel.UseItem1Button, "");
            panel.UseItem2Button = Btn("UseMemoryBreadButton", go, null);
            panel.Item2ButtonImage = Img("MemoryBreadIcon", panel.UseItem2Button);
            panel.Item2InventoryCountText = Text("MemoryBreadCount", panel.UseItem2Button, "");
            GameObject expand = Go("ItemExpand", go);
            // The expand group is tied to the panel's own Animator, not to a separate one.
            Clip(panel.MyAnimator, Group(expand, false), "Expand", "Collapse,Hide,Show");
            panel.ItemImage = Img("ItemImage", expand);
            panel.ItemTitleText = Text("ItemTitle", expand, "");
            panel.ItemDescriptionText = Text("ItemDescription", expand, "");
            panel.CancelUseButton = Btn("ItemCancelButton", expand, "取消");
            panel.ConfirmUseButton = Btn("ItemConfirmButton", expand, "使用");
            return panel;
        }

        static Transform ResultPrefab()
        {
            GameObject go = Go("ResultDialog", Holder);
            var dialog = Add<GameResultDialog>(go);
            // One Animator drives both result panels. Each Clip call maps a panel's group to the
            // state that shows it.
            Animator anim = Anim(go, "PopWrong,PopCorrect", "Close");
            Set(dialog, "m_Animator", anim);
            Set(dialog, "m_TitleText", Text("ResultTitle", go, ""));
            Set(dialog, "m_ContentText", Text("ResultContent", go, ""));
            Set(dialog, "m_AnswerContainer", Add<Canvas>(Go("AnswerContainer", go)));
            Set(dialog, "m_WrongChoiceEffect", Effect("WrongEffect"));
            Set(dialog, "m_CorrectChoiceEffect", Effect("CorrectEffect"));
            GameObject wrong = Go("WrongPanel", go), right = Go("CorrectPanel", go);
            // The wrong panel is shown by PopWrong and hidden by PopCorrect or Close. The correct
            // panel on the next line is the mirror image.
            Clip(anim, Group(wrong, false), "PopWrong", "PopCorrect,Close");
            Clip(anim, Group(right, false), "PopCorrect", "PopWrong,Close");
            Text("WrongText", wrong, "答错了……");
            Btn("ResultWrongQuitButton", wrong, "返回地图", dialog.BTMSG_WrongAndQuit);
            Text("CorrectText", right, "答对了！");
            Btn("ResultCorrectQuitButton", right, "收下答案", dialog.BTMSG_CorrectAndQuit);
            return go.transform;
        }

        static RectTransform Backer()
        {
            GameObject go = Go("CollectionBacker", Holder);
            var node = Add<CollectionNode>(go);
            node.UnknownPivot = Go("Unknown", go);
            Text("UnknownText", node.UnknownPivot, "？？？");
            // Known is passed false while Unknown is not. The answer pivot, text and button all
            // sit under Known.
            node.KnownPivot = Go("Known", go, false);
            node.AnswerPivot = Rect(Go("AnswerPivot", node.KnownPivot), 0, 0);
            node.AnswerText = Text("KnownAnswerText", node.KnownPivot, "");
            node.DetailedButton = Btn("GalleryItemButton", node.KnownPivot, "查看");
            return (RectTransform)go.transform;
        }

        static ShopSellItem SellItem(string name, GameObject parent, ItemName itemName, int price)
        {
            var item = Add<ShopSellItem>(Go(name + "Item", parent));
            item.SellItemName = itemName;
            item.Price = price;
            // Title, description and price texts start empty.
            item.Title = Text(name + "Title", item, "");
            item.Description = Text(name + "Description", item, "");
            item.PriceText = Text(name + "Price", item, "");
            item.PurchaseButton = Btn("Buy" + name + "Button", item, "购买");
            return item;
        }

        /// <summary>A dialog prefab's root: the dialog, its Animator (Pop / Dismiss), its CanvasGroup and mask.</summary>
        static T Dialog<T>(string name, GameObject parent = null) where T : UIDialogBase
        {
            // No caller here passes a parent, so every dialog, including the registered settings
            // prefab, is placed under Holder.
            GameObject go = Go(name, parent ?? Holder);
            var dialog = Add<T>(go);
            dialog.DialogCanvasGroup = Group(go, false);
            // Animation is driven through the dialog's own CanvasGroup.
            Anim(go, "Pop", "Dismiss", dialog.DialogCanvasGroup);
            // Relies on Anim having added an AnimClip to go. If it had not, GetComponent would
            // return null and this line would throw NullReferenceException.
            go.GetComponent<AnimClip>().BlocksWhenHidden = true;
            // Each dialog gets a mask named after itself.
            dialog.DialogMask = Mask(name + "Mask", go);
            return dialog;
        }

        static Transform YesNoPrefab()
        {
            var d = Dialog<YesNoDialog>("YesNoDialog");
            d.TitleText = Text("YesNoTitle", d, "");
            d.MessageText = Text("YesNoMessage", d, "");
            d.YesButton = Btn("YesButton", d, "");
            // Label returns the button's text. It is wrapped in a one-element array because the
            // field takes several texts.
            d.YesButtonText = new[] { Label(d.YesButton) };
            d.NoButton = Btn("NoButton", d, "");
            d.NoButtonText = new[] { Label(d.NoButton) };
            return d.transform;
        }

        static Transform AwardPrefab(Transform[] coins)
        {
            var d = Dialog<AwardDialog>("AwardDialog");
            d.TitleText = Text("AwardTitle", d, "");
            d.MessageText = Text("AwardMessage", d, "");
            d.AwardContainer = Rect(Go("AwardContainer", d), 0, 0);
            // The award dialog shares the coin templates with the doober, through a separate
            // array.
            d.AwardItems = Array.ConvertAll(coins, c => (RectTransform)c);
            d.OKButton = Btn("AwardOKButton", d, "");
            d.OKButtonTexts = new[] { Label(d.OKButton) };
            return d.transform;
        }

        static Transform MessagePrefab()
        {
            var d = Dialog<MessageDialog>("MessageDialog");
            d.TitleText = Text("MessageTitle", d, "");
            d.MessageText = Text("MessageText", d, "");
            d.OKButton = Btn("MessageOKButton", d, "");
            d.OKButtonTexts = new[] { Label(d.OKButton) };
            return d.transform;
        }

        static Transform LowFundPrefab()
        {
            var d = Dialog<LowFundDialog>("LowFundDialog");
            d.TitleText = Text("LowFundTitle", d, "");
            d.MessageText = Text("LowFundMessage", d, "");
            d.NoButton = Btn("LowFundNoButton", d, "");
            d.NoButtonText = new[] { Label(d.NoButton) };
            d.WatchAdButton = Btn("LowFundWatchAdButton", d, "看广告");
            GameObject timer = Go("LowFundAdTimer", d);
            d.AdTimerFrame = (RectTransform)timer.transform;
            d.TimerCounter = Text("LowFundAdTimerText", timer, "");
            return d.transform;
        }

        static Transform TutorialPrefab()
        {
            var d = Dialog<TutorialDialog>("TutorialDialog");
            string[] pages = { "点“下一页”看提示", "提示看完就选答案", "道具能帮你一把" };
            // The page count is set in two places: the array length and TotalPages further down.
            // Both must stay equal to pages.Length.
            d.PageRects = new RectTransform[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject page = Go("TutorialPage" + (i + 1), d);
                Text("TutorialPage" + (i + 1) + "Text", page, pages[i]);
                d.PageRects[i] = (RectTransform)page.transform;
            }
            d.TotalPages = 3;
            // The next button is bound to the dialog's own NextPage. The close button is returned
            // without a call.
            Btn("TutorialNextButton", d, "下一页", d.NextPage);
            d.CloseButton = Btn("TutorialCloseButton", d, "知道了");
            return d.transform;
        }

        static GameObject SettingsPrefab()
        {
            var d = Dialog<SettingsDialog>("SettingsDialog");
            Text("SettingsTitle", d, "设置");
            d.SupportPurchaseButton = Btn("SupportPurchaseButton", d, "支持我们（6元）");
            d.CloseButton = Btn("SettingsCloseButton", d, "关闭");
            d.ResetGameProgressButton = Btn("ResetProgressButton", d, "重置进度");
            // MakeToggle returns the Toggle and writes the on/off label rects straight into the
            // dialog's fields through the out parameters.
            d.SFXToggle = MakeToggle("SFXToggle", d, "音效", d.onSFXToggled, out d.SFXOn, out d.SFXOff);
            d.MusicToggle = MakeToggle("MusicToggle", d, "音乐", d.onMusicToggled, out d.MusicOn, out d.MusicOff);
            d.DialogBlocker = Mask("DialogBlocker", d, false);
            // Returns the GameObject, not a Transform, because Resources.Register is called with a
            // GameObject here.
            return d.gameObject;
        }

        static Toggle MakeToggle(string name, Component parent, string label, UnityAction<bool> call, out RectTransform on, out RectTransform off)
        {
            GameObject go = Go(name, parent);
            Add<Image>(go);
            var toggle = Add<Toggle>(go);
            // The toggle's value is passed to the dialog handler as a persistent listener.
            UnityEventTools.AddPersistentListener(toggle.onValueChanged, call);
            // Both labels are children of the toggle. The text combines the label with an on or
            // off suffix.
            on = (RectTransform)Text(name + "On", go, label + "：开").transform;
            off = (RectTransform)Text(name + "Off", go, label + "：关").transform;
            return toggle;
        }
    }
}
