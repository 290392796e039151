/*
 * Builds each level Program can load out of plain GameObjects: Build chooses a builder by level
 * name, and each builder adds that level's script components and fills their fields with blank
 * named textures, texts, clips and fixed numbers. Templates such as prompts, table cards, cue
 * items, end screens and the pause menu are built in the scene and then passed to Engine.Prefab,
 * which takes them and all their children out of the live object list, while the returned
 * reference keeps them for the scripts. GUI objects sit at positions between 0 and 1, with a pixel
 * inset centred on that point, while the Game level's table, balls and pockets use world units.
 */
using UnityEngine;

/// <summary>
/// Builds each scene and prefab the scripts load, look up or instantiate (shared/SCENES.md): object
/// names, tags, layers and inspector values, with blank placeholder art. No game logic.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The level Program loads first; its scene holds only a Main component.
    /// </summary>
    public const string First = "Loading";

    static Scenes()
    {
        // The static constructor runs before Build first executes, so layer 9 is named "Balls"
        // before any ball is placed on it or looked up by that name.
        Engine.Layers[9] = "Balls";
    }

    public static void Build(string name)
    {
        // A name with no case builds nothing and leaves the loaded level empty.
        switch (name)
        {
            case First: Obj("Loading").AddComponent<Main>(); break;
            case "Main": MainMenu(); break;
            case "Tables": Tables(); break;
            case "Versus": Versus(); break;
            case "Game": Game(); break;
            case "Settings": SettingsMenu(null); break;
            case "Store": Store(); break;
        }
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        // The position is local, so the children of a prompt root are placed relative to the root
        // rather than to the screen.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static Texture2D Art(string name, int width, int height)
    {
        // No pixels are set; the texture carries only a name and a size.
        return new Texture2D(width, height) { name = name };
    }

    static GUITexture Tex(string name, float x, float y, int width, int height, GameObject parent = null)
    {
        var texture = Obj(name, parent, x, y).AddComponent<GUITexture>();
        texture.texture = Art(name, width, height);
        // The inset is centred on the object's position: 260 by 64 gives Rect(-130, -32, 260, 64).
        texture.pixelInset = new Rect(-width / 2f, -height / 2f, width, height);
        return texture;
    }

    static GUIText Text(string name, float x, float y, string text = "", GameObject parent = null)
    {
        var label = Obj(name, parent, x, y).AddComponent<GUIText>();
        label.text = text;
        // Every text gets the same 160 by 32 pixel box, centred in the same way as in Tex.
        label.pixelInset = new Rect(-80, -16, 160, 32);
        return label;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static void MainMenu()
    {
        var menu = Obj("Main Menu").AddComponent<MenuMain>();
        menu.m_CPU = Tex("CPU", 0.5f, 0.62f, 260, 64);
        menu.m_versus = Tex("Versus", 0.5f, 0.5f, 260, 64);
        menu.m_practice = Tex("Practice", 0.5f, 0.38f, 260, 64);
        menu.m_settings = Tex("Settings", 0.2f, 0.12f, 160, 64);
        menu.m_shop = Tex("Shop", 0.5f, 0.12f, 160, 64);
        menu.m_quit = Tex("Quit", 0.8f, 0.12f, 160, 64);
        menu.m_experienceBar = Tex("Experience Bar", 0.3f, 0.92f, 200, 20);
        menu.m_coins = Text("Coins", 0.85f, 0.92f);
        menu.m_level = Text("Level", 0.1f, 0.92f);
        menu.m_giftTime = Text("Gift Time", 0.85f, 0.85f);
        // Because the reward prompt is a prefab, it is not live in the scene; the menu holds the
        // template.
        menu.m_rewardPromptPrefab = RewardPrompt();

        var sound = Obj("Sound Manager").AddComponent<SoundManager>();
        sound.m_button = Clip("button");
        sound.m_cash = Clip("cash");
        sound.m_error = Clip("error");
        Obj("Music Background").AddComponent<MusicBackground>().audio.clip = Clip("music");
    }

    static GameObject RewardPrompt()
    {
        // The root sits at the screen centre, and children at local (0, 0) sit right on it.
        var root = Obj("Reward Arrived Prompt", null, 0.5f, 0.5f);
        var prompt = root.AddComponent<RewardArrivedPrompt>();
        Tex("Reward Background", 0, 0, 400, 240, root);
        prompt.m_coinsText = Text("Reward Coins", 0, 0, "", root);
        return Engine.Prefab(root);
    }

    static GameObject CoinsPrompt()
    {
        var root = Obj("Not Enough Coins Prompt", null, 0.5f, 0.5f);
        var prompt = root.AddComponent<Prompt>();
        Tex("Prompt Background", 0, 0, 400, 240, root);
        prompt.m_time = Text("Next Gift In", 0, -0.05f, "", root);
        return Engine.Prefab(root);
    }

    static void Tables()
    {
        var menu = Obj("Tables Menu").AddComponent<MenuTables>();
        menu.m_back = Tex("Back", 0.08f, 0.92f, 100, 60);
        menu.m_shop = Tex("Shop", 0.92f, 0.1f, 100, 60);
        menu.m_experienceBar = Tex("Experience Bar", 0.3f, 0.92f, 200, 20);
        menu.m_coinsBG = Text("Coins Shadow", 0.7f, 0.92f);
        menu.m_coins = Text("Coins", 0.7f, 0.92f);
        menu.m_level = Text("Level", 0.18f, 0.92f);
        menu.m_giftTime = Text("Gift Time", 0.7f, 0.85f);

        var table = Obj("Table");
        // The table template's texture has an inset but no image; its Fee and Prize texts sit
        // below its centre, and the whole card becomes a prefab.
        table.AddComponent<GUITexture>().pixelInset = new Rect(-120, -140, 240, 280);
        Text("Fee", 0, -0.15f, "", table);
        Text("Prize", 0, -0.2f, "", table);
        menu.m_tablePrefab = Engine.Prefab(table);
        menu.m_tableMargin = new Vector3(0.3f, 0, 0);
        menu.m_AIInitialPosition = new Vector3(0.2f, 0.5f, 0);
        menu.m_versusInitialPosition = new Vector3(0.5f, 0.5f, 0);
        menu.m_practiceInitialPosition = new Vector3(0.5f, 0.5f, 0);
        menu.m_scrollLeftLimit = -0.6f;
        menu.m_scrollRightLimit = 0;
        menu.m_notEnoughtCoinsPrompt = CoinsPrompt();
        menu.m_rewardPromptPrefab = RewardPrompt();
    }

    static void Versus()
    {
        var menu = Obj("Versus Menu").AddComponent<MenuVersus>();
        menu.m_skin = new GUISkin();
        menu.m_backgroundTexture = Art("Versus Background", 960, 640);
        menu.m_coinsContainerTexture = Art("Coins Container", 320, 50);
        menu.m_versusFrameTexture = Art("Versus Frame", 260, 320);
        menu.m_versusABGTexture = Art("Versus A Background", 250, 310);
        menu.m_versusBBGTexture = Art("Versus B Background", 250, 310);
        menu.m_versusABorderTexture = Art("Versus A Border", 260, 320);
        menu.m_versusBBorderTexture = Art("Versus B Border", 260, 320);
        // Each Rect here pairs an x and y between 0 and 1 with a width and height in pixels.
        menu.m_coins2Area = new Rect(0.6f, 0.95f, 300, 40);
        menu.m_coinsContainerPosition = new Rect(0.6f, 0.02f, 320, 50);
        menu.m_versusAFramePosition = new Vector3(0.1f, 0.85f, 0);
        menu.m_versusBFramePosition = new Vector3(0.63f, 0.85f, 0);
        menu.m_versusANameOffset = new Rect(0, 330, 260, 30);
        menu.m_versusBNameOffset = new Rect(0, 330, 260, 30);
        menu.m_feePosition = new Rect(0.4f, 0.5f, 200, 50);
        menu.m_feeAPosition = new Rect(0.1f, 0.2f, 200, 40);
        menu.m_feeBPosition = new Rect(0.63f, 0.2f, 200, 40);
    }

    /// <summary>
    /// Called with null for the Settings level and with the pause overlay as root, so the same menu
    /// is built in both places.
    /// </summary>
    static MenuSettings SettingsMenu(GameObject root)
    {
        var menu = Obj("Settings Menu", root).AddComponent<MenuSettings>();
        var panel = menu.gameObject;
        // On and Off, and each speed with its pressed form, share one spot; nothing here chooses
        // which of a pair shows.
        menu.m_soundON = Tex("Sound On", 0.5f, 0.7f, 120, 60, panel);
        menu.m_soundOFF = Tex("Sound Off", 0.5f, 0.7f, 120, 60, panel);
        menu.m_sensitivitySlow = Tex("Slow", 0.3f, 0.5f, 120, 60, panel);
        menu.m_sensitivitySlowPressed = Tex("Slow Pressed", 0.3f, 0.5f, 120, 60, panel);
        menu.m_sensitivityNormal = Tex("Normal", 0.5f, 0.5f, 120, 60, panel);
        menu.m_sensitivityNormalPressed = Tex("Normal Pressed", 0.5f, 0.5f, 120, 60, panel);
        menu.m_sensitivityFast = Tex("Fast", 0.7f, 0.5f, 120, 60, panel);
        menu.m_sensitivityFastPressed = Tex("Fast Pressed", 0.7f, 0.5f, 120, 60, panel);
        menu.m_coins = Text("Coins", 0.85f, 0.92f, "", panel);
        menu.policyButton = Tex("Privacy Policy", 0.3f, 0.2f, 200, 60, panel);
        menu.revokeButton = Tex("Revoke Consent", 0.7f, 0.2f, 200, 60, panel);
        menu.revokePopup = Obj("Revoke Popup", panel);
        Text("Revoke Question", 0.5f, 0.42f, "Revoke consent and quit?", menu.revokePopup);
        menu.revokeYes = Tex("Yes", 0.4f, 0.35f, 120, 60, menu.revokePopup);
        menu.revokeNo = Tex("No", 0.6f, 0.35f, 120, 60, menu.revokePopup);
        // Once deactivated, the popup and its Yes and No buttons drop out of Engine.Live, so "tap
        // Yes" finds nothing until the popup is active again.
        menu.revokePopup.SetActive(false);
        return menu;
    }

    static void Store()
    {
        var menu = Obj("Store Menu").AddComponent<MenuStore>();
        // The three cue templates differ in their State text, and only the "For sale" one gets
        // Price and Buy.
        menu.m_cueItemPrefab = CueItem("Cue Item", "For sale");
        menu.m_cueItemBoughtPrefab = CueItem("Cue Item Bought", "Bought");
        menu.m_cueItemEquippedPrefab = CueItem("Cue Item Equipped", "Equipped");
        menu.m_cueItemInitialPosition = new Vector3(0.14f, 0.55f, 0);
        menu.m_cueItemMargin = new Vector3(0.18f, 0, 0);
        menu.m_coinsBG = Text("Coins", 0.85f, 0.92f);
        menu.m_giftTime = Text("Gift Time", 0.85f, 0.85f);
        menu.m_back = Tex("Back", 0.08f, 0.92f, 100, 60);
        // The tabs are empty objects with no components.
        menu.m_coinsTab = Obj("Coins Tab");
        menu.m_cuesTab = Obj("Cues Tab");
        menu.m_powersTab = Obj("Powers Tab");
        menu.m_notEnoughtCoinsPrompt = CoinsPrompt();
        menu.m_rewardPromptPrefab = RewardPrompt();
    }

    static GameObject CueItem(string name, string state)
    {
        var root = Obj(name);
        Tex("Background", 0, 0, 150, 220, root);
        Text("State", 0, 0.14f, state, root);
        Tex("Item", 0, 0.08f, 120, 40, root);
        Text("Name", 0, -0.1f, "", root);
        if (state == "For sale")
        {
            Text("Price", 0, -0.14f, "", root);
            Tex("Buy", 0, -0.24f, 120, 50, root);
        }
        return Engine.Prefab(root);
    }

    static void Game()
    {
        // The camera sits 20 units up, turned 90 degrees about x so it looks straight down, with
        // an orthographic size of 8.
        var camera = Obj("Main Camera", null, 0, 20, 0);
        camera.tag = "MainCamera";
        camera.transform.eulerAngles = new Vector3(90, 0, 0);
        camera.AddComponent<Camera>().orthographicSize = 8;

        // The bed's top is at y 0, with its centre half a unit below, and it spans x -12 to 12 and
        // z -6 to 6; the four borders are one-unit walls just outside it.
        Box("Bed", new Vector3(0, -0.5f, 0), new Vector3(24, 1, 12));
        Box("Border Bed", new Vector3(0, 0.5f, 6.5f), new Vector3(24, 1, 1));
        Box("Border Bed", new Vector3(0, 0.5f, -6.5f), new Vector3(24, 1, 1));
        Box("Border Bed", new Vector3(12.5f, 0.5f, 0), new Vector3(1, 1, 14));
        Box("Border Bed", new Vector3(-12.5f, 0.5f, 0), new Vector3(1, 1, 14));
        // Six pockets: four corners at x ±11.6 and z ±5.6, and two middle ones at z ±5.9.
        foreach (var hole in new[] { new Vector3(-11.6f, 0, -5.6f), new Vector3(0, 0, -5.9f), new Vector3(11.6f, 0, -5.6f),
                                     new Vector3(-11.6f, 0, 5.6f), new Vector3(0, 0, 5.9f), new Vector3(11.6f, 0, 5.6f) })
        {
            var pocket = Obj("Pocket", null, hole.x, hole.y, hole.z);
            var rack = Obj("Rack", pocket);
            rack.tag = "Rack";
            // Each Pocket holds a Rack sphere of radius 0.7 at its mouth and a Rack Bottom sphere
            // of radius 0.5 one unit below; Program's pot command relies on both being children of
            // the same Pocket.
            rack.AddComponent<SphereCollider>().radius = 0.7f;
            var bottom = Obj("Rack Bottom", pocket, 0, -1, 0);
            bottom.tag = "Rack Bottom";
            bottom.AddComponent<SphereCollider>().radius = 0.5f;
            // Hole Ray is a separate top-level marker at ball-centre height above each pocket.
            Obj("Hole Ray", null, hole.x, 0.45f, hole.z).tag = "Hole Ray";
        }

        // Row r holds r + 1 balls, 15 in all, taken in rackOrder order, and each row is centred on
        // z 0: row 2 uses k 3 to 5 and puts 10, 8 and 3 at x -6.6 with z -0.92, 0 and 0.92, so the
        // 8 sits in the middle of the triangle.
        int[] rackOrder = { 1, 9, 2, 10, 8, 3, 11, 4, 12, 5, 13, 6, 14, 7, 15 };
        for (int row = 0, k = 0; row < 5; row++)
            for (int j = 0; j <= row; j++)
                Ball(rackOrder[k++], -5 - row * 0.8f, (j - row / 2f) * 0.92f);
        // Only the cue ball gets BallDrag; it sits at x 6, across the table from the rack.
        Ball(0, 6, 0).AddComponent<BallDrag>();

        var rotational = Obj("WB Rotational");
        // RotationalHUD is pointed at its own object, and the Cue is a child 5 units along x, so
        // the cue moves with any rotation of WB Rotational.
        rotational.AddComponent<RotationalHUD>().m_rotationObject = rotational;
        var cue = Obj("Cue", rotational, 5, 0, 0);
        cue.AddComponent<MeshRenderer>();
        Obj("Aim Renderer").AddComponent<LineRenderer>().material = new Material();
        Obj("Laser Dot").AddComponent<MeshRenderer>().material = new Material();
        var hand = Obj("Ball In Hand", null, 6, 1, 0);
        hand.AddComponent<MeshRenderer>();

        Obj("Player A").AddComponent<Player>();
        Obj("Player B").AddComponent<AI>();

        var characters = Obj("Characters HUD").AddComponent<CharactersHUD>();
        for (int i = 1; i <= 20; i++)
        {
            // Twenty portraits per side, named Character 1 to 20 and stacked on one spot; list
            // index i - 1 holds Character i, and all of them start inactive.
            characters.m_leftPortraits.Add(Tex("Character " + i, 0.06f, 0.8f, 80, 80, characters.gameObject));
            characters.m_rightPortraits.Add(Tex("Character " + i, 0.94f, 0.8f, 80, 80, characters.gameObject));
            characters.m_leftPortraits[i - 1].gameObject.SetActive(false);
            characters.m_rightPortraits[i - 1].gameObject.SetActive(false);
        }
        characters.m_characterABG = Tex("Character A Background", 0.06f, 0.8f, 90, 90, characters.gameObject);
        characters.m_characterBBG = Tex("Character B Background", 0.94f, 0.8f, 90, 90, characters.gameObject);
        characters.m_characterAName = Text("Character A Name", 0.06f, 0.72f, "", characters.gameObject);
        characters.m_characterBName = Text("Character B Name", 0.94f, 0.72f, "", characters.gameObject);

        var hudObject = Obj("HUD");
        var hud = hudObject.AddComponent<HUD>();
        hud.m_cuePowerBG = Tex("Cue Power Background", 0.5f, 0.07f, 500, 50, hudObject);
        hud.m_cuePower = Tex("Cue Power", 0.5f, 0.07f, 480, 40, hudObject);
        hud.m_cueTexture = Tex("Cue Texture", 0.5f, 0.07f, 480, 30, hudObject);
        hud.m_pauseButton = Tex("Pause Button", 0.95f, 0.93f, 60, 60, hudObject);
        hud.m_cueTextureClip = new Rect(0.25f, 0.1f, 480, 60);
        hud.m_cueTextureRender = new Rect(0.25f, 0.1f, 480, 30);
        hud.m_WBRotationalObject = rotational;
        hud.m_cue = cue;
        hud.m_slideSensibility = 0.6f;
        hud.m_pause = PauseMenu();
        hud.m_timerBarContainerTexture = Art("Timer Container", 200, 20);
        hud.m_timerBarTexture = Art("Timer Bar", 190, 14);
        hud.m_timerLeftBarContainerPosition = new Vector3(0.02f, 0.98f, 0);
        hud.m_timerLeftBarOffset = new Vector3(5, 3, 0);
        hud.m_timerRightBarContainerPosition = new Vector3(0.77f, 0.98f, 0);
        hud.m_timerRightBarOffset = new Vector3(5, 3, 0);
        // Unlike the clip and render Rects, whose sizes are in pixels, all four values of the
        // power slide area lie between 0 and 1.
        hud.m_powerSlideArea = new Rect(0.25f, 0, 0.5f, 0.14f);

        var right = Obj("Potted Balls Right");
        var left = Obj("Potted Balls Left");
        for (int n = 1, i = 0; n <= 15; n++)
        {
            // The 8 gets no icon, and i advances only when an icon is drawn, so the 14 icons per
            // side leave no gap: 9 takes i 7 at y 0.37, and 15 ends at y 0.13.
            if (n == 8) continue;
            // The icons start inactive and share the balls' names.
            Tex(n.ToString(), 0.975f, 0.65f - i * 0.04f, 26, 26, right).gameObject.SetActive(false);
            Tex(n.ToString(), 0.025f, 0.65f - i * 0.04f, 26, 26, left).gameObject.SetActive(false);
            i++;
        }

        var game = Obj("Game").AddComponent<Game>();
        game.m_cue = cue;
        game.m_wbRotational = rotational;
        game.m_hand = hand;
        game.m_charactersHUD = characters.gameObject;
        game.m_tutorial = TutorialPrefab();
        // All four end screens use the GameLost component and differ only in name, title text and
        // clip.
        game.m_gameLost = EndScreen("Game Lost", "You lost", "lose");
        game.m_gameVictory = EndScreen("Game Victory", "You won", "win");
        game.m_gameVictoryPlayerA = EndScreen("Game Victory Player A", "Player A wins", "win");
        game.m_gameVictoryPlayerB = EndScreen("Game Victory Player B", "Player B wins", "win");
        game.m_switchTurnSound = Clip("switch turn");
        game.m_cueHitSound = Clip("cue hit");
        game.m_maxTurnTime = 30;
    }

    static void Box(string tag, Vector3 centre, Vector3 size)
    {
        var box = Obj(tag, null, centre.x, centre.y, centre.z);
        // The name doubles as the tag, so all four borders are named Border Bed.
        box.tag = tag;
        box.AddComponent<BoxCollider>().size = size;
    }

    static GameObject Ball(int number, float x, float z)
    {
        // The ball's centre is at y 0.45, equal to its radius, so the ball rests on the bed top at
        // y 0.
        var ball = Obj(number.ToString(), null, x, 0.45f, z);
        ball.layer = 9;
        // 0 is the White Ball, 1 to 7 are Solid, 8 is the 8 Ball and 9 to 15 are Stripped; layer 9
        // is the one the static constructor named Balls.
        ball.tag = number == 0 ? "White Ball" : number < 8 ? "Solid Ball" : number == 8 ? "8 Ball" : "Stripped Ball";
        ball.AddComponent<SphereCollider>().radius = 0.45f;
        var body = ball.AddComponent<Rigidbody>();
        body.drag = 1.5f;
        body.mass = 40;
        var physics = ball.AddComponent<BallPhysics>();
        physics.m_holeCollisionSound = Clip("pocket");
        physics.m_ballCollisionSound = Clip("ball hit");
        return ball;
    }

    static GameObject TutorialPrefab()
    {
        var root = Obj("Tutorial");
        var tutorial = root.AddComponent<Tutorial>();
        // The tutorial parts are stored as GameObjects rather than textures, under a root at the
        // origin.
        tutorial.m_hand = Tex("Tutorial Hand", 0.5f, 0.5f, 64, 64, root).gameObject;
        tutorial.m_timer = Tex("Timer Help", 0.5f, 0.75f, 400, 80, root).gameObject;
        tutorial.m_timerLeft = Tex("Timer Left Help", 0.5f, 0.75f, 400, 80, root).gameObject;
        tutorial.m_cueDirection = Tex("Cue Direction Help", 0.5f, 0.6f, 400, 80, root).gameObject;
        tutorial.m_drag = Tex("Drag Help", 0.5f, 0.4f, 400, 80, root).gameObject;
        tutorial.m_cuePower = Tex("Cue Power Help", 0.5f, 0.25f, 400, 80, root).gameObject;
        return Engine.Prefab(root);
    }

    static GameObject EndScreen(string name, string title, string sound)
    {
        var root = Obj(name, null, 0.5f, 0.5f);
        var screen = root.AddComponent<GameLost>();
        Text("Title", 0, 0.15f, title, root);
        screen.m_coins = Text("Coins Gained", 0, 0, "", root);
        screen.m_experience = Text("Experience Gained", 0, -0.08f, "", root);
        screen.m_sound = Clip(sound);
        return Engine.Prefab(root);
    }

    static GameObject PauseMenu()
    {
        var root = Obj("Pause");
        var pause = root.AddComponent<Pause>();
        Tex("Pause Background", 0.5f, 0.5f, 400, 360, root);
        pause.m_close = Text("Close", 0.5f, 0.65f, "Close", root);
        pause.m_leave = Text("Leave", 0.5f, 0.5f, "Leave", root);
        pause.m_options = Text("Options", 0.5f, 0.35f, "Options", root);
        // The settings overlay is its own top-level object with a camera and a full Settings Menu;
        // it needs its own Prefab call because it is not a child of the pause root, and that call
        // also removes the menu's children, such as the revoke popup.
        var overlay = Obj("Settings Overlay");
        Obj("Settings Camera", overlay).AddComponent<Camera>();
        SettingsMenu(overlay);
        pause.m_settings = Engine.Prefab(overlay);
        // The pause root becomes a prefab too, and hud.m_pause keeps the reference.
        return Engine.Prefab(root);
    }
}
