/*
 * Builds the objects of the home and game levels in code, as the builders that Program registers
 * and that Application.FinishLoad calls once the previous level's objects and coroutines are
 * cleared. Each builder makes its objects through small helpers that stack on Make (Picture adds a
 * sprite, Button adds a collider to a picture, Section hides a picture), then adds the controllers
 * and fills their public fields directly. The fields are set in the same frame that the
 * controllers are added, before Engine calls their Start on the next frame. The order of Sound
 * calls on one object is the order in which controllers read its AudioSources by index.
 */
using UnityEngine;

/// <summary>
/// Builds what the two scene files would hold: every object that a public field of the
/// controllers names, under that name, with the components, colliders, tags, texts, sounds and
/// parents the scripts read. Missing art is a blank placeholder sprite of the object's name.
/// </summary>
public static class Scenes
{
    public static void BuildHome()
    {
        GameObject home = Make("home", 0, 0);
        HomeController hc = home.AddComponent<HomeController>();
        Sound(home, "click");

        // Program's tap command presses at a button's own position, so the press lands inside the
        // box that Button gives: startBt, 2.4 by 0.8 at (0, -1.13), covers x -1.2 to 1.2 and y
        // -1.53 to -0.73. startText, on the same spot, has no collider to be hit.
        hc.startBt = Button("startBt", 0, -1.13f, 2.4f, 0.8f);
        hc.startText = Text("startText", 0, -1.13f, "START");
        hc.rateBt = Button("rateBt", 0, -2.08f, 2.4f, 0.8f);
        hc.rateText = Text("rateText", 0, -2.08f, "RATE");
        hc.hand = Picture("hand", -1.5f, -1.13f);
        // These boxes reach down to y -3.55. A button whose box reached Program's touch height of
        // -4.5 would also hold the point of a touch command.
        hc.tiltBt = Button("tiltBt", -0.8f, -3.2f, 1.4f, 0.7f);
        hc.touchBt = Button("touchBt", 0.8f, -3.2f, 1.4f, 0.7f);
        hc.fbBt = Button("fbBt", -1.8f, 4.2f, 0.8f, 0.8f);
        hc.soundBt = Button("soundBt", 1.8f, 4.2f, 0.8f, 0.8f);
        hc.addCoinBt = Button("addCoinBt", 0.9f, 3.2f, 0.8f, 0.6f);
        hc.totalCoinText = Text("totalCoinText", -0.2f, 3.2f, "0");
        // The two sound sprites sit on no object; only the controller's fields hold them.
        hc.soundOn = new Sprite("soundOn");
        hc.soundOff = new Sprite("soundOff");

        // noticeObj starts inactive, and noticeBorder and noticeText are made as its children, so
        // all three stay out of Show until noticeObj is activated.
        hc.noticeObj = Make("noticeObj", 0, 0, null, false);
        hc.noticeBorder = Picture("noticeBorder", 0, 0, hc.noticeObj);
        hc.noticeText = Text("noticeText", 0, 0, "", hc.noticeObj);

        hc.exitDialog = Make("exitDialog", 0, 0, null, false);
        // exitBg and exitText have no field and exist only to be seen with the dialog. yesBt and
        // noBt are its two hit boxes, spanning x -1.4 to -0.2 and 0.2 to 1.4, which leaves a gap
        // at the centre.
        Picture("exitBg", 0, 0, hc.exitDialog);
        Text("exitText", 0, 0.6f, "Exit? Rate us first!", hc.exitDialog);
        hc.yesBt = Button("yesBt", -0.8f, -0.5f, 1.2f, 0.6f, hc.exitDialog);
        hc.noBt = Button("noBt", 0.8f, -0.5f, 1.2f, 0.6f, hc.exitDialog);
    }

