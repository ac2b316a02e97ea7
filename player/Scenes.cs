// The scenes MainMenu, Game and PostMatch, as code that creates what their Unity scene files hold:
// the objects that the scripts expect, with their components, names (after the fields that hold them),
// tags (S.Tag), sizes and serialized references. Screen coordinates: x to the right, y up, on a
// 720 x 1280 canvas; the board's columns start at x 0, as BoardDragHandler expects.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Player.Kit;

namespace Player
{
    /// <summary>
    /// Builds in code the object trees that the scene scripts reach by tag or through their fields,
    /// and Register hands each builder to Host under its scene id. Each builder works top-down, so
    /// a panel exists before the buttons that open or close it and before any field that points at
    /// it. Private fields are set by name through Host.Set, public ones directly. Shared helpers at
    /// the end build the stone library, swipe views, input fields, friend buttons and mesh prefabs.
    /// Objects passed to Prefab are kept as the templates held in fields such as stonePrefab, and
    /// every menu starts inactive.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Pairs each of the three scene ids with its builder below.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene(S.Scene.MainMenu, MainMenu);
            Host.RegisterScene(S.Scene.Game, Game);
            Host.RegisterScene(S.Scene.PostMatch, PostMatch);
        }

        static void MainMenu()
        {
            // The launcher's object carries the GameSystem tag, like the system object in the Game
            // scene, so a lookup by that tag finds an object in either scene.
            GameObject system = Node("GameSystem", null);
            system.tag = S.Tag.GameSystem;
            GameLauncher launcher = system.AddComponent<GameLauncher>();
            // The stone library sits at the root of the scene, outside the canvas, just as it does
            // in the Game scene.
            Library(null);
            Transform canvas = Node("Canvas", null, 0, 0, 720, 1280).transform;
            Label("GameVersionView", canvas, "", 600, 20).gameObject.AddComponent<GameVersionView>();
            Text offlineMode = Label("offlineMode", canvas, "OFFLINE MODE", 360, 1240);
            // The offline notice starts inactive and is handed to the launcher as offlineMode
            // further down.
            offlineMode.gameObject.SetActive(false);
            Image loadingSpinner = Picture("loadingSpinner", canvas, "Spinner", 360, 640);
            loadingSpinner.gameObject.AddComponent<ContinuousRotate>();
            // A 1280-pixel square centred on the 720 x 1280 canvas covers the whole canvas. Its
            // fade is set to destroy the object once it finishes.
            ImageFadeOut blackFade = Add<ImageFadeOut>(Picture("blackFade", canvas, null, 360, 640, 1280).gameObject, ("isDestroyedWhenFinished", true));

            var characters = new MainMenuCharacter[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject character = Node(i == 0 ? "playerCharacter" : "opponentCharacter", canvas);
                character.AddComponent<MeshRenderer>().material = new Material("Avatar" + i);
                // The hidden positions lie off the canvas, at x -200 on the left and x 920 on the
                // right, while the visible positions, x 180 and 540, lie inside it. All of them
                // are at y 300.
                characters[i] = Add<MainMenuCharacter>(character, ("hiddenLocalPos", new Vector3(i == 0 ? -200 : 920, 300, 0)), ("visibleLocalPos", new Vector3(i == 0 ? 180 : 540, 300, 0)));
            }

            // Each menu is a 720 x 1280 panel centred on the canvas. Its buttons are built as its
            // children, so they show only while the menu does.
            var authentication = Menu<AuthenticationMenu>("AuthenticationMenu", canvas);
            authentication.facebookButton = Button("facebookButton", authentication.transform, 0, 100);
            authentication.createAccountButton = Button("createAccountButton", authentication.transform, 0, 0);
            authentication.useExistingAccountButton = Button("useExistingAccountButton", authentication.transform, 0, -100);

            var createAccount = Menu<CreateAccountMenu>("CreateAccountMenu", canvas);
            // The names given here must match the menu's serialized field names, because Fields
            // uses each name for both the object and the field.
            Fields(createAccount, "emailInput", "passwordInput", "passwordConfirmInput");
            // okButton is a private field and is set by name. In this menu it is the
            // CreateAccountOkButton subclass, not a plain SimpleButton.
            Host.Set(createAccount, "okButton", Button<CreateAccountOkButton>("okButton", createAccount.transform, 0, -200));
            createAccount.backButton = Button("backButton", createAccount.transform, 0, -300);

            var signIn = Menu<SignInMenu>("SignInMenu", canvas);
            Fields(signIn, "emailInput", "passwordInput");
            Host.Set(signIn, "okButton", Button("okButton", signIn.transform, 0, -200));
            Host.Set(signIn, "forgotPasswordButton", Button("forgotPasswordButton", signIn.transform, 0, -300));
            signIn.backButton = Button("backButton", signIn.transform, 0, -400);

            var verifyEmail = Menu<VerifyEmailMenu>("VerifyEmailMenu", canvas);
            Host.Set(verifyEmail, "verifyingText", Label("verifyingText", verifyEmail.transform, "Verifying"));
            verifyEmail.backButton = Button("backButton", verifyEmail.transform, 0, -300);

            var changeNickname = Menu<ChangeNicknameMenu>("ChangeNicknameMenu", canvas);
            Fields(changeNickname, "nicknameInput");
            Host.Set(changeNickname, "okButton", Button("okButton", changeNickname.transform, 0, -200));

            // The exit menu is built before HomeMenu because the home exitButton needs it as the
            // object it opens.
            var exitGame = Menu<ExitGameMenu>("ExitGameMenu", canvas);
            Host.Set(exitGame, "quitButton", Button("quitButton", exitGame.transform, 0, 0));
            // No menu field holds this back button. Its only effect is to deactivate the exit menu
            // on release.
            Button("backButton", exitGame.transform, 0, -100, closes: exitGame.gameObject);

            var home = Menu<HomeMenu>("HomeMenu", canvas);
            home.practiceButton = Button("practiceButton", home.transform, 0, 200);
            home.collectionButton = Button("collectionButton", home.transform, 0, 100);
            home.watchButton = Button("watchButton", home.transform, 0, 0);
            Button("exitButton", home.transform, 0, -400, opens: exitGame.gameObject);

            GameObject photon = Node("PhotonLauncher", canvas);
            Add<PhotonView>(photon, ("viewID", 1));
            PhotonLauncher photonLauncher = photon.AddComponent<PhotonLauncher>();
            // The connect and disconnect buttons belong to PhotonLauncher but are parented under
            // HomeMenu, so they appear and hide together with that menu.
            photonLauncher.connectButton = Button("connectButton", home.transform, 0, -200);
            photonLauncher.disconnectButton = Button("disconnectButton", home.transform, 0, -300);
            ConnectionTest connectionTest = Add<ConnectionTest>(Node("ConnectionTest", canvas), ("photonLauncher", photonLauncher));

            var watch = Menu<WatchMenu>("WatchMenu", canvas);
            // The list element is a root-level prefab, 600 x 100, with one text 20 above its
            // centre and one 20 below. WatchMenu receives it together with a separate content
            // node.
            GameObject watchListElement = Prefab(Node("watchListElement", null, 0, 0, 600, 100));
            watchListElement.AddComponent<Image>();
            Add<WatchListElementButton>(watchListElement, ("topText", Label("topText", watchListElement.transform, "", 0, 20)), ("bottomText", Label("bottomText", watchListElement.transform, "", 0, -20)));
            Host.Set(watch, "watchListElementPrefab", watchListElement);
            Host.Set(watch, "contentTransform", Node("content", watch.transform).transform);
            watch.backButton = Button("backButton", watch.transform, 0, -500);

            var editComputer = Menu<EditComputerMenu>("EditComputerMenu", canvas);
            // Default index 1 selects the second of the three pages, Medium.
            Host.Set(editComputer, "computerTypeView", Swipe("computerTypeView", editComputer.transform, 1, "Easy", "Medium", "Hard"));
            editComputer.confirmButton = Button("confirmButton", editComputer.transform, 0, -300);

            var matchInfo = Menu<MatchInfoMenu>("MatchInfoMenu", canvas);
            GameObject loadoutSelect = Node("loadoutSelect", matchInfo.transform, 0, -100);
            // The loadout swipe view is a child of loadoutSelect, so deactivating that node hides
            // the swipe view as well.
            Host.Set(matchInfo, "loadoutSelect", loadoutSelect);
            Host.Set(matchInfo, "loadoutSelectSwipeView", Swipe("loadoutSelectSwipeView", loadoutSelect.transform, 0, "Loadout 1", "Loadout 2", "Loadout 3", "Loadout 4"));
            Host.Set(matchInfo, "player1Name", Label("player1Name", matchInfo.transform, "", -180, 400));
            Host.Set(matchInfo, "player2Name", Label("player2Name", matchInfo.transform, "", 180, 400));
            var playerIcons = new Image[4];
            var playerIconFades = new ImageFadeOut[4];
            var opponentIcons = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                // Player icons run from x -300 to -60 and opponent icons from x 60 to 300, spaced
                // 80 apart at y 300. Each player icon has a fade image as its child.
                playerIcons[i] = Picture("playerIcon" + i, matchInfo.transform, null, -300 + 80 * i, 300, 70);
                playerIconFades[i] = Picture("playerIconFade" + i, playerIcons[i].transform).gameObject.AddComponent<ImageFadeOut>();
                opponentIcons[i] = Picture("opponentIcon" + i, matchInfo.transform, null, 60 + 80 * i, 300, 70);
            }
            Host.Set(matchInfo, "playerIcons", playerIcons);
            Host.Set(matchInfo, "playerIconFades", playerIconFades);
            Host.Set(matchInfo, "opponentIcons", opponentIcons);
            Host.Set(matchInfo, "unknownIconSprite", new Sprite("Unknown"));
            matchInfo.startButton = Button("startButton", matchInfo.transform, 0, -300);
            matchInfo.editButton = Button("editButton", matchInfo.transform, 0, -400);
            matchInfo.backButton = Button("backButton", matchInfo.transform, 0, -500);

            var collection = Menu<CollectionMenu>("CollectionMenu", canvas);
            var loadoutNames = new List<Text>();
            // The Text pages that this swipe view creates are collected into loadoutNames, so the
            // menu's loadout names and the swipe pages are the same four objects.
            Host.Set(collection, "loadoutSwipeView", Swipe("loadoutSwipeView", collection.transform, 0, loadoutNames, "Loadout 1", "Loadout 2", "Loadout 3", "Loadout 4"));
            Host.Set(collection, "loadoutNames", loadoutNames);
            var slots = new List<RectTransform>();
            // Eight slot nodes are laid out in two rows. The value i % 4 picks x -240, -80, 80 or
            // 240; the first four sit at y 100 and the last four at y -150, so slot 5 lands at
            // (-80, -150).
            for (int i = 0; i < 8; i++) slots.Add((RectTransform)Node("slot" + i, collection.transform, -240 + 160 * (i % 4), i < 4 ? 100 : -150).transform);
            Host.Set(collection, "slots", slots);
            GameObject stone = Prefab(Node("collectionStone", null));
            // The stone prefab has an icon and a white fade image as children. Display skips this
            // object and everything under it.
            Add<CollectionMenuStone>(stone, ("iconImage", Picture("icon", stone.transform)), ("whiteFade", Picture("whiteFade", stone.transform).gameObject.AddComponent<ImageFadeOut>()));
            Host.Set(collection, "stonePrefab", stone);
            Host.Set(collection, "stonesParent", Node("stones", collection.transform).transform);
            // A dragged stone is parented to the canvas itself, outside the collection panel.
            Host.Set(collection, "draggedStoneParent", canvas);
            Host.Set(collection, "editNameButton", Button("editNameButton", collection.transform, 0, -350));
            collection.backButton = Button<CollectionMenuBackButton>("backButton", collection.transform, 0, -500);

            // OptionsMenu is not in the launcher's menu list. It is a hidden panel that
            // optionsButton opens and that the sign-out and close buttons close.
            GameObject options = Hidden(Node("OptionsMenu", canvas, 360, 640, 600, 600));
            Add<OptionsMenu>(options, ("changeNameButton", Button("changeNameButton", options.transform, 0, 100)));
            SimpleButton signOutButton = Button("signOutButton", options.transform, 0, 0, closes: options);
            Button("closeButton", options.transform, 0, -100, closes: options);
            SimpleButton optionsButton = Button("optionsButton", canvas, 660, 1240, opens: options);
            // The options button starts inactive and is handed to the launcher further down.
            optionsButton.gameObject.SetActive(false);

            GameObject messenger = Hidden(Node("MessengerPanel", canvas, 360, 640, 720, 1280));
            GameObject chat = Hidden(Node("ChatPanel", messenger.transform, 0, 0, 720, 1280));
            // The chat panel is nested inside the messenger panel, and both start hidden. Its
            // friend button is built by FriendButton at y 500 within the chat panel.
            Add<ChatPanel>(chat, ("selectFriendButton", FriendButton(chat.transform)), ("chatLogText", Label("chatLogText", chat.transform)), ("scrollRect", chat.AddComponent<ScrollRect>()));
            Button("chatBackButton", chat.transform, 0, -550, closes: chat);
            // A second friend button, built at the root, becomes the messenger's element prefab.
            // The chatPanel reference is the ChatPanel component added just above.
            Add<MessengerPanel>(messenger, ("friendElementPrefab", Prefab(FriendButton(null).gameObject)), ("contentTransform", Node("content", messenger.transform).transform),
                ("chatPanel", chat.GetComponent<ChatPanel>()), ("headerText", Label("headerText", messenger.transform, "", 0, 580)));
            Button("messengerCloseButton", messenger.transform, 0, -600, closes: messenger);
            Button("messengerButton", canvas, 60, 1240, opens: messenger);

            GameObject banner = Hidden(Node("MainMenuPlayerBanner", canvas, 360, 1150, 720, 100));
            // The banner's top and bottom markers are canvas children at y 1150 and y 100.
            Add<MainMenuPlayerBanner>(banner, ("nameText", Label("nameText", banner.transform)),
                ("topPosition", Node("bannerTop", canvas, 360, 1150).transform), ("bottomPosition", Node("bannerBottom", canvas, 360, 100).transform));
            // These arrays use the home, match info, collection and watch buttons built above,
            // which is why the banner comes after those menus.
            banner.GetComponent<MainMenuPlayerBanner>().buttonsThatActivate = new[] { home.practiceButton, home.collectionButton, home.watchButton };
            banner.GetComponent<MainMenuPlayerBanner>().buttonsThatDeactivate = new[] { matchInfo.backButton, collection.backButton, watch.backButton };

            // Eleven menus go to the launcher in this order; OptionsMenu is not among them.
            Host.Set(launcher, "menuList", new List<BaseMenu> { authentication, createAccount, signIn, verifyEmail, changeNickname, home, exitGame, watch, collection, matchInfo, editComputer });
            Host.Set(launcher, "signOutButton", signOutButton);
            Host.Set(launcher, "optionsButton", optionsButton);
            Host.Set(launcher, "loadingSpinner", loadingSpinner.gameObject);
            Host.Set(launcher, "blackFade", blackFade);
            Host.Set(launcher, "offlineMode", offlineMode.gameObject);
            Host.Set(launcher, "connectionTest", connectionTest);
            Host.Set(launcher, "mainMenuPlayerBanner", banner.GetComponent<MainMenuPlayerBanner>());
            // The first character built is the player's and the second is the opponent's.
            Host.Set(launcher, "playerCharacter", characters[0]);
            Host.Set(launcher, "opponentCharacter", characters[1]);
        }

        static void Game()
        {
            GameObject system = Node("GameSystem", null);
            // The Game scene's system object carries the same GameSystem tag, together with the
            // director and the components added next to it.
            system.tag = S.Tag.GameSystem;
            system.AddComponent<Events>();
            Add<PhotonView>(system, ("viewID", 1));
            GameDirector director = system.AddComponent<GameDirector>();
            system.AddComponent<InputSystem>();
            system.AddComponent<ComputerFactory>();
            AudioSystem audio = system.AddComponent<AudioSystem>();
            // The wood-tap sound gets its own child object with an AudioSource.
            audio.woodTapAudio = Node("woodTapAudio", system.transform).AddComponent<AudioSource>();
            EmotesView emotes = system.AddComponent<EmotesView>();
            StoneLibrary library = Library(null);
            Transform canvas = Node("Canvas", null, 0, 0, 720, 1280).transform;

            GameObject slotsObject = Node("Slots", canvas);
            // The board object is tagged Slots, so it can be found by tag as well as through
            // director.slots.
            slotsObject.tag = S.Tag.Slots;
            Slots slots = slotsObject.AddComponent<Slots>();
            director.slots = slots;
            GameObject slots3DObject = Node("Slots3D", null);
            Slots3D slots3D = slots3DObject.AddComponent<Slots3D>();
            var rows = new Slot[Slots.Rows][];
            var rows3D = new Slot3D[Slots.Rows][];
            for (int y = 0; y < Slots.Rows; y++)
            {
                rows[y] = new Slot[Slots.Columns];
                rows3D[y] = new Slot3D[Slots.Columns];
                for (int x = 0; x < Slots.Columns; x++)
                {
                    // Cell (x, y) is named "slot" followed by x and y, and is centred at 50 +
                    // 100x, 800 - 100y. For example, x 2 and y 3 give slot23 at (250, 500). With
                    // six columns and five rows, the cells cover x 0 to 600 and y 350 to 850.
                    GameObject cell = Node("slot" + x + y, slotsObject.transform, 50 + 100 * x, 800 - 100 * y);
                    Image winImage = Picture("winImage", cell.transform);
                    // The win mark starts disabled and the crack image starts fully transparent,
                    // so neither shows on screen or prints in Display until it is changed.
                    winImage.enabled = false;
                    Image crackImage = Picture("crackImage", cell.transform);
                    crackImage.color = new Color(1, 1, 1, 0);
                    rows[y][x] = Add<Slot>(cell, ("crackImage", crackImage), ("winImage", winImage));
                    // The 3D cells sit 0.1 apart around the origin. The term (x - 2.5) * 0.1 puts
                    // column 0 at -0.25, and (2 - y) * 0.1 puts row 0 at 0.2 and row 4 at -0.2.
                    rows3D[y][x] = Node("slot3D" + x + y, slots3DObject.transform, (x - 2.5f) * 0.1f, (2 - y) * 0.1f, 0.1f, 0.1f).AddComponent<Slot3D>();
                }
            }
            // Row1 is rows[0], the top row at y 800. The 2D grid and the 3D grid receive the same
            // five rows in the same order.
            slots.Row1 = rows[0]; slots.Row2 = rows[1]; slots.Row3 = rows[2]; slots.Row4 = rows[3]; slots.Row5 = rows[4];
            slots3D.row1 = rows3D[0]; slots3D.row2 = rows3D[1]; slots3D.row3 = rows3D[2]; slots3D.row4 = rows3D[3]; slots3D.row5 = rows3D[4];
            // Stones and their shadows get separate parents under the canvas, while 3D stones go
            // under a root object outside it.
            slots.stonesParent = (RectTransform)Node("stones", canvas).transform;
            slots.stoneShadowsParent = (RectTransform)Node("stoneShadows", canvas).transform;
            Host.Set(slots, "stones3DParent", Node("stones3D", null).transform);
            Host.Set(slots, "slots3D", slots3D);
            var highlights = new GameObject[Slots.Columns];
            // There is one hidden highlight per column, 100 wide and 500 tall at y 600, lying over
            // the same x as that column's cells.
            for (int x = 0; x < Slots.Columns; x++) highlights[x] = Hidden(Node("columnHighlight" + x, slotsObject.transform, 50 + 100 * x, 600, 100, 500));
            slotsObject.AddComponent<SlotsInput>().colHighlights = highlights;

            // Centred at (300, 600) with a size of 600 x 500, this area runs from x 0 to 600 and
            // from y 350 to 850, the same span the cells cover.
            GameObject board = Node("BoardDragHandler", canvas, 300, 600, 600, 500);
            BoardDragHandler boardDragHandler = board.AddComponent<BoardDragHandler>();
            GameObject paper = Node("PaperController", canvas, 360, 150);
            GameObject paperView = Node("paperView", paper.transform);
            // The paper's target spot is at y 250, and its hidden spot is at y -100, below the
            // canvas.
            PaperController paperController = Add<PaperController>(paper, ("boardDragHandler", boardDragHandler),
                ("targetTransform", Node("paperTarget", canvas, 360, 250).transform), ("hiddenTransform", Node("paperHidden", canvas, 360, -100).transform), ("viewObject", paperView));
            paperController.slateImage = Picture("slate", paperView.transform);
            paperController.iconImage = Picture("paperIcon", paperView.transform);
            // The paper controller, this forwarder and the player hand all receive the same
            // BoardDragHandler.
            Add<BoardDragForwarder>(paper, ("boardDragHandler", boardDragHandler));

            GameObject playerHand = Node("PlayerHand", canvas, 360, 80, 720, 160);
            playerHand.tag = S.Tag.PlayerHand;
            var powerButtons = new ApplyPowerButton[4];
            for (int i = 0; i < 4; i++)
            {
                // The four power buttons are ApplyPowerButton subclasses. Button i gets an
                // inactive spot at (480 + 60i, 60) and an active spot at (90 + 180i, 200), so
                // button 3 gets (660, 60) and (630, 200).
                ApplyPowerButton button = Button<ApplyPowerButton>("applyPowerButton" + i, playerHand.transform);
                Image sparkle = Picture("sparkleImage", button.transform);
                sparkle.gameObject.AddComponent<Sparkle>();
                Host.Set(button, "paperController", paperController);
                Host.Set(button, "bubbleImage", Picture("bubbleImage", button.transform));
                Host.Set(button, "iconImage", Picture("iconImage", button.transform));
                Host.Set(button, "sparkleImage", sparkle);
                Host.Set(button, "inactiveRectTransform", Node("inactiveSpot" + i, canvas, 480 + 60 * i, 60).transform);
                Host.Set(button, "activeRectTransform", Node("activeSpot" + i, canvas, 90 + 180 * i, 200).transform);
                powerButtons[i] = button;
            }
            // PlayerHand receives the four buttons in index order, along with the same paper
            // controller and drag handler.
            Add<PlayerHand>(playerHand, ("applyPowerButtons", powerButtons), ("paperController", paperController), ("boardDragHandler", boardDragHandler));

            GameObject opponentHand = Node("OpponentHand", canvas, 360, 1100, 720, 100);
            opponentHand.tag = S.Tag.OpponentHand;
            var powerViews = new OpponentPowerView[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject view = Node("opponentPowerView" + i, opponentHand.transform);
                // Each opponent power view gets a target spot at x 200 + 100i, y 1100, in the row
                // of the opponent's hand.
                powerViews[i] = Add<OpponentPowerView>(view, ("bubbleImage", Picture("bubbleImage", view.transform)), ("iconImage", Picture("iconImage", view.transform)),
                    ("targetTransform", Node("opponentSpot" + i, canvas, 200 + 100 * i, 1100).transform));
            }
            Add<OpponentHand>(opponentHand, ("powerViews", powerViews));
            Add<ImageColoringByPlayer>(Picture("opponentStoneIcon", canvas, null, 100, 1100).gameObject);

            GameObject time = Node("TimeControl", canvas, 640, 1000);
            TimeControl timeControl = time.AddComponent<TimeControl>();
            timeControl.text = Label("clock", time.transform);
            timeControl.overtimeBar = Picture("overtimeBar", time.transform);
            director.timeControl = timeControl;
            GameObject overlay = Node("TurnOverlay", canvas, 360, 640, 720, 200);
            overlay.AddComponent<Image>();
            overlay.AddComponent<TurnOverlay>().turnText = Label("turnOverlayText", overlay.transform);
            Label("TurnText", canvas, "", 360, 950).gameObject.AddComponent<TurnText>();
            // MinimaxView is given the board, the player hand and the opponent hand directly, not
            // through tags.
            MinimaxView minimax = Label("MinimaxView", canvas, "", 360, 20).gameObject.AddComponent<MinimaxView>();
            minimax.slots = slots;
            minimax.playerHand = playerHand.GetComponent<PlayerHand>();
            minimax.opponent = opponentHand.GetComponent<OpponentHand>();
            for (int i = 0; i < 2; i++)
            {
                // Index 0 is the local player's banner at y 300, and index 1 is the opponent's
                // banner at y 1180.
                GamePlayerBanner banner = Node(i == 0 ? "playerBanner" : "opponentBanner", canvas, 360, i == 0 ? 300 : 1180, 720, 60).AddComponent<GamePlayerBanner>();
                banner.isLocalPlayer = i == 0;
                banner.background = banner.gameObject.AddComponent<Image>();
                banner.text = Label("name", banner.transform);
            }

            emotes.EmojiPrefabs = new GameObject[4];
            emotes.playerChatPosition = (RectTransform)Node("playerChatPosition", canvas, 360, 300).transform;
            emotes.enemyChatPosition = (RectTransform)Node("enemyChatPosition", canvas, 360, 1180).transform;
            for (int i = 0; i < 4; i++)
            {
                // Emoji prefab i is an image whose sprite is named Emoji plus i, with a fade that
                // destroys it when finished. Emote button i carries emojiIndex i, matching
                // EmojiPrefabs[i]. The buttons sit 70 apart from x 60 at y 350.
                GameObject emoji = Prefab(Picture("emoji" + i, null, "Emoji" + i).gameObject);
                Add<ImageFadeOut>(emoji, ("isDestroyedWhenFinished", true));
                emotes.EmojiPrefabs[i] = emoji;
                SelectEmoteButton emoteButton = Button<SelectEmoteButton>("emoteButton" + i, canvas, 60 + 70 * i, 350);
                emoteButton.emojiIndex = i;
                emoteButton.emotesView = emotes;
            }

            // The game-over object stays active, while its Menu child and its black fade start
            // hidden.
            GameObject gameOver = Node("GameOverMenu", canvas, 360, 640, 720, 1280);
            GameObject menu = Hidden(Node("Menu", gameOver.transform));
            Add<GameOverMenu>(gameOver, ("blackFade", Hidden(Node("blackFade", gameOver.transform))));
            gameOver.GetComponent<GameOverMenu>().Menu = menu;
            gameOver.GetComponent<GameOverMenu>().GameOverText = Label("GameOverText", menu.transform);
            Button<ReturnToStartButton>("ReturnToStartButton", menu.transform, 0, -200);

            // The in-game options panel starts hidden. The gameOptionsButton opens it and the
            // resume button closes it again.
            GameObject optionsPanel = Hidden(Node("GameOptionsPanel", canvas, 360, 640, 600, 400));
            Add<GameOptionsPanel>(optionsPanel, ("concedeButton", Button("concedeButton", optionsPanel.transform, 0, 50)));
            Button("resumeButton", optionsPanel.transform, 0, -50, closes: optionsPanel);
            Button("gameOptionsButton", canvas, 660, 1240, opens: optionsPanel);

            ReplayPlayPauseButton playPause = Button<ReplayPlayPauseButton>("ReplayPlayPauseButton", canvas, 200, 200);
            // The pause sprite is put on the button's image first, and that same sprite object is
            // stored as pauseSprite, so the shown sprite and the stored one match.
            playPause.GetComponent<Image>().sprite = new Sprite("Pause");
            Host.Set(playPause, "pauseSprite", playPause.GetComponent<Image>().sprite);
            Host.Set(playPause, "playSprite", new Sprite("Play"));
            ReplaySpeedButton speed = Button<ReplaySpeedButton>("ReplaySpeedButton", canvas, 500, 200);
            speed.GetComponent<Image>().sprite = new Sprite("Speed x1");
            // Entry 0 of speedSprites is the sprite already on the image, Speed x1. The entries
            // after it are x2, x4 and x0.5.
            Host.Set(speed, "speedSprites", new[] { speed.GetComponent<Image>().sprite, new Sprite("Speed x2"), new Sprite("Speed x4"), new Sprite("Speed x0.5") });
        }

        static void PostMatch()
        {
            GameObject library = Node("CharacterLibrary", null);
            library.tag = S.Tag.CharacterLibrary;
            // The character library's two materials share their names with the avatar materials of
            // the main menu characters.
            library.AddComponent<CharacterLibrary>().materials = new[] { new Material("Avatar0"), new Material("Avatar1") };
            Transform canvas = Node("Canvas", null, 0, 0, 720, 1280).transform;
            // Display prints this renderer, named characterRenderer, by its material. No material
            // is set on it here.
            MeshRenderer character = Node("characterRenderer", canvas, 360, 700).AddComponent<MeshRenderer>();
            Add<PostMatchController>(Node("PostMatchController", canvas), ("nextSceneButton", Button("nextSceneButton", canvas, 360, 200)), ("characterRenderer", character));
        }

        static void Fields(BaseMenu menu, params string[] names)
        {
            // Field i uses the i-th name as both its object name and the menu's serialized field
            // name. Each field sits 100 lower than the one before, at y 200, 100, 0 and so on.
            for (int i = 0; i < names.Length; i++) Host.Set(menu, names[i], Field(names[i], menu.transform, 0, 200 - 100 * i));
        }

        /// <summary>
        /// A page selector: one page (a text) per name in its content, arrows, and a counter prefab.
        /// </summary>
        static SwipeView Swipe(string name, Transform parent, int defaultIndex, params string[] pages)
        {
            // A fresh list collects the page texts; the caller never sees it.
            return Swipe(name, parent, defaultIndex, new List<Text>(), pages);
        }

        static SwipeView Swipe(string name, Transform parent, int defaultIndex, List<Text> pageTexts, params string[] pages)
        {
            // Every swipe view sits at (0, 400) within its parent, with a size of 600 x 150.
            GameObject view = Node(name, parent, 0, 400, 600, 150);
            Transform content = Node("content", view.transform).transform;
            // Pages are spaced 600 apart along x inside content, one view width each. They must be
            // content's only children, and each must be a Text, because Display reads the selected
            // page that way.
            for (int i = 0; i < pages.Length; i++) pageTexts.Add(Label("page" + i, content, pages[i], 600 * i, 0));
            // The counter prefab is a small image drawn grey normally and white when highlighted.
            GameObject counter = Prefab(Node("counter", null, 0, 0, 20, 20));
            counter.AddComponent<Image>();
            Add<SwipeViewCounter>(counter, ("normalColor", Color.grey), ("highlightColor", Color.white));
            // The arrows sit 250 to either side of the centre, and the counters' parent sits 70
            // below it.
            return Add<SwipeView>(view, ("contentTransform", content), ("DefaultIndex", defaultIndex), ("leftButton", Button("leftButton", view.transform, -250, 0)),
                ("rightButton", Button("rightButton", view.transform, 250, 0)), ("countersParent", Node("counters", view.transform, 0, -70).transform), ("counterPrefab", counter));
        }

        static SelectFriendButton FriendButton(Transform parent)
        {
            // Every friend button is placed at y 500 in its parent. Its tag text is at the
            // button's centre and its status text 20 below.
            SelectFriendButton button = Button<SelectFriendButton>("friendButton", parent, 0, 500);
            Host.Set(button, "jellyTagText", Label("jellyTagText", button.transform));
            Host.Set(button, "statusText", Label("statusText", button.transform, "", 0, -20));
            return button;
        }

        /// <summary>
        /// The stone library: a sprite named after each stone type, placeholder meshes, and the stone
        /// prefab, whose Animator sends FinishAnimationActivity and OnAnimationEnd at the end of a clip.
        /// </summary>
        static StoneLibrary Library(Transform parent)
        {
            GameObject go = Node("StoneLibrary", parent);
            go.tag = S.Tag.StoneLibrary;
            StoneLibrary library = go.AddComponent<StoneLibrary>();
            var infos = new List<StoneInfo>();
            // One StoneInfo is built per StoneType value, in enum order. Draw is the plain stone
            // and gets no 3D prefabs; every other type gets a white and a black mesh prefab named
            // after it.
            foreach (StoneType type in Enum.GetValues(typeof(StoneType)))
            {
                bool isSpecial = type != StoneType.Draw;
                // The white and black sprites of a type both take the type's name.
                infos.Add(new StoneInfo
                {
                    stoneType = type,
                    stoneSpriteWhite = new Sprite(type.ToString()),
                    stoneSpriteBlack = new Sprite(type.ToString()),
                    white3dPrefab = isSpecial ? Mesh("White" + type + "Mesh") : null,
                    black3dPrefab = isSpecial ? Mesh("Black" + type + "Mesh") : null,
                    isStoneFlipped = type == StoneType.AxeLeft || type == StoneType.PushLeft,
                });
            }
            library.stoneInfos = infos.ToArray();
            library.whiteStoneSprite = new Sprite("WhiteStone");
            library.blackStoneSprite = new Sprite("BlackStone");
            // The plain stones use these shared mesh prefabs in place of a per-type one.
            library.white3dprefab = Mesh("WhiteStoneMesh");
            library.black3dprefab = Mesh("BlackStoneMesh");
            library.whiteStone3DMat = new Material("WhiteStone");
            library.blackStone3DMat = new Material("BlackStone");
            library.whiteColor = Rgb(0.95f, 0.93f, 0.88f);
            library.blackColor = Rgb(0.2f, 0.2f, 0.25f);

            // The Stone3D prefab is 0.1 square, the same size as a Slot3D cell. Its animContainer
            // is nested under meshRoot.
            GameObject stone = Prefab(Node("Stone3D", null, 0, 0, 0.1f, 0.1f));
            MeshRenderer icon = Node("iconRenderer", stone.transform).AddComponent<MeshRenderer>();
            Transform meshRoot = Node("meshRoot", stone.transform).transform;
            Add<Animator>(stone, ("clipLength", 0.5f), ("clipEvents", new[] { "FinishAnimationActivity", "OnAnimationEnd" }));
            Add<Stone3D>(stone, ("iconRenderer", icon), ("meshRoot", meshRoot), ("animContainer", Node("animContainer", meshRoot).transform));
            library.stone3DPrefab = stone;
            return library;
        }

        static GameObject Mesh(string name)
        {
            // Each mesh prefab is a root object with a MeshRenderer whose material carries the
            // same name as the prefab.
            GameObject mesh = Prefab(Node(name, null));
            mesh.AddComponent<MeshRenderer>().material = new Material(name);
            return mesh;
        }
    }
}
