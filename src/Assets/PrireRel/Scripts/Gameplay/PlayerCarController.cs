/*
 * Turns player input into lane switches for the player car. Every LateUpdate the horizontal axis
 * goes to OnInput, and swipes arrive through OnSwipe when swipe control is on;
 * GetDirectionFromMouse derives a direction from a tap on either side of the car. OnInput acts
 * only while the game is launched and latches after each nonzero direction, so a held key gives
 * one lane switch until a zero direction clears the latch.
 */
using System;
using System.Collections.Generic;
using PrireRel.Account;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerCarController : BaseCarController
{
    private MiniGestureRecognizer gestureRecogniser;
    private PlayerAccount _playerAccount;
    public SpeedClass brakingSpeed = SpeedClass._3;

    public Action<int> onPlayerSwitchedLaned;
    private Camera _mainCamera;

    private ActivityTimer _activityTimer;
    private SceneTimeManager _sceneTimeManager;

    private bool doingCommand = false;
    private long prevSysTime = 0;
    private int laneSwitchMinPeriod;

    void Awake()
    {
        _playerAccount = PlayerAccount.GetOrCreateInstance;

        SetupControl();
    }

    private void Start()
    {
        _mainCamera = Camera.main;

        _sceneTimeManager = SceneTimeManager.GetInstance;
        _activityTimer = _sceneTimeManager.CreateActivityTimer(0.1f, false);
    }

    void SetupControl()
    {
    }

    /// <summary>
    /// Ignored when the component is disabled or swipe control is off; vertical swipes map to 0, so
    /// they only clear the latch.
    /// </summary>
    void OnSwipe(MiniGestureRecognizer.SwipeDirection swipeDirection)
    {
        if (!enabled)
        {
            return;
        }

        if (!_playerAccount.IsControlSwipe.Value)
        {
            return;
        }

        int dir = 0;

        if (swipeDirection == MiniGestureRecognizer.SwipeDirection.Left)
            dir = -1;
        else if (swipeDirection == MiniGestureRecognizer.SwipeDirection.Right)
            dir = 1;

        OnInput(dir);
    }

    void LateUpdate()
    {
        HandleInput();
    }

    /// <summary>
    /// Skipped while paused, which leaves the latch as it is. Any positive axis value means right
    /// and any negative one means left.
    /// </summary>
    void HandleInput()
    {
        if (_sceneTimeManager.IsPause)
        {
            return;
        }

        int dir = 0;

        float turnAxis = Input.GetAxis("Horizontal");
        if (turnAxis != 0)
        {
            if (turnAxis > 0)
                dir = 1;
            else
                dir = -1;
        }

        OnInput(dir);
    }

    /// <summary>
    /// Returns 1 or -1 while the left button is held to the right or left of the car in world x,
    /// and 0 otherwise or when the pointer is over UI.
    /// </summary>
    public int GetDirectionFromMouse()
    {
        int dir = 0;
        
        if (Input.GetMouseButton(0)){
            Debug.Log("Handle tap");
            if (!IsPointerOverUIObject())
            {
                float delta = _mainCamera.ScreenToWorldPoint(Input.mousePosition)[0] -
                              transform.position[0];
                if (delta > 0)
                {
                    dir = 1;
                }
                else if (delta < 0)
                {
                    dir = -1;
                }
            }
        }
        return dir;
    }

    private PointerEventData _pointerEventData;
    List<RaycastResult> raycastResults = new List<RaycastResult>();
    /// <summary>
    /// Reuses one PointerEventData and one result list; any UI raycast hit counts as over UI.
    /// </summary>
    private bool IsPointerOverUIObject()
    {
        // https://forum.unity.com/threads/touch-is-overlapping-ugui-canvas.265842/
        //let's share our instance it looks to be quite heavy
        if (_pointerEventData == null)
        {
            _pointerEventData = new PointerEventData(EventSystem.current);
        }
        raycastResults.Clear();

        _pointerEventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        EventSystem.current.RaycastAll(_pointerEventData, raycastResults);

        return raycastResults.Count > 0;
    }

    /// <summary>
    /// The latch is set after any attempt, even one that fails to switch, while the sound and
    /// onPlayerSwitchedLaned follow only a successful switch. HandleInput passes a zero on each
    /// frame the key is up, so the next idle frame re-arms the latch.
    /// </summary>
    public void OnInput(int direction)
    {
        if (direction != 0)
        {
            if(!WorldManager.GetInstance.IsGameLaunched)
            {
                return;
            }
            
            if(!doingCommand)
            {
                bool switched = SwitchLaneByDirection(direction);
                if(switched)
                {
                    SoundManager.GetInstance.PlayCarSwitchLaneSound();
                    if(onPlayerSwitchedLaned != null)
                        onPlayerSwitchedLaned(direction);
                }
                doingCommand = true;
            }
        }
        else
        {
            doingCommand = false;
        }
    }
}
