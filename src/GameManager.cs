/*
 * Runs the game session as a singleton component. At startup it sets up scripting, the map,
 * rendering and music, then shows the start screen. StartGame runs the GameLoad coroutine, which
 * loads or creates the GameData, replays the time that passed since the saved stamp, and starts
 * GameRun, a loop that advances the game once a second and saves after every tick. _gameRunCO
 * holds that loop, and _isLoading keeps the focus handler from replaying time while a load is
 * still in progress. The small-game methods spawn minigame prefabs and hide or restore the money
 * bar around them.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    public bool _cheatMode = false;

    protected GameData _game;
    [HideInInspector]
    public GameData game
    {
        get { return _game; }
        set
        {
            _game = value;
        }
    }

    [HideInInspector]
    public MapManager map;

    [HideInInspector]
    public bool smallGaming = false;

    public System.Random random;

    /// <summary>
    /// True when the loaded save is the player's own; this version loads only the player's save.
    /// </summary>
    public bool SelfSave
    {
        get { return game != null; }
    }

    protected Coroutine _gameRunCO;
    protected GameSaveLoad _saveLoad;
    protected bool _isLoading = false;

    public bool _worldEventProceed = true;
    public bool _storyEventProceed = true;
    public bool _lodgerProceed = true;
    public bool _clerkProceed = true;

    protected override void Awake()
    {
        Application.targetFrameRate = 60;
        base.Awake();
        // The seed is the current tick count modulo 10000, so it always falls in 0..9999.
        random = new System.Random((int)(System.DateTime.Now.Ticks % 10000));

        _saveLoad = new GameSaveLoad();
        // game stays null until GameLoad fills it, and OnApplicationFocus and OnApplicationQuit
        // both skip their work while it is null.
        game = null;

        GameAnalyticsSDK.GameAnalytics.Initialize();
    }

    private void Start()
    {
        Init();

        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Start, UIManager.CanvasType.CanvasNormal);
    }

    protected void Init()
    {
        LuaManager.Instance.Init();
        map = new MapManager();

        GameRenderManager.Instance.Init();
        
        AudioManager.Instance.PlayBGM();
    }

    public void StartGame()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Start, UIManager.CanvasType.CanvasNormal);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Loading, UIManager.CanvasType.CanvasMessage);
        // The Start screen is hidden and Loading shown before the coroutine starts, because
        // GameLoad fetches the Loading UI by type on its first step.
        StartCoroutine(GameLoad());
    }
    private IEnumerator GameLoad()
    {
        // Set for the whole coroutine and cleared only at its end.
        _isLoading = true;

        var loadingUI = UIManager.Instance.GetUI(UIManager.UIType.Loading, UIManager.CanvasType.CanvasMessage) as UILoading;

        loadingUI.UpdateProgress(0.1f);
        yield return new WaitForSeconds(0.3f);

        loadingUI.UpdateProgress(0.3f);
        yield return new WaitForSeconds(0.2f);

        // Load writes straight into _game through the ref, and a null game after this call is
        // taken to mean there is no save.
        GameSaveLoad.Load(ref _game);
        loadingUI.UpdateProgress(0.75f);
        yield return new WaitForSeconds(0.5f);

        bool showAnim = false;

        if (game == null)
        {
            // The start animation is shown only for a newly created game, after the rest of the
            // scene has been set up.
            showAnim = true;

            game = new GameData();
            game.Create();

            //Save
            GameSaveLoad.Save(game);

            loadingUI.UpdateProgress(1f);
            yield return new WaitForSeconds(0.25f);

            UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Loading, UIManager.CanvasType.CanvasMessage);
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal);

            // A new game starts ticking immediately with no leading wait, because no time has
            // passed since it was created.
            _gameRunCO = StartCoroutine(GameRun());

            // The tutorial is shown only on this new-game branch.
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Tutorial, UIManager.CanvasType.CanvasMessage);
        }
        else
        {
            loadingUI.UpdateProgress(1f);
            yield return new WaitForSeconds(0.25f);

            UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Loading, UIManager.CanvasType.CanvasMessage);
            // Load runs before the Apartment UI is shown, and the replay and LoadData run after
            // it.
            game.Load();
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal);

            float timeLeftSecs;
            // Returns the whole seconds elapsed since the saved stamp and puts the rest of the
            // current second in timeLeftSecs. For example, 12.3 seconds elapsed gives 12 and 0.7.
            var deltaTime = ReadDeltaTime(out timeLeftSecs);
            if (deltaTime > 0)
            {
                // All missed ticks are replayed in one call before LoadData.
                game.QuickContinue(deltaTime, true);
            }
            game.LoadData();

            if (_gameRunCO != null)
                StopCoroutine(_gameRunCO);
            // The first tick waits only for the rest of the partial second, so ticks stay in step
            // with the saved stamp.
            _gameRunCO = StartCoroutine(GameRun(timeLeftSecs));
        }
        HttpManager.Instance.SaveFile(false);

        // The render side is reset only after the game data is ready, so the apartment and the
        // Hall area are built from the loaded or new state.
        GameRenderManager.Instance.RegistorEvents();
        GameRenderManager.Instance.ResetApartment();
        GameRenderManager.Instance.ShowArea(EnumArea.Hall);

        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);

        if (showAnim)
            UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.StartAnim, UIManager.CanvasType.CanvasMessage);

        _isLoading = false;
    }
    /// <summary>
    /// Advances the game by one tick and saves it. An optional first wait aligns the loop to a
    /// partial second, and every later tick comes exactly one second after the previous one.
    /// </summary>
    private IEnumerator GameRun(float waitTime = 0f)
    {
        if (waitTime > 0)
        {
            yield return new WaitForSeconds(waitTime);
            game.Continue(1, false);

            //Save
            GameSaveLoad.Save(game);
        }

        // The loop never exits by itself; it ends only through StopCoroutine on _gameRunCO or
        // through StopAllCoroutines.
        while (true)
        {
            yield return new WaitForSeconds(1f);
            game.Continue(1, false);

            //Save
            GameSaveLoad.Save(game);
        }
    }

    public void ResetWorld()
    {
        game = null;
        // This halts the tick loop, and any GameLoad still running on this component, before the
        // save is deleted and replaced. No new GameRun is started here.
        StopAllCoroutines();

        GameRenderManager.Instance.ResetWorld();

        GameSaveLoad.Delete();
        game = new GameData();
        game.Create();

        //Save
        GameSaveLoad.Save(game);
    }

    public bool IsTutorial(int step)
    {
        // True only while the tutorial's step is below step and the Tutorial UI exists and is
        // active. For example, _tutorialStep 2 and step 3 with the tutorial visible gives true.
        return (game._tutorialStep < step && UIManager.Instance.ExsitsUI(UIManager.UIType.Tutorial)
                                          && UIManager.Instance.GetUI(UIManager.UIType.Tutorial,
                                              UIManager.CanvasType.CanvasMessage).gameObject.activeSelf);
    }


    private int ReadDeltaTime(out float seconds)
    {
        // The elapsed time is the gap between now and game.GameTimeStamp, converted to seconds by
        // Utility.StampToSeconds.
        var totalSeconds = Utility.StampToSeconds(System.DateTime.Now.Ticks - game.GameTimeStamp);
        // One minus the fractional part is the time left until the next whole second; 12.3 gives
        // 0.7.
        seconds = 1 - (totalSeconds % 1);

        return (int)totalSeconds / 1;
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Skipped during GameLoad, which does its own replay, and before any game exists.
            if (_isLoading || game == null) return;

            float timeLeft;
            // On regaining focus, the seconds spent in the background are replayed in one call,
            // and the loop is restarted aligned to the remaining fraction.
            var timeDelta = ReadDeltaTime(out timeLeft);

            if (timeDelta > 0)
            {
                game.QuickContinue(timeDelta, false);
            }
            if (_gameRunCO != null)
                StopCoroutine(_gameRunCO);
            _gameRunCO = StartCoroutine(GameRun(timeLeft));
        }
    }

    private void OnApplicationQuit()
    {
        // Saves one last time on quit, outside the per-tick saves.
        if (game != null)
            GameSaveLoad.Save(game);
    }

    public void QuickPlay(int ticks)
    {
        // Advances the given number of ticks at once, then restarts the loop with no leading wait,
        // so the next tick lands one second later.
        game.QuickContinue(ticks, false);

        if (_gameRunCO != null)
            StopCoroutine(_gameRunCO);
        _gameRunCO = StartCoroutine(GameRun());
    }

    public string GetImageSceneType() {
        string sceneType = "Day";
        // Negative money switches the scene type from "Day" to "Soul".
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Money < 0) {
            sceneType = "Soul";
        }
        return sceneType;
    }

    #region SmallGame
        
    public void PlaySmallGameBanana()
    {
        // In these methods the local game is the spawned minigame object and hides the game
        // property. Each method except the Check variant also hides the money bar, which
        // EndSmallGame shows again.
        var game = Instantiate(ResourceManager.Load<GameObject>("SmallGame/Banana/BananaGame"));
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
    }
    
    public void PlaySmallGameCheck(int room,int lodger)
    {
        var game = Instantiate(ResourceManager.Load<GameObject>("SmallGame/Check/CheckingGame"));
        // The Check minigame leaves the money bar visible and is given the room and lodger to work
        // on.
        game.GetComponent<SGCheckManager>().Init(room, lodger);
    }

    public void PlaySmallGameFriedEgg()
    {
        var game = Instantiate(ResourceManager.Load<GameObject>("SmallGame/FriedEgg/FriedEggGame"));
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
    }

    public void PlaySmallGameIcecream()
    {
        var game = Instantiate(ResourceManager.Load<GameObject>("SmallGame/Icecream/IcecreamGame"));
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
    }

    public void PlaySmallGameFootball()
    {
        var game = Instantiate(ResourceManager.Load<GameObject>("SmallGame/Football/FootballGame"));
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
    }

    public void PlaySmallGameSwitch()
    {
        var game = Instantiate(ResourceManager.Load<GameObject>("SmallGame/Switch/SwitchGame"));
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
    }

    public void EndSmallGame(GameObject game)
    {
        // Clears the flag that makes GameRenderManager ignore clicks, before the money bar is
        // restored.
        smallGaming = false;
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
        // The second argument lets DestroyImmediate destroy asset objects as well as scene
        // instances.
        DestroyImmediate(game, true);
    }

    #endregion
}
