/*
 * Popup for the game-services menu: it opens only when already connected and otherwise starts a
 * login. Its buttons show achievements, the leaderboard for the current game mode, or sign out,
 * and each ignores presses while the popup is hidden.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class PlayGameServiceUI : PopupUI {
    
  void ShowUI() {
    if(GameCenter.Instance.IsConnected) {
      Show(true);
    } else {
      GameCenter.Instance.Login();
    }
  }
  
  void OnAchievementsBtn() {
    if(!Visible) return;
    GameCenter.Instance.ShowAchievementsUI();
  }
  
  void OnLeaderboardsBtn() {
    if(!Visible) return;
    ShowLeaderboardUI();
  }

  void ShowLeaderboardUI() {
    GameCenter.Instance.ShowLeaderboardUI(GameManager.Instance.GameMode);
  }
  
  void OnDisconnectBtn() {
    if(!Visible) return;
    // The auto-login flag is cleared before logging out and closing the popup.
    GameData.Instance.AutoLoginFlag = false;
    GameCenter.Instance.Logout();
    Show(false);
  }
}
