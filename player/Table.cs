using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// What the scene holds that the generic pass can't infer from the scripts. Keys are
    /// "DeclaringType.field"; each entry says why the code needs it.
    /// </summary>
    public static class Table
    {
        /// <summary>
        /// The controllers, one GameObject each: the types whose `instance` the scripts read, or that
        /// a field of another controller holds as the one panel of its kind. A field typed as one of
        /// these points at it; any other component field gets an object of its own.
        /// </summary>
        public static readonly string[] Controllers = {
            "GameControl", "MainMenuController", "SkinsController", "QuestController", "StoreController",
            "OptionsPanel", "Options", "MelvovexAudio", "Cooking", "Pause", "UpgradesPanelController",
            "SpecialEventController", "ClienchefsGameOverController", "GameOverUI", "CoinsPool", "ChestAnim",
            "ConfetiController", "AlternateShare", "HShare", "Flash", "Veil", "AnimationsController",
            "IngameCurtainController", "Curtain", "ChefPopup", "SkinsPopupController", "ScreenSwipe",
            "NewSkinPopupController", "RateUsPoupup", "CoinsPopup", "IngredientPopup", "CameraController",
            "Belnoren.Beacon", "Belnoren.DebugMenu",
            // The achievements list (GameControl.achievementsScrollRect): it hands its horizontal
            // drags on to the DragController, which swipes between the menu's panels.
            "ScrollContainer",
            // Developer panels: Options.ClickVersion counts Testling.active down to open its panel;
            // Tabulizer's Start loads the records that AddRecord appends to; Consoler lists the log.
            "Testling", "Tabulizer", "Consoler",
        };

        /// <summary>The scene's one camera (Camera.main) sits with its CameraController, the main one.</summary>
        public const string CameraHolder = "CameraController";

        /// <summary>
        /// Objects that the scene holds inactive: a controller's name or a field's key. Each is a
        /// panel that the code opens with SetActive(true) and closes with SetActive(false).
        /// </summary>
        public static readonly HashSet<string> Inactive = new HashSet<string> {
            "StoreController",                  // GameControl.Store opens it; its OnEnable hides the menu's coins
            "OptionsPanel",                     // GameControl.OptionsMenu opens it, Close hides it
            "SpecialEventController",           // Initialize shows it on an event day, Close hides it
            "ClienchefsGameOverController",     // shown after a round's receipt, ExitClienchefsPanel hides it
            "RateUsPoupup",                     // shown by its Prepare, Close hides it
            "Pause",                            // DoBack: a round's pause panel is open only while paused
            "CoinsPopup",                       // PrepareFor shows it, its close hides it
            "IngredientPopup",                  // the same
            "GameControl.sailorCatsPopup",      // DoBack would go to it first if it were open
            "GameControl.popupCanvas",          // the chef and skin popups open it
            "GameControl.eventSystem",          // AllowInteraction enables input 0.5 s after the intro
            "GameControl.logGO",                // GameControl.Pause opens the log
            "GameControl.firstTimePlayButton",  // shown only by PrepareForFirstTime
            "ChefPopup.popup",
            "NewSkinPopupController.popup",
            "SkinsPopupController.popup",
            "AlternateShare.all",               // shown while a share picture is prepared
            "ChestAnim.backgroundBackground",   // shown while the chest opens
            "OptionsPanel.codes",               // opened by its button
            "StoreController.noAdtext",         // PackA/packcoins show it for 1 s when no video is ready
        };

        /// <summary>Array lengths that the code indexes.</summary>
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int> {
            ["GameControl.menuNotifications"] = 5,      // RefreshNotified: badges 0..4 (skins, chefs, quests, upgrades, achievements)
            ["GameControl.menuButtonsBackground"] = 5,  // button m is panel m-2
            ["GameControl.menuButtonsIcons"] = 5,
            ["GameControl.lockedPanelVeils"] = 1,       // RefreshLockedPanels tweens veil 0
            ["MainMenuController.characterPositions"] = 5, // the five carousel slots, 2 the centre
            ["QuestController.missionPanels"] = 3,      // one per active daily quest
            ["QuestController.achievementPanels"] = 27, // one per entry of QuestController.achievements
            ["QuestController.shakeSprites"] = 17,      // RefreshMissionsPanel reads up to 16
            ["QuestController.auxSprites"] = 10,        // RefreshMissionsPanel reads up to 9
            ["AchievementPanel.logoBackgrounds"] = 4,   // claimedStatus 0..3
            ["AchievementPanel.logoNumbers"] = 4,
            ["ChefController.normalEyes"] = 2,
            ["ChefController.fireEyes"] = 6,
            ["ChefController.lockedRenderers"] = 1,
            ["ChefController.skinArms"] = 2,
            ["ChefController.armsRend"] = 2,
            ["ChefController.arms"] = 2,
            ["SkinPanel.hands"] = 2,
            ["StoreController.hands"] = 2,
            ["SpecialEventController.hands"] = 2,
            ["SpecialEventController.panels"] = 4,      // the four prize days; the fifth (the hat) has its own fields
            ["SpecialEventController.secondPanelCurrencies"] = 4,
            ["SpecialEventController.secondPanelQtys"] = 4,
            ["SpecialEventController.panelsContainers"] = 5, // one per progression step
            ["GameOverUI.numbers"] = 4,                 // the receipt's four digits
            ["GameOverUI.numberSprites"] = 10,
            ["GameOverUI.animPositions"] = 5,
            ["ClienchefsGameOverController.clientsContainers"] = 3, // the three helper chefs of a round
            ["ClienchefsGameOverController.clientsExp"] = 3,
            ["ClienchefsGameOverController.clientsDoubleIcon"] = 3,
            ["OptionsPanel.sfxSlider"] = 2,             // 0 off, 1 on
            ["OptionsPanel.musicSlider"] = 2,
            ["OptionsPanel.notificationsSlider"] = 2,
            ["OptionsPanel.colorblindnessSlider"] = 2,
            ["AlternateShare.backgroundColors"] = 1,    // PrepareFor picks one at random
            ["AlternateShare.paternColors"] = 1,
            ["UpgradesPanelController.panels"] = 3,     // time, tips, gems
            ["ShakeAdditionController.slots"] = 6,      // a shake's syrup, up to four colours, topping
            ["ShakeAdditionController.checkIcons"] = 6,
            ["ShakeAdditionController.addIcons"] = 5,   // the "+" between slots
            ["ShakeAdditionController.colors"] = 4,     // the four base colours
            ["CoinsPool.coinTypeSprites"] = 3,          // coins, gems, hearts (HeartsController flies type 2)
            ["ScenarioContoller.clients"] = 4,          // a restaurant's four chefs, one of them the cook
            ["ScenarioContoller.extraSprites"] = 3,     // the three extras (IngredientPopup.PreparePopupForExtra 0..2)
            // The skins: ids 0..58 (GameControl.CheckUnlocks reaches 58), shown in order, eight
            // panels a page with the "none" panel first (SkinsController.Update's layout).
            ["SkinsController.skinsBodies"] = Skins,
            ["SkinsController.skinsBack"] = Skins,
            ["SkinsController.skinsFront"] = Skins,
            ["SkinsController.skinsBehindEyes"] = Skins,
            ["SkinsController.skinsArms"] = Skins,
            ["SkinsController.isKigurumi"] = Skins,
            ["SkinsController.skinsPrices"] = Skins,
            ["SkinsController.priceIsSoft"] = Skins,
            ["SkinsController.menuPages"] = (Skins + 1 + 7) / 8,
            ["SkinMenuPage.panels"] = 8,
        };

        public const int Skins = 59;
        public const int Restaurants = 10;
        public const int ChefsPerRestaurant = 4;

        /// <summary>
        /// Controllers that sit inside another object of the scene: the popups are children of the
        /// popup canvas, which each of them opens (so they wake when it first opens).
        /// </summary>
        public static readonly Dictionary<string, string> Parents = new Dictionary<string, string> {
            ["ChefPopup"] = "GameControl.popupCanvas",
            ["CoinsPopup"] = "GameControl.popupCanvas",
            ["IngredientPopup"] = "GameControl.popupCanvas",
            ["NewSkinPopupController"] = "GameControl.popupCanvas",
            ["SkinsPopupController"] = "GameControl.popupCanvas",
            ["ScrollContainer"] = "GameControl.achievementsPanel",
        };

        /// <summary>
        /// Components that the scene puts on a field's object: iTween sends a tween's "oncomplete"
        /// to the object it runs on (MainMenuController.TweenChefs runs on chefsContainer and ends
        /// with AllowInteraction, which ChefsContainer holds).
        /// </summary>
        public static readonly Dictionary<string, string> Components = new Dictionary<string, string> {
            ["MainMenuController.chefsContainer"] = "ChefsContainer",
            // The scene's EventSystem (EventSystem.current, which DebugMenu switches off while its panel shows).
            ["GameControl.eventSystem"] = "UnityEngine.EventSystems.EventSystem",
        };

        public class Placed
        {
            public string Component;
            public int Count;
            public string Parent;
            public Action<Component, int> Init;
        }

        /// <summary>Objects that no field holds: the scripts reach them through a static list of their own.</summary>
        public static readonly Placed[] Objects = {
            // The chefs panel's four cards, one per chef of the restaurant; each registers itself
            // in ChefsUI.instances[index], which ChangeScenario refreshes.
            new Placed { Component = "ChefsUI", Count = ChefsPerRestaurant, Parent = "GameControl.chefsPanel",
                Init = (c, i) => Scene.Set(c, "index", i) },
        };

        public class Prefab
        {
            public string Component;
            public int Count;
            public Action<Component, int> Init;
            public Func<int, string> Name;
        }

        /// <summary>Prefab fields: the component that the code takes from each copy, and what it reads from it.</summary>
        public static readonly Dictionary<string, Prefab> Prefabs = new Dictionary<string, Prefab> {
            // ChangeScenario instantiates scenarios[i] and compares its index with the next one.
            ["GameControl.scenarios"] = new Prefab { Component = "ScenarioContoller", Count = Restaurants,
                Init = (c, i) => Scene.Set(c, "index", i) },
            // Chef i belongs to restaurant i / 4 (GeneralStats.GetChef); its index is the restaurant's.
            ["GameControl.characterPrefs"] = new Prefab { Component = "ChefController", Count = Restaurants * ChefsPerRestaurant,
                Init = (c, i) => Scene.Set(c, "index", i / ChefsPerRestaurant),
                // Chef.Name shows the prefab's name; the scene's own names are not in the project.
                Name = i => "Chef " + (i + 1) },
            ["GameControl.exitPopup"] = new Prefab { Component = "ExitPopup" },
            // Nine ingredients a restaurant (ClienchefsGameOverController shows up to index 8).
            ["ScenarioContoller.burguerIngredientPrefabs"] = new Prefab { Component = "Ingredient", Count = 9 },
        };

        /// <summary>Numbers that the code needs to be non-zero, and the scene's own data.</summary>
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object> {
            // Ready() needs the carousel's settle timer to pass below zero after a move.
            ["MainMenuController.scenarioDelay"] = 0.3f,
            // The quest bar animation divides by it.
            ["QuestController.questAnimTime"] = 0.5f,
            // Coins and hearts fly at this many trips a second; at 0 they never arrive.
            ["CoinsPool.speed"] = 1f,
            // The scene's camera controller is the main one (it sets CameraController.instance).
            ["CameraController.main"] = true,
            ["SkinsController.skinsIndex"] = Sequence(Skins),
            ["SkinsController.skinPosition"] = Sequence(Skins),
            // SkinsPopupController.Button buys a skin for 50 gems; the skins that outside actions give
            // (GameControl.CheckUnlocks: 40 to 42, 55 to 58) have no price, and their popup offers the
            // install button.
            ["SkinsController.skinsPrices"] = Sequence(Skins).Select(i => i >= 40 && i <= 42 || i >= 55 ? -1 : 50).ToArray(),
        };

        static int[] Sequence(int n)
        {
            int[] a = new int[n];
            for(int i = 0; i < n; i++)
            {
                a[i] = i;
            }
            return a;
        }

        /// <summary>
        /// The skins menu as SkinsController.Update lays it out in the editor: position i on page
        /// (i+1)/8 (0 for the first seven), the last panel of page 0 hidden for the "none" panel,
        /// unused panels hidden.
        /// </summary>
        public static void AfterFill(Scene scene)
        {
            // The scene has one EventSystem, on GameControl.eventSystem: Testling switches that one.
            Component testling = scene.Controller("Testling");
            Component control = scene.Controller("GameControl");
            if(testling != null && control != null)
            {
                UnityEngine.Object.DestroyImmediate(((Component)Scene.Get(testling, "system")).gameObject);
                Scene.Set(testling, "system", ((GameObject)Scene.Get(control, "eventSystem")).GetComponent<UnityEngine.EventSystems.EventSystem>());
            }
            // The carousel's five slots, left to right, 1.5 world units apart (x -3 .. 3): a drag of
            // |slot 0 x| turns one page (MainMenuController.DragContent), and a tap 0.75 above slot 1
            // or 3 steps back or forward (OnPointerClick). At 0 they would divide by zero.
            Component menu = scene.Controller("MainMenuController");
            if(menu != null)
            {
                Array slots = (Array)Scene.Get(menu, "characterPositions");
                for(int i = 0; i < slots.Length; i++)
                {
                    ((Transform)slots.GetValue(i)).localPosition = new Vector3(1.5f * (i - 2), 0f, 0f);
                }
            }
            Component skins = scene.Controller("SkinsController");
            if(skins == null)
            {
                return;
            }
            Array pages = (Array)Scene.Get(skins, "menuPages");
            bool[,] used = new bool[pages.Length, 8];
            for(int i = 0; i < Skins; i++)
            {
                int page = i == 7 ? 1 : (i >= 7 ? (i + 1) / 8 : 0);
                int slot = i != 7 ? (i >= 7 ? (i + 1) % 8 : i) : 0;
                Component panel = (Component)((Array)Scene.Get((Component)pages.GetValue(page), "panels")).GetValue(slot);
                Scene.Set(panel, "skinID", i);
                used[page, slot] = true;
            }
            for(int p = 0; p < pages.Length; p++)
            {
                Component page = (Component)pages.GetValue(p);
                ((GameObject)Scene.Get(page, "nullPanel")).SetActive(p == 0);
                Array panels = (Array)Scene.Get(page, "panels");
                for(int s = 0; s < panels.Length; s++)
                {
                    if(!used[p, s] || (p == 0 && s == panels.Length - 1))
                    {
                        ((Component)panels.GetValue(s)).gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
