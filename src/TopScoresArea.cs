/*
 * Supplies an EnhancedScroller with friends' scores for the current level, acting as its delegate.
 * Refresh runs on enable and whenever FacebookAssistant's common events fire. It shows the login
 * panel, nothing, or the scroll area, and builds _friendList, which the delegate methods read by
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using SyleRex.TG.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TopScoresArea : MonoBehaviour, IEnhancedScrollerDelegate {
    
    public GameObject loginArea;
    public GameObject scrollArea;
    public EnhancedScroller scroll;
    public EnhancedScrollerCellView prefab;

    private List<FacebookAssistant.FacebookFriendData> _friendList = new List<FacebookAssistant.FacebookFriendData>();
    private float _preferredWidth;

    private ProgressionType _currentProgression;
    private LimitedTimeEventAssistant.EventBase _currentEvent;
    
    
    private void OnEnable() {
        Refresh();
        FacebookAssistant.AddListenersToCommonEvents(Refresh);
    }
    
    private void OnDisable() {
        FacebookAssistant.RemoveListenersToCommonEvents(Refresh);
    }

    private void Refresh() {
        // Sets Progression type
        _currentProgression = Level.CurrentProgressionType;

        if (!MonoService<FacebookAssistant>.Instance.IsInitializedAndLoggedIn()) {
            // When not logged in, the login prompt appears only once the player is past level 3.
            loginArea.SetActive(MonoSingleton<ApiManager>.Instance.CurrentLevel > 3);
            scrollArea.SetActive(false);
            return;
        }
        
        if(LevelProfile.Main.level == 0) {
            loginArea.SetActive(false);
            scrollArea.SetActive(false);
            return;
        }

        loginArea.SetActive(false);
        scrollArea.SetActive(true);

        scroll.Delegate = this;
        _preferredWidth = prefab.GetComponent<LayoutElement>().preferredWidth;
        
        // Sets list of friends and their info, different logic for Limited Time Events from other map types
        if (_currentProgression == ProgressionType.LimitedTimeEvent) {
            
            // In a limited-time event, the list holds at most the player. The derived level is the
            // index of the last positive score plus 2, e.g. scores 120, 0, 80, 0 give index 2 and
            // level 4; the player is added when that exceeds the popup level.
            _friendList.Clear();
            
            if (MonoService<LimitedTimeEventAssistant>.HasInstance()) {
                LimitedTimeEventAssistant.EventType type = Level.EventTypeForProgression(ProgressionType.LimitedTimeEvent);
                _currentEvent = MonoService<LimitedTimeEventAssistant>.Instance.GetEvent(type);

                if (_currentEvent != null) {
                    var scores = MonoSingleton<ApiManager>.Instance.UserData.GetEventScores(_currentEvent.Id);
                    
                    if (scores.Any(score => score.score > 0)) {

                        var currentLevel = scores.FindLastIndex(score => score.score > 0) + 2;
                        
                        if (currentLevel > LevelProfile.Main.level) {
                            
                            MonoService<FacebookAssistant>.Instance.Me.Profile = MonoSingleton<ApiManager>.Instance.UserData;
                            _friendList.Insert(0, MonoService<FacebookAssistant>.Instance.Me);
                        }
                    }
                }
                else {
                    Debug.LogError($"LeaderBoardScores, currentEvent is null for type {type}");    
                }
                
            }
            
        }
        else {
            // Friends without a profile, or whose score list is shorter than the popup level, are
            // dropped; the player is added when past this level.
            _friendList = MonoService<FacebookAssistant>.Instance.GetInGameFriendsList().ToList();
            _friendList.RemoveAll(f => f.Profile == null);
            _friendList.RemoveAll(f => ((UserData)f.Profile).score.Count < LevelProfile.Main.level);

            if (MonoSingleton<ApiManager>.Instance.CurrentLevel > LevelProfile.Main.level) {
                MonoService<FacebookAssistant>.Instance.Me.Profile = MonoSingleton<ApiManager>.Instance.UserData;
                _friendList.Insert(0, MonoService<FacebookAssistant>.Instance.Me);
            }
            
            // The comparer puts f2 before f1, so the list is sorted by this level's score from
            // highest to lowest.
            _friendList.Sort((f1, f2) => ((UserData)f2.Profile).GetLevelScore(LevelProfile.Main.level).CompareTo(((UserData)f1.Profile).GetLevelScore(LevelProfile.Main.level)));
        }
    }

    public int GetNumberOfCells(EnhancedScroller scroller) {
        return _friendList.Count;
    }

    /// <summary>
    /// Every cell uses the prefab's LayoutElement preferredWidth, which is read in Refresh.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
        return _preferredWidth;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        var cell = (TopScoresAreaTile)scroller.GetCellView(prefab, dataIndex.ToString());
        cell.data = _friendList[dataIndex];
        cell.dataIndex = dataIndex;
        cell.level = LevelProfile.Main.level;
        cell.ProgressionType = _currentProgression;
        
        // EventID is set only for event progression with a known event; otherwise the recycled
        // cell keeps its previous value.
        if (_currentProgression == ProgressionType.LimitedTimeEvent && _currentEvent != null) {
            cell.EventID = _currentEvent.Id;
        }
        
        cell.RefreshCellView();
        return cell;
    }
    
}
