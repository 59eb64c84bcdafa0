// The engine's part: builds the scene that the engine's scene file would hold (objects, components, fields,
// event wiring and buttons), registered as scene 0. Tests build the same scene through it.
using System.Collections.Generic;
using System.Reflection;
using Game.GameEvent;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the whole scene in code and keeps, in its static fields, the panels and buttons of the
/// latest build, which Click uses; Build runs again on each load of scene 0.
/// </summary>
public static class GameScene
{
    /// <summary>The UI buttons by name: the panel that shows them and what a click calls.</summary>
    public static readonly Dictionary<string, (GameObject panel, UnityAction onClick)> buttons = new Dictionary<string, (GameObject, UnityAction)>();

    /// <summary>
    /// Every panel made by Panel during the latest Build, in the order Title, Rule, Pause, End.
    /// </summary>
    public static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>Registers the scene as scene 0, loads it and runs its first frame, as the engine does at start.</summary>
    public static void Open()
    {
        // Exit sets the quit flag, so it is reset here and a new run does not start already
        // quitting.
        Engine.quit = false;
        SceneManager.AddScene(0, Build);
        // LoadScene only marks the scene as pending and the build happens at the end of a frame,
        // so the first Frame builds the scene and the second is its first frame.
        SceneManager.LoadScene(0);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Clicks a button if its panel is showing.</summary>
    public static bool Click(string name)
    {
        // An unknown name, or a panel that is not active in the hierarchy, gives false without
        // calling anything; MenuTests shows Start giving false while the Title panel is up.
        if (!buttons.TryGetValue(name, out var button) || !button.panel.activeInHierarchy)
        {
            return false;
        }
        button.onClick();
        return true;
    }

    static void Build()
    {
        // Build runs on each load; without clearing, panels would keep the destroyed panels of the
        // earlier load next to the new ones.
        buttons.Clear();
        panels.Clear();

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // Four circles of radius 100 centred 108 and 105 units out leave open space from x -8 to 8
        // and y -5 to 5, just around the ball zone of -7 to 7 and -4 to 4.
        foreach (var (x, y) in new[] { (108, 0), (-108, 0), (0, 105), (0, -105) })
        {
            var wall = new GameObject("Wall");
            wall.transform.position = new Vector3(x, y);
            wall.AddComponent<Collider2D>().radius = 100;
        }

        // Each build makes its own event assets: every HumanData gets the born and dead events
        // that HumanManager listens to below, and HumanManager gets EndGame, which GameManager
        // listens to.
        var humanBorn = Asset<GameObjectEvent>("HumanBorn");
        var humanDead = Asset<GameObjectEvent>("HumanDead");
        var endGame = Asset<EndGameEvent>("EndGame");

        var blackParticle = new GameObject("BlackParticle");
        var whiteParticle = new GameObject("WhiteParticle");
        // Gives a game object a ColorValue that knows both particle prefabs; the player, every
        // human, both ball prefabs and both particles use it.
        ColorValue Value(GameObject go)
        {
            var value = go.AddComponent<ColorValue>();
            Set(value, "blackParticle", blackParticle);
            Set(value, "whiteParticle", whiteParticle);
            return value;
        }
        foreach (var particle in new[] { blackParticle, whiteParticle })
        {
            particle.AddComponent<ColorParticle>().value = Value(particle);
            particle.AddComponent<Renderer>();
            particle.AddComponent<ParticleSystem>().radius = 1;
            Engine.Prefab(particle);
        }

        var ballLayer = LayerMask.NameToLayer("Ball");
        // Makes a ball prefab on the Ball layer with a 0.3 trigger collider; T picks the ball
        // behaviour, so bombs get CollorBomb, and the returned component is the spawner's
        // ballPrefab.
        T BallPrefab<T>(string name) where T : ColorBall
        {
            var go = new GameObject(name) { tag = "Ball", layer = ballLayer };
            var collider = go.AddComponent<Collider2D>();
            collider.radius = 0.3f;
            collider.isTrigger = true;
            Value(go);
            go.AddComponent<Renderer>();
            var ball = go.AddComponent<T>();
            Engine.Prefab(go);
            return ball;
        }
        var clickEffect = new GameObject("ClickEffect");
        clickEffect.AddComponent<UIClickEffect>();
        clickEffect.AddComponent<Renderer>();
        Engine.Prefab(clickEffect);

        // The player starts at (0, -3), below the four humans, with a Visual child at its origin
        // and a Hand child at (0.5, 0.5) that holdBall uses as the parent of a held ball.
        var player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
        player.transform.position = new Vector3(0, -3);
        var playerCollider = player.AddComponent<Collider2D>();
        playerCollider.isTrigger = true;
        var playerValue = Value(player);
        var charater = player.AddComponent<PlayerCharater>();
        var playerVisual = Child(player, "Visual", 0, 0).AddComponent<PlayerVisual>();
        playerVisual.gameObject.AddComponent<Animator>();
        playerVisual.gameObject.AddComponent<Renderer>();
        playerVisual.charater = charater;
        playerVisual.colorValue = playerValue;
        // The move arrow is a top-level object, not a child of the player, so moving the player
        // does not carry it along.
        var arrow = new GameObject("MoveToArrow");
        arrow.AddComponent<Renderer>();
        charater.visual = playerVisual;
        charater.colorValue = playerValue;
        charater.movement.speed = 5;
        charater.movement.transform = player.transform;
        charater.movement.moveToArrow = arrow.transform;
        charater.holdBall.throwForce = 8;
        charater.holdBall.holdParent = Child(player, "Hand", 0.5f, 0.5f).transform;
        charater.ballMask = LayerMask.GetMask("Ball");
        charater.humanMask = LayerMask.GetMask("Human");

        var humanLayer = LayerMask.NameToLayer("Human");
        var sightMask = LayerMask.GetMask("Human", "Ball");
        int number = 0;
        // Pre-increment numbers the humans 1 to 4 in this order, so Human 1 starts at (-5, 2);
        // tests find them by these names.
        foreach (var (x, y) in new[] { (-5, 2), (-2, 3), (2, 3), (5, 2) })
        {
            var human = new GameObject($"Human {++number}") { tag = "Human", layer = humanLayer };
            human.transform.position = new Vector3(x, y);
            human.AddComponent<Collider2D>();
            human.AddComponent<Rigidbody2D>();
            Value(human);
            var data = human.AddComponent<HumanData>();
            data.moveSpeed = 1;
            data.rotateSpeed = 90;
            data.dashSpeed = 3;
            data.bornEvent = humanBorn;
            data.deadEvent = humanDead;
            var ai = human.AddComponent<HumanAI>();
            var humanAnimator = human.AddComponent<HumanAnimator>();
            var visual = Child(human, "Visual", 0, 0);
            humanAnimator.humanVisual = visual.AddComponent<HumanVisual>();
            humanAnimator.animator = visual.AddComponent<Animator>();
            visual.AddComponent<Renderer>();
            // The sight sees humans and balls up to 5 units away with angle 30, and the AI attacks
            // from 1.5 units.
            Set(ai, "dirTransform", Child(human, "Dir", 0, 0).transform);
            Set(ai, "attackDistance", 1.5f);
            var sight = Child(human, "Sight", 0, 0).AddComponent<Sight>();
            Set(sight, "distance", 5f);
            Set(sight, "angle", 30f);
            Set(sight, "filterLayer", (LayerMask)sightMask);
        }

        // Both spawners share the zone x -7 to 7, y -4 to 4; they differ only in prefab and
        // createTime, 1 for balls and 5 for bombs.
        var balls = new GameObject("Balls").AddComponent<RandomBall>();
        balls.ballPrefab = BallPrefab<ColorBall>("Ball");
        balls.createTime = 1;
        var bombs = new GameObject("Bombs").AddComponent<RandomBall>();
        bombs.ballPrefab = BallPrefab<CollorBomb>("Bomb");
        bombs.createTime = 5;
        foreach (var spawner in new[] { balls, bombs })
        {
            spawner.x_left = -7;
            spawner.x_right = 7;
            spawner.y_bottom = -4;
            spawner.y_top = 4;
        }

        var background = new GameObject("Background");
        var backGround = background.AddComponent<ColorBackGround>();
        background.AddComponent<Renderer>();

        var humanManagerObject = new GameObject("HumanManager");
        var humanManager = humanManagerObject.AddComponent<HumanManager>();
        humanManager.EndGameEvent = endGame;
        humanManager.whiteCountEvent = Asset<IntEvent>("WhiteCount");
        humanManager.blackCountEvent = Asset<IntEvent>("BlackCount");
        humanManager.grayCountEvent = Asset<IntEvent>("GrayCount");
        // Both listeners sit on the HumanManager object: a born human goes to AddHuman and a dead
        // one to RemoveHuman.
        Listen<GameObjectEventListener, GameObject>(humanManagerObject, humanBorn, humanManager.AddHuman);
        Listen<GameObjectEventListener, GameObject>(humanManagerObject, humanDead, humanManager.RemoveHuman);

        var gameManagerObject = new GameObject("GameManager");
        var gameManager = gameManagerObject.AddComponent<GameManager>();
        gameManager.backGround = backGround;
        gameManager.humanManager = humanManager;
        // GameManager.SetGameEnd runs with the end type whenever EndGame is raised.
        Listen<EndGameEventListener, GameManager.EndType>(gameManagerObject, endGame, gameManager.SetGameEnd);

        var canvasObject = new GameObject("Canvas");
        var canvas = canvasObject.AddComponent<UICanvas>();
        canvas.uiCamera = camera.GetComponent<Camera>();
        canvas.clickEffect = clickEffect;
        // Buttons per panel: Rule on Title, Start on Rule, Resume and Exit on Pause, Restart on
        // End; Resume wraps Button_Pause(false) because a button call takes no argument.
        canvas.title = Panel(canvasObject, "Title", ("Rule", canvas.Button_ToRule));
        canvas.rule = Panel(canvasObject, "Rule", ("Start", canvas.Button_Start));
        canvas.pause = Panel(canvasObject, "Pause", ("Resume", () => canvas.Button_Pause(false)), ("Exit", canvas.Button_Exit));
        canvas.end = Panel(canvasObject, "End", ("Restart", gameManager.UIButton_ReloadScene));
    }

    /// <summary>
    /// Creates a named child at a local offset from its parent, so it moves with the parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, float x, float y)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y);
        return child;
    }

