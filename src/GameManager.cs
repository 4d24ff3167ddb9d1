/*
 * Singleton that owns the game's scene state machine and routes input and page events to whichever
 * GameSceneControl is current. Each state change swaps the active scene and raises
 * onSceneStateChanged, which other components listen to. A game starts from Ready or GameOver into
 * Tutorial, OnTutorialEnded moves it to Playing, OnGameOver records the play and moves to
 * GameOver, and ReturnToHome goes back to Ready. The pause flag lives on PageManager and only
 * counts while Playing.
 */
using System;
using UnityEngine;

public class GameManager : MonoBehaviour {
  
  /// <summary>
  /// Events start with an empty delegate so they can be raised without null checks.
  /// </summary>
  public event Action 
    onStartGame = delegate {},
    onGameOver = delegate {},
    onSceneStateChanged = delegate {},
    onGameOverResult = delegate {},
    onPauseResumeGame = delegate {};
  
  public event Action<GameObject> onButtonClick = delegate {};
  
  // singleton
  static GameManager instance;
  public static GameManager Instance { get { return instance; } }

  public GameSceneControl readyScene { get; set; }
  public PlayScene playScene { get; set; }
  /// <summary>
  /// A mode is reported only in Tutorial, Playing or GameOver with a play scene set; ReturnToHome
  /// clears playScene, so the mode is None at Ready.
  /// </summary>
  public GameMode GameMode {
    get {
      if(IsTutorialOrPlaying || SceneState == SceneState.GameOver) {
        if(playScene != null) {
          return playScene.gameMode;
        }
      }
      return GameMode.None;
    }
  }
  public GameSceneControl gameOverScene { get; set; }
  public IPlayerControl PlayerControl { get; set; }

  public Vector3 PlayerPosition {
    get {
      var p = PlayerControl;
      return p != null ? p.Position : Vector3.zero;
    }
  }

  public Func<bool> onStartGameBtn; // for tutorial

  // current scene
  GameSceneControl currentScene;
  /// <summary>
  /// Input flows only when not paused and the current scene accepts it.
  /// </summary>
  public bool EnableInput {
    get {
      return !Paused && (currentScene != null && currentScene.EnableInput);
    }
  }

  SceneState sceneState = SceneState.None;
  public SceneState SceneState {
    get {
      return sceneState;
    }
  }
  /// <summary>
  /// State and currentScene change before the activation flags and the event, so listeners read the
  /// new SceneState and GameMode. Tutorial and Playing share playScene, so that step toggles no
  /// activation; states outside the switch keep the current scene.
  /// </summary>
  void SetSceneState(SceneState s) {
    if(sceneState != s) {
      sceneState = s;

      // change currentScene
      GameSceneControl prevScene = currentScene;
      switch(sceneState) {
      case SceneState.Loading:
      case SceneState.Ready:
        currentScene = readyScene;
        break;
      case SceneState.Tutorial:
      case SceneState.Playing:
        currentScene = playScene;
        break;
      case SceneState.GameOver:
        currentScene = gameOverScene;
        break;
      }
      
      if(prevScene != currentScene) {
        if(prevScene != null)
          prevScene.IsActiveScene = false;
        if(currentScene != null)
          currentScene.IsActiveScene = true;
      }
      
      onSceneStateChanged();
    }
  }
  
  public bool IsPlaying {
    get {
      return SceneState == SceneState.Playing;
    }
  }
  
  public bool IsTutorialOrPlaying {
    get {
      return SceneState == SceneState.Tutorial || SceneState == SceneState.Playing;
    }
  }
  
  void Awake() {
    instance = this;
    
  }
  
  void OnDestroy() {
    instance = null;
  }
  
  // Use this for initialization
  void Start() {
    // Fixing unreliable spriterenderer batching (delaying 0 or later layer to bg, panel and spriterenderers initialization)
    Invoke("OnStart", 0);

    InitRenderingQuality();
  }

  void InitRenderingQuality () {
  }
  
  /// <summary>
  /// Both states map to readyScene, so it is activated once, but onSceneStateChanged fires for each
  /// state.
  /// </summary>
  void OnStart() {
    SetSceneState(SceneState.Loading);
    SetSceneState(SceneState.Ready);
  }
  
  // forward functions
  public void OnInput(Vector3 pos, int state) {
    if(currentScene) {
      currentScene.OnInput(pos, state);
    }
  }
  
  /// <summary>
  /// With no scene, the default setup gets no random hole position, unlike the base scene's
  /// version.
  /// </summary>
  public PageSetup GetPageSetup(int pageNum) {
    if(currentScene) {
      return currentScene.GetPageSetup(pageNum);
    }
    PageSetup ps = new PageSetup();
    ps.ResetToDefault();
    return ps;
  }
  
  public void OnCreatePage(PageControl pc) {
    if(currentScene!=null) {
      currentScene.OnCreatePage(pc);
    }
  }
  
  public void OnHalfFlipped(PageControl pc) {
    if(currentScene!=null) {
      currentScene.OnHalfFlipped(pc);
    }
  }

  public void OnPageFlipped(PageControl pc, bool passed) {
    if(currentScene!=null) {
      currentScene.OnPageFlipped(pc, passed);
    }
  }
  
  public void StartGamePlay() {
    if(SceneState == SceneState.Ready || SceneState == SceneState.GameOver) {
      // Read before the state change: Paused is true only while Playing, so afterwards it would
      // read false and listeners would not get the pause/resume event.
      bool paused = Paused;
      ScoreManager.Instance.Reset();
      SetSceneState(SceneState.Tutorial);
      if(paused) {
        onPauseResumeGame();
      }
      onStartGame();
    }
  }
  
  public void ReturnToHome() {
    if(SceneState == SceneState.GameOver) {
      playScene = null;
      SetSceneState(SceneState.Ready);
    }
  }
  
  public bool Paused {
    // A pause flag left set in PageManager is ignored outside Playing.
    get { return IsPlaying && PageManager.Instance.Paused; }
  }
  
  public void PauseGamePlay() {
    if(IsPlaying && !PageManager.Instance.Paused) {
      PageManager.Instance.Paused = true;
      onPauseResumeGame();
    }
  }
  
  public void ResumeGamePlay() {
    if(IsPlaying && PageManager.Instance.Paused) {
      PageManager.Instance.Paused = false;
      onPauseResumeGame();
    }
  }
  
  public void OnTutorialEnded() {
    if(SceneState == SceneState.Tutorial) {
      SetSceneState(SceneState.Playing);
    }
  }
  
  public void OnEatItem(ItemControl ic) {
    if(currentScene!=null)
      currentScene.OnEatItem(ic);
  }

  public void OnGameOver() {
    // Only Playing can end; a game over during Tutorial is ignored. The play count is recorded
    // first, while GameMode still reports the play scene's mode.
    if(sceneState != SceneState.Playing) {
      return;
    }
    GameData.Instance.AddPlayCount(GameMode);
    SetSceneState(SceneState.GameOver);
    onGameOver();
    PageManager.Instance.RandomPageColors();
  }

  /// <summary>
  /// Lets other classes raise the event, since a C# event can only be invoked by its declaring
  /// class.
  /// </summary>
  public void FireOnGameOverResult() {
    onGameOverResult();
  }
  
  public void FireOnButtonClick(GameObject g) {
    onButtonClick(g);
  }
}
