/*
 * A clickable treasure-hunt tile that mirrors its state into Animator booleans and reports digs
 * through Messenger. The dialog assigns TileId and the state. A click in the Claimable state loads
 * the dig animation, sets the tap trigger and the collected flag, schedules the shovel and reveal
 * sounds, and broadcasts the tile's id. OnTileUncovered broadcasts the message that starts the
 * dialog's reward flow.
 */
using UnityEngine;
using SharedCore;

[RequireComponent(typeof(FrameGatedButton))]
public class TreasureHuntTile : MonoBehaviour
{
    public int TileId;

    public Animator TileAnimator;
    public FrameGatedButton ButtonScript;

    /// <summary>
    /// Kept so that OnEnable can reapply it after the object is switched back on.
    /// </summary>
    private TreasureHuntTileState _state;

    /// <summary>
    /// Shared parameter hashes filled by SetAnimatorIds; they stay zero until it runs.
    /// </summary>
    private static int _claimableAnimationId;
    private static int _collectedAnimationId;
    private static int _tappedAnimationId;

    public AssetByGuidBundleReference DigAnimationBundle;
    private GameObject _DigAnimationPrefab;

    public void Awake() {
        
        if(TileAnimator == null) {
            TileAnimator = GetComponent<Animator>();
        }

        if(ButtonScript == null) {
            ButtonScript = GetComponent<FrameGatedButton>();
        }    

        ButtonScript.onClick.AddListener(OnTileClicked);
        ButtonScript.IsOnceClickButton = true;
    }

    public static void SetAnimatorIds()
    {
        _claimableAnimationId = Animator.StringToHash("Claimable");
        _collectedAnimationId = Animator.StringToHash("Collected");
        _tappedAnimationId = Animator.StringToHash("Tapped");
    }

	protected void OnEnable()
    {
        SetState(_state);
    }
    
    protected void OnDisable()
    {
        if (_DigAnimationPrefab != null)
        {
            Destroy(_DigAnimationPrefab);
        }
    }

    /// <summary>
    /// Claimable and Collected only set their booleans to true, and Covered clears Claimable, so
    /// Collected never clears Claimable. While the object is inactive the animator is left
    /// untouched, and OnEnable replays the stored state.
    /// </summary>
    public void SetState(TreasureHuntTileState state)
    {
        _state = state;

        if(TileAnimator == null)
        {
            TileAnimator = GetComponent<Animator>();
        }

        switch(state){
            case TreasureHuntTileState.Covered:
                if(TileAnimator.gameObject.activeInHierarchy)
                {
                    TileAnimator.SetBool(_claimableAnimationId, false);
                }
                break;

            case TreasureHuntTileState.Claimable:
                if(TileAnimator.gameObject.activeInHierarchy)
                {
                    TileAnimator.SetBool(_claimableAnimationId, true);
                }
                break;

            case TreasureHuntTileState.Collected:
                if(TileAnimator.gameObject.activeInHierarchy)
                {
                    TileAnimator.SetBool(_collectedAnimationId, true);
                }
                break;
        }
    }

    /// <summary>
    /// The dialog calls this after a claim, so tiles still offering a dig go back to Covered;
    /// collected tiles are left alone.
    /// </summary>
    public void DisableClaimable()
    {
        if(_state == TreasureHuntTileState.Claimable)
        {
            SetState(TreasureHuntTileState.Covered);
        }
    }
    
    /// <summary>
    /// Clicks outside the Claimable state do nothing. The broadcast goes out even when the
    /// animator's object is inactive, so the dig is recorded without visuals.
    /// </summary>
    public void OnTileClicked()
    {
        if(_state == TreasureHuntTileState.Claimable) 
        {
                if(TileAnimator.gameObject.activeInHierarchy)
                {
                    if (_DigAnimationPrefab == null)
                    {
                        // The dig animation is loaded once under this tile and destroyed in
                        // OnDisable.
                        _DigAnimationPrefab = ContentAssistant.main.LoadFromBundleRectTranformSync(DigAnimationBundle, transform);
                    }

                    TileAnimator.SetTrigger(_tappedAnimationId);
                    TileAnimator.SetBool(_collectedAnimationId, true);
                        
                    // Sound timing: shovel hits at 0.3 s, 0.9 s and 1.5 s, and the chest reveal at
                    // 0.3 + 0.6 × 3.2 = 2.22 s after the click.
                    var delay = 0.30f;
                    var spadeAnimLength = 0.6f;
                    AudioAssistant.main.ShotDelay("treasure_hunt_shovel_1", delay, 1f, 5);
                    AudioAssistant.main.ShotDelay("treasure_hunt_shovel_2", delay + spadeAnimLength, 1f, 5);
                    AudioAssistant.main.ShotDelay("treasure_hunt_shovel_3", delay + spadeAnimLength*2, 1f, 5);
                    AudioAssistant.main.ShotDelay("treasure_hunt_reveal_small_chest", delay + spadeAnimLength*3.2f, 1f, 5);
                }
                Messenger.Broadcast<int>(TreasureHuntEvent.Events.OnTileClaimAnimationStarted, TileId);
        }
    }

    private void clickTile()
    {
        Messenger.Broadcast<int>(TreasureHuntEvent.Events.OnTileClaimAnimationStarted, TileId);
    }
    
    /// <summary>
    /// The dialog answers this broadcast with the regular reward flow only when a claim is pending.
    /// </summary>
    public void OnTileUncovered()
    {
        if(TileAnimator.gameObject.activeInHierarchy)
        {
                TileAnimator.SetBool(_claimableAnimationId, true);
        }
        
        Messenger.Broadcast(TreasureHuntEvent.Events.OnTileUncoveredAnimFinished);
    }
}
