using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.GameStart;
using AddListener = UnityEditor.Events.UnityEventTools;

namespace Host
{
    /// <summary>
    /// What the "Game" scene holds for the player's messages and friends: the game's standard
    /// message box (StandardDialog) that every area shows its errors in; the Social tab's screen
    /// (SocialScreenDialog on the main menus' canvas, with its messages list and the Facebook
    /// Connect button); the friend pickers for sending lives and asking for them, with the
    /// requests' sender; and the asks at a level's end: the notification permission prompt,
    /// play with friends and the rating (art is a blank placeholder).
    /// </summary>
    internal static class SocialScene
    {
        /// <summary>The canvas of the bottom bar's tab screens, named and tagged as the game looks it up.</summary>
        const string MainMenus = "UIMainMenus";

        /// <summary>The area's part: its assets, and its objects in the Game scene.</summary>
        internal static void Build()
        {
            CreateAssets();
            InGameScene(Create);
        }

        static void CreateAssets()
        {
            // The message box: its title, message and OK button (its label), and the close
            // button it shows when asked.
            var standard = Prefab<DialogPanel>("LazyLoadUI/StandardDialogLazyPrefab", false);
            var box = standard.gameObject.AddComponent<StandardDialog>();
            box.titleText = Child<TextMeshProUGUI>(standard, "CCLabelBMFontv2");
            box.messageText = Child<TextMeshProUGUI>(standard, "CCLabelBMFontv2_1");
            box.okButton = Child<Button>(standard, "CCBFile/Btn_Ok");
            box.buttonText = Child<TextMeshProUGUI>(box.okButton, "CCLabelBMFontv2");
            box.closeButton = Child<Button>(standard, "CCBFile/Btn_X");
            AddListener.AddPersistentListener(box.okButton.onClick, box.OnOKClicked);
            AddListener.AddPersistentListener(box.closeButton.onClick, box.OnCloseClicked);

            SocialScreen();
            var sendLives = FriendPicker<SendLivesDialog>("SendLivesDialog");
            sendLives.ShowErrorMessageIfNoFrieds = true;
            AddListener.AddPersistentListener(Child<Button>(sendLives, "Btn_Send").onClick, sendLives.OnSend);
            var askFriends = FriendPicker<AskFriendsDialog>("AskFriendsDialog");
            askFriends.searchInputField = Child<TMP_InputField>(askFriends, "Search");
            AddListener.AddPersistentListener(Child<Button>(askFriends, "Btn_Send").onClick, askFriends.OnSend);

            // The permission prompt: Yes asks for the notifications, No records the refusal.
            var permission = Prefab<NotificationPermissionDialog>("LazyLoadUI/NotificationPermissionDialogLazyPrefab", false);
            permission.gameObject.AddComponent<DialogPanel>();
            AddListener.AddPersistentListener(Child<Button>(permission, "CCBFile/Btn_Ok").onClick, permission.RegisterNotifications);
            AddListener.AddPersistentListener(Child<Button>(permission, "CCBFile/Btn_X").onClick, permission.SendNotificationPermissionRefusal);

            // The other asks at a won level's end: to play with friends (Login signs in, No Thanks
            // goes back) and to rate the game (Rate opens the store's page).
            var friends = Prefab<DialogPanel>("LazyLoadUI/PlayWithFriendsLazyPrefab", false);
            var login = Child<DialogButton>(friends, "btn_login/Btn_PWF_Login");
            AddListener.AddPersistentListener(login.GetComponent<FrameGatedButton>().onClick, login.PlayWithFriendsFBSignIn);
            var noThanks = Child<DialogButton>(friends, "btn_no_thanks/Btn_PWF_NoThanks");
            AddListener.AddPersistentListener(noThanks.GetComponent<FrameGatedButton>().onClick, noThanks.CloseDialog);
            var review = Prefab<DialogPanel>("LazyLoadUI/Review_DialogLazyPrefab", false);
            var rate = Child<DialogButton>(review, "CCBFile/Btn_Rate");
            AddListener.AddPersistentListener(rate.GetComponent<FrameGatedButton>().onClick, rate.OpenStore);
            var later = Child<DialogButton>(review, "CCBFile_1/Btn_NoThanks");
            AddListener.AddPersistentListener(later.GetComponent<FrameGatedButton>().onClick, later.CloseDialog);
        }