    /// <summary>
    /// Adds the panel to panels and maps each button name to this panel; a name used on two panels
    /// keeps only the later one.
    /// </summary>
    static GameObject Panel(GameObject canvas, string name, params (string name, UnityAction onClick)[] panelButtons)
    {
        var panel = Child(canvas, name, 0, 0);
        panels.Add(panel);
        foreach (var button in panelButtons)
        {
            buttons[button.name] = (panel, button.onClick);
        }
        return panel;
    }

    static T Asset<T>(string name) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Adds the listener component, points its private gameEvent field at the event, then adds call
    /// to its private unityEvent, so a raise of the event reaches call through the listener.
    /// </summary>
    public static void Listen<TListener, T>(GameObject go, GameEvent<T> gameEvent, UnityAction<T> call) where TListener : GameEventListener<T>
    {
        var listener = go.AddComponent<TListener>();
        Set(listener, "gameEvent", gameEvent);
        ((UnityEvent<T>)Field(listener, "unityEvent").GetValue(listener)).AddListener(call);
    }

    /// <summary>Sets a serialized field by name, private ones too, as the engine's scene loader does.</summary>
    public static void Set(object target, string name, object value)
    {
        Field(target, name).SetValue(target, value);
    }

    public static FieldInfo Field(object target, string name)
    {
        // Private fields declared in a base class are not returned for a derived type, so the
        // search climbs the base types; a name no class declares runs past object, whose BaseType
        // is null, and GetField then throws NullReferenceException.
        for (var type = target.GetType(); ; type = type.BaseType)
        {
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field;
            }
        }
    }
}
