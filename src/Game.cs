/*
 * Holds the single game-scene state machine, which other scripts reach through the static
 * Instance. Each frame Update turns the current GameState into a Time.timeScale and handles
 * Escape, then ShowGUI leaves only the panel that matches the state active. Time is frozen in None
 * and Pause, normal in Action and Game, and set to winAndLoseTimeScale in Lose. Play, Pause, Lose,
 * Restart and LoadMenu change the state or the scene, and ShowAd runs a rewarded video whose
 * result goes to the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Game : MonoBehaviour {
    public static Game Instance;

    public GameState state;

    public float winAndLoseTimeScale = 1;

    public GameObject gameGUI;
    public GameObject pauseGUI;
    public GameObject loseGUI;
    public GameObject actionGUI;

    public Image healthBar;
    public Image redRect;
    public Image satietyBar;

    public UITween healthBarTweener;
    public GameObject healthBarHighlight;
    public UITween satietyBarTweener;
    public GameObject satietyBarHighlight;

    public EasyJoystick joystick;
    public Button attackButton;
    public Button healthButton;
    public Button satietyButton;


    /// <summary>
    /// Instance is set here rather than in Start because PlayerController.Start already reads
    /// Game.Instance, and Unity runs every Awake in a scene before any Start. The state begins at
    /// None, so the next Update sets timeScale to 0.
    /// </summary>
    void Awake() {
        if (Advertisement.isSupported) {
            Advertisement.Initialize("YOUR_GAME_ID", false);
        }
        else {
            Debug.Log("Platform not supported");
        }

        Instance = this;
        state = GameState.None;
    }

    void Update() {
        switch (state) {
            case GameState.None:
                // The tolerance checks write timeScale only when it is not already at the target
                // value.
                if (Time.timeScale > 0.00001f) {
                    Time.timeScale = 0;
                }
                break;
            case GameState.Action:
                if (Time.timeScale < 0.99999f) {
                    Time.timeScale = 1;
                }
                break;
            case GameState.Game:
                if (Time.timeScale < 0.99999f) {
                    Time.timeScale = 1;
                }
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    Pause();
                }
                break;
            case GameState.Pause:
                if (Time.timeScale > 0.00001f) {
                    Time.timeScale = 0;
                }
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    Play();
                }
                break;
            case GameState.Lose:
                // Lose writes the configured scale every frame without a check, and Escape here
                // leaves the scene for the main menu.
                Time.timeScale = winAndLoseTimeScale;
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    LoadMenu();
                }
                break;
            default:
                break;
        }

        ShowGUI();
    }

    void FixedUpdate() {
        switch (state) {
            case GameState.Game:
                break;
            default:
                break;
        }
    }

    void ShowGUI() {
        ShowSomeGUI(GameState.Game, gameGUI);
        ShowSomeGUI(GameState.Pause, pauseGUI);
        ShowSomeGUI(GameState.Lose, loseGUI);
        ShowSomeGUI(GameState.Action, actionGUI);
    }

    /// <summary>
    /// Turns the panel on when the state matches and off otherwise, calling SetActive only on a
    /// change; in None all four panels end up hidden.
    /// </summary>
    void ShowSomeGUI(GameState _state, GameObject _gui) {
        if (state == _state && !_gui.activeSelf) {
            _gui.SetActive(true);
        }
        else if (state != _state && _gui.activeSelf) {
            _gui.SetActive(false);
        }
    }

    public void Lose() {
        state = GameState.Lose;
    }

    public void Play() {
        UISounds.PlayClick();
        state = GameState.Game;
    }

    public void Pause() {
        UISounds.PlayClick();
        state = GameState.Pause;
    }

    public void Restart() {
        UISounds.PlayClick();
        Application.LoadLevel("Loading");
    }

    public void LoadMenu() {
        UISounds.PlayClick();
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// The callback is handed only to Advertisement.Show, so if the rewardedVideoZone placement is
    /// not ready, nothing is shown and callbackF is never called.
    /// </summary>
    public void ShowAd(System.Action<ShowResult> callbackF) {
        ShowOptions options = new ShowOptions();
        options.resultCallback = callbackF;

        if (Advertisement.isReady("rewardedVideoZone")) {
            Advertisement.Show("rewardedVideoZone", options);
        }
    }

    public enum GameState {
        None,
        Action,
        Game,
        Pause,
        Lose
    }
}