        /// <summary>
        /// The Social tab's screen, as the UI suites walk it (UIMainMenus/SocialScreen/...): the
        /// connect prompt with its Login button, shown to a player not signed in with no messages;
        /// else the messages (the list, Accept All, Send Lives).
        /// </summary>
        static void SocialScreen()
        {
            var social = Prefab<SocialScreenDialog>("LazyLoadUI/SocialScreenLazyPrefab", false);
            var screen = social.gameObject.AddComponent<RectTransform>();
            social.Tween = screen.gameObject.AddComponent<RectTransformFlyInComponent>();
            social.Tween.Animation = AnimationCurve.Linear(0, 0, 1, 1);
            Child<RectTransform>(screen, "BGArt");
            social.NoMessagesNoFBRoot = Child<RectTransform>(screen, "LoginPrompt_NoMessages").gameObject;
            Child<TextMeshProUGUI>(screen, "LoginPrompt_NoMessages/TitleArea/SocialTitle");
            Login(Child<DialogButton>(screen, "LoginPrompt_NoMessages/LoginButtonBacking/LoginButton/Btn_Login"));

            social.MessagesOrConnectedRoot = Child<RectTransform>(screen, "Messages").gameObject;
            Child<TextMeshProUGUI>(screen, "Messages/TitleArea/SocialTitle");
            social.MessagesCounter = Child<TextMeshProUGUI>(screen, "Messages/TitleArea/Counter");
            var messages = Child<MessagesDialog>(screen, "Messages/MessageItems");
            social.MessagesComponent = messages;
            messages.counter = (TextMeshProUGUI)social.MessagesCounter;
            messages.scroll = Child<EnhancedUI.EnhancedScroller.EnhancedScroller>(screen, "Messages/MessageItems/scroll_area");
            social.NoMessagesConnectedFB = Child<RectTransform>(screen, "Messages/MessageItems/NoMessages").gameObject;
            social.AcceptAllButton = Child<Button>(screen, "Messages/ButtonArea/BtnAcceptAll").gameObject;
            AddListener.AddPersistentListener(social.AcceptAllButton.GetComponent<Button>().onClick, social.OnAcceptAllClicked);
            social.SendLivesButton = Child<Button>(screen, "Messages/ButtonArea/BtnSendLives").gameObject;
            AddListener.AddPersistentListener(social.SendLivesButton.GetComponent<Button>().onClick, social.OnSendLivesClicked);

            // The list's rows: a message (its text, the sender's picture, its icon and the accept
            // button) and the header shown to a player not signed in (a Login button).
            var line = Cell<MessagesTile>("MessagesLine");
            line.messageText = Child<TextMeshProUGUI>(line, "Description");
            line.avatar = Child<PlayerAvatar>(line, "Avatar");
            line.iconAnimator = Child<Animator>(line, "Icon");
            AddListener.AddPersistentListener(Child<Button>(line, "Btn_Check").onClick, line.OnAccept);
            messages.prefab = line;
            messages.HeaderPrefab = Cell<MessagesTileStatic>("MessagesHeader");
            Login(Child<DialogButton>(messages.HeaderPrefab, "LoginButton/Btn_Login"));
        }

        /// <summary>A Facebook Login button: it signs in from the map's source (the one that waits while the map's buttons are locked).</summary>
        static void Login(DialogButton login)
        {
            AddListener.AddIntPersistentListener(login.GetComponent<FrameGatedButton>().onClick, login.FBSignInNoDialog, 5);
        }

        /// <summary>
        /// A friend picker dialog: the friends' list (a row: the name, the picture, the toggle),
        /// the select-all toggle, and X back to the previous dialog.
        /// </summary>
        static T FriendPicker<T>(string name) where T : FriendSelectionDialog
        {
            var panel = Prefab<DialogPanel>("LazyLoadUI/" + name + "LazyPrefab", false);
            var picker = panel.gameObject.AddComponent<T>();
            picker.scroll = Child<EnhancedUI.EnhancedScroller.EnhancedScroller>(panel, "FriendsList/scroll_area");
            picker.toggle = Child<Toggle>(panel, "SelectAll");
            var tile = Cell<FriendSelectionTile>("FriendLine");
            tile.nameText = Child<TextMeshProUGUI>(tile, "Name");
            tile.avatar = Child<PlayerAvatar>(tile, "Avatar");
            tile.toggle = Child<Toggle>(tile, "Toggle");
            picker.prefab = tile;
            var close = Child<DialogButton>(panel, "btn x/Btn_X");
            AddListener.AddPersistentListener(close.GetComponent<FrameGatedButton>().onClick, close.CloseDialog);
            return picker;
        }

        /// <summary>A list's row prefab (out of every scene) with its height.</summary>
        static T Cell<T>(string name) where T : Component
        {
            var cell = new GameObject(name, typeof(RectTransform));
            cell.SetActive(false);
            cell.AddComponent<LayoutElement>().preferredHeight = 100;
            var view = cell.AddComponent<T>();
            UnityEngine.StandIn.Player.RegisterPrefab(cell);
            cell.SetActive(true);
            return view;
        }

        /// <summary>The area's objects in the Game scene: its dialogs in UIAssistant, the requests' sender.</summary>
        static void Create()
        {
            Add<CharmKingRequestWrapper>("CharmKingRequestWrapper");
            // The tab screens' canvas (the game finds it by its name at the root).
            if (GameObject.Find("/" + MainMenus) == null)
            {
                Add<Canvas>(MainMenus).gameObject.tag = MainMenus;
            }
            var ui = Object.FindObjectOfType<UIAssistant>();
            ui.Dialogs.Add(new Dialog { Name = "StandardDialog", Panels = { "StandardDialog" } });
            ui.Dialogs.Add(new Dialog { Name = "SocialScreen", Panels = { "SocialScreen" }, UIRootTag = MainMenus, IgnorePanels = { "MainMenuBottomBar", "MainMenuTopBar" } });
            foreach (var name in new[] { "SendLivesDialog", "AskFriendsDialog", "NotificationPermissionDialog" })
            {
                ui.Dialogs.Add(new Dialog { Name = name, Panels = { name } });
            }
            ui.Dialogs.Add(new Dialog { Name = "PlayWithFriendsDialog", Panels = { "PlayWithFriends" } });
            ui.Dialogs.Add(new Dialog { Name = "ReviewDialog", Panels = { "Review_Dialog" } });
        }

        /// <summary>The object at path under parent (made as needed), with the component.</summary>
        static T Child<T>(Component parent, string path) where T : Component
        {
            var at = parent.transform;
            foreach (var name in path.Split('/'))
            {
                at = at.Cast<Transform>().FirstOrDefault(child => child.name == name) ?? New(name, at);
            }
            return at.GetComponent<T>() ?? at.gameObject.AddComponent<T>();
        }

        static Transform New(string name, Transform parent)
        {
            var child = new GameObject(name, typeof(RectTransform)).transform;
            child.SetParent(parent, false);
            return child;
        }
    }
}