    public static void BuildGame()
    {
        GameObject game = Make("game", 0, 0);
        GameController gc = game.AddComponent<GameController>();
        // The order that GameController reads: boom, low fuel, pass round, game over, click.
        Sound(game, "boom");
        Sound(game, "petrolLow");
        Sound(game, "passRound");
        Sound(game, "gameover");
        Sound(game, "click");

        gc.one1 = Picture("one1", 0, 0);
        gc.one2 = Picture("one2", 0, GameParams.Y_DISTANCE);
        gc.two1 = Section("two1");
        gc.two2 = Section("two2");
        gc.three1 = Section("three1");
        gc.three2 = Section("three2");
        gc.four1 = Section("four1");
        gc.four2 = Section("four2");
        gc.one2two = Section("one2two");
        gc.two2three = Section("two2three");
        gc.three2four = Section("three2four");
        gc.four2one = Section("four2one");
        gc.miniCar = Picture("miniCar", 2.5f, GameParams.MINI_CAR_START_Y);

        // Kept in locals because CarController takes both texts while GameController takes only
        // timeText. They show 100 and 0 until CarController's Update rewrites them each frame.
        GameObject timeText = Text("timeText", -2.2f, 4.5f, "100");
        GameObject speedText = Text("speedText", 2.0f, 4.5f, "0");
        gc.timeText = timeText;

        gc.player = Picture("player", 0.4f, -2.5f);
        // The Player tag and a 0.4 by 0.8 box make the car's hits. Two boxes begin to touch when
        // both centre gaps are below the half-size sums, so a normal car (0.4 by 0.8) hits when
        // less than 0.4 apart in x and 0.8 in y.
        gc.player.tag = "Player";
        gc.player.AddComponent<Collider2D>().size = new Vector2(0.4f, 0.8f);
        // The order that CarController reads: start, engine.
        Sound(gc.player, "start");
        Sound(gc.player, "engine");
        // Added after both sounds so that its Start, which reads GetComponents<AudioSource>() by
        // index, finds start and then engine. Its three fields are set here, before that Start
        // runs.
        CarController car = gc.player.AddComponent<CarController>();
        car.gameController = gc;
        car.timeText = timeText;
        car.speedText = speedText;

        // The whole pause and game-over panel hangs under pauseLayer, which starts inactive. Its
        // buttons' colliders are therefore not live, and neither tap nor the car can touch them
        // until the layer is activated.
        GameObject layer = Make("pauseLayer", 0, 0, null, false);
        gc.pauseLayer = layer;
        gc.pauseBg = Picture("pauseBg", 0, 0, layer);
        gc.pauseBg.transform.localScale = new Vector3(5, 7, 1);
        gc.pauseText = Text("pauseText", 0, 2.5f, "PAUSE", layer);
        gc.gameoverText = Text("gameoverText", 0, 3.5f, "GAME OVER", layer);
        gc.scoreObj = Make("scoreObj", 0, 1.8f, layer);
        gc.scoreText = Text("scoreText", 0.8f, 0.5f, "000000", gc.scoreObj);
        gc.bestText = Text("bestText", 0.8f, -0.2f, "000000", gc.scoreObj);
        gc.continueBt = Button("continueBt", 0, 0.5f, 2.4f, 0.7f, layer);
        gc.saveMeBt = Button("saveMeBt", 0, 0.4f, 2.4f, 0.7f, layer);
        // Parented to saveMeBt, so the coin price hides together with that button.
        gc.saveMeCoinText = Text("saveMeCoinText", 0.8f, 0, "5", gc.saveMeBt);
        gc.againBt = Button("againBt", 0, -0.5f, 2.4f, 0.7f, layer);
        gc.exitBt = Button("exitBt", 0, -0.56f, 2.4f, 0.7f, layer);
        gc.addCoinBt = Button("addCoinBt", 0, -2.5f, 2.4f, 0.7f, layer);
        gc.totalCoinText = Text("totalCoinText", 1.6f, -2.5f, "0", layer);
        gc.noticeObj = Make("noticeObj", 0, -3.6f, layer, false);
        gc.noticeBorder = Picture("noticeBorder", 0, 0, gc.noticeObj);
        gc.noticeText = Text("noticeText", 0, 0, "", gc.noticeObj);

        // Traffic: 0 and 3 normal, 1 and 4 medium, 2 and 5 hard, 6 and 7 trucks, 8 petrol, 9 orb.
        gc.enemys = new GameObject[]
        {
            Traffic<EnemyController1>("normalCar", "enemy", 0.4f, 0.8f),
            Traffic<EnemyController5>("mediumCar", "enemy", 0.4f, 0.8f),
            Traffic<EnemyController6>("hardCar", "enemy", 0.4f, 0.8f),
            Traffic<EnemyController1>("normalCar2", "enemy", 0.4f, 0.8f),
            Traffic<EnemyController5>("mediumCar2", "enemy", 0.4f, 0.8f),
            Traffic<EnemyController6>("hardCar2", "enemy", 0.4f, 0.8f),
            Traffic<EnemyController1>("truck", "enemy", 0.45f, 1.6f),
            Traffic<EnemyController1>("truck2", "enemy", 0.45f, 1.6f),
            Traffic<PetrolController>("petrol", "petrol", 0.35f, 0.35f),
            Traffic<OrbController>("orb", "orb", 0.35f, 0.35f),
        };
        gc.passRoundText = GameObject.Template("passRoundText");
        gc.passRoundText.AddComponent<SpriteRenderer>().sprite = new Sprite("passRoundText");
        gc.passRoundText.AddComponent<PassRoundController>();
    }

    /// <summary>
    /// The active flag is applied after parenting, so an object built with active false is off from
    /// the start. Children built under such an object are themselves active and are hidden only
    /// through their parent.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.localPosition = new Vector3(x, y, 0);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The placeholder sprite takes the object's name, so Show prints "sprite" followed by that
    /// name.
    /// </summary>
    static GameObject Picture(string name, float x, float y, GameObject parent = null)
    {
        GameObject go = Make(name, x, y, parent);
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        return go;
    }

    /// <summary>A road section that starts hidden: MapUpdate places it when it comes in.</summary>
    static GameObject Section(string name)
    {
        GameObject go = Picture(name, 0, 0);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The collider is w by h around the object's world position, and Collider2D.Holds counts a
    /// point on its edge as inside.
    /// </summary>
    static GameObject Button(string name, float x, float y, float w, float h, GameObject parent = null)
    {
        GameObject go = Picture(name, x, y, parent);
        go.AddComponent<Collider2D>().size = new Vector2(w, h);
        return go;
    }

    /// <summary>
    /// No sprite here. The TextMesh colour stays white, so Show prints only the quoted text.
    /// </summary>
    static GameObject Text(string name, float x, float y, string text, GameObject parent = null)
    {
        GameObject go = Make(name, x, y, parent);
        go.AddComponent<TextMesh>().text = text;
        return go;
    }

    /// <summary>
    /// Each call adds another AudioSource; the clip name is what Play prints.
    /// </summary>
    static void Sound(GameObject go, string clip)
    {
        go.AddComponent<AudioSource>().clip = new AudioClip(clip);
    }

    /// <summary>
    /// The tag drives CarController's trigger handler: enemy leads to BoomPlayer, petrol resets
    /// seconds to 100, and orb matches neither branch there.
    /// </summary>
    static GameObject Traffic<T>(string name, string tag, float w, float h) where T : MonoBehaviour, new()
    {
        GameObject go = GameObject.Template(name);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        go.AddComponent<Collider2D>().size = new Vector2(w, h);
        go.AddComponent<T>();
        return go;
    }
}
