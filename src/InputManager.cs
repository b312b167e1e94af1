/*
 * Turns Unity touch input, and a left mouse button treated as touch ID 88, into taps, double taps
 * and drags, and constructs a message object at each change between them. A new contact is held in
 * m_touchDict at its start screen position. Once it moves more than 30 pixels from that start, it
 * moves to m_dragTouchDict, which keeps a two-entry window of plane positions (previous and
 * current). One shared timeout struct keeps the last tap position for 0.5 seconds, so a nearby
 * second press counts as a double tap. DoUpdate should run once per frame with that frame's delta
 * time; it runs the touch pass and then counts the timeout down.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class InputManager
{
    /// <summary>
    /// Created once by the static constructor; the private constructor stops any other instance
    /// from being made.
    /// </summary>
    static readonly InputManager instance;
    
    /// <summary>
    /// The touch ID that the mouse is given, as it has no Touch of its own.
    /// </summary>
    public int MouseGUIID
    {
        get { return 88; }
    }

    public static InputManager Instance
    {
        get
        {
            return instance;
        }
    }

    InputManager()
    {
        Awake();
    }
    
    public bool isDragging
    {
        get { return m_bIsDragging; }
    }
    public Vector2 GetTouchScreenPosition(int touchID)
    {
        return GetTouchByID(touchID).position;
    }
    /// <summary>
    /// The mouse has no Touch, so ID 88 projects the last stored mouse position. For any other ID
    /// that is no longer in Input.touches, the default Touch is used and its zero position is
    /// projected.
    /// </summary>
    public Vector3 GetTouchWorldPosition(int touchID)
    {
        if (touchID == 88)
            return CameraManager.Instance.ScreenPosToPlanePos(m_currentMousePosition);
        return CameraManager.Instance.ScreenPosToPlanePos(GetTouchByID(touchID).position);
    }
    /// <summary>
    /// Returns the stored list itself, so changes a caller makes to it alter the drag window; null
    /// means the ID is not dragging.
    /// </summary>
    public List<Vector3> GetDragTouch(int touchID)
    {
        if (m_dragTouchDict.ContainsKey(touchID))
            return m_dragTouchDict[touchID];
        return null;
    }
    /// <summary>
    /// Current minus previous plane position, for example (3,0,5) - (2,0,5) = (1,0,0); a zero
    /// vector when the ID is not dragging.
    /// </summary>
    public Vector3 GetTouchWorldDelta(int touchID)
    {
        if (m_dragTouchDict.ContainsKey(touchID))
        {
            return m_dragTouchDict[touchID][1] - m_dragTouchDict[touchID][0];
        }
        return new Vector3();
    }
    /// <summary>
    /// True only while a contact is still a tap; once it becomes a drag it leaves m_touchDict, so
    /// this returns false even though the finger is still down.
    /// </summary>
    public bool IsTouchDown(int touchID)
    {
        return m_touchDict.ContainsKey(touchID);
    }
    /// <summary>
    /// An ID sits in at most one of the two dictionaries, because becoming a drag removes it from
    /// m_touchDict. A tap stop is only sent in SCENE_PLAYING, while a drag stop is always sent.
    /// </summary>
    public void RemoveTouch(int touchID)
    {
        if( m_touchDict.ContainsKey (touchID) )
        {
            if (SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_PLAYING)
            {
                MessageTouchStop touchStop = new MessageTouchStop(touchID, m_touchDict[touchID]);
            }
            m_touchDict.Remove(touchID);
        }
        else if (m_dragTouchDict.ContainsKey(touchID))
        {
            m_dragTouchDict.Remove(touchID);
                
            MessageDragStop mes = new MessageDragStop(touchID);
        }
    }
    
    
    /// <summary>
    /// Linear search of this frame's touches; an unknown ID gives a default Touch with a zero
    /// position.
    /// </summary>
    public Touch GetTouchByID(int id)
    {
        foreach( Touch t in Input.touches )
        {
            if (t.fingerId == id)
                return t;
        }
        
        return new Touch();
    }
    private void TouchUpdate(float deltaTime)
    {
        foreach (Touch t in Input.touches)
        {

            switch (t.phase)
            {
                case TouchPhase.Began:
                    {
                        // Skips a Began phase for an ID that is already tracked.
                        if (!m_touchDict.ContainsKey(t.fingerId))
                        {
                            bool isDouble = false;
                            if (m_touchTimeOut.m_enabled)
                            {
                                // Compares squared pixel distances to avoid a square root. A tap
                                // at (100,100) followed by (120,110) gives 400+100=500 < 900, so
                                // it is a double tap. A double tap is never added to m_touchDict,
                                // so it can't turn into a drag.
                                if ((m_touchTimeOut.m_tapPosition - t.position).sqrMagnitude < 30 * 30)
                                {
                                    MessageTouchDouble touchDouble = new MessageTouchDouble(t.fingerId, t.position);
                                    // Clearing the window means a third quick press starts a new
                                    // tap instead of another double tap.
                                    m_touchTimeOut.m_timeOut = 0.0f;
                                    m_touchTimeOut.m_enabled = false;
                                    
                                    isDouble = true;
                                }
                            }
                            if (!isDouble)
                            {
                                // Drag detection measures from this start position, not from the
                                // previous frame's position.
                                m_touchDict.Add(t.fingerId, t.position);

                                m_touchTimeOut.m_tapPosition = t.position;
                                m_touchTimeOut.m_timeOut = 0.5f;
                                m_touchTimeOut.m_enabled = true;

                                MessageTouchStart touchStart = new MessageTouchStart(t.fingerId, t.position);
                            }
                        }
                        
                        break;
                    }
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    {
                        RemoveTouch(t.fingerId);
                        break;
                    }
                    
                case TouchPhase.Moved:
                    {
                        if (!m_dragTouchDict.ContainsKey(t.fingerId))
                        {
                            Vector2 lastTap = Vector2.zero;
                            // A double-tapped finger has no entry here, so its moves are ignored.
                            if (m_touchDict.TryGetValue(t.fingerId, out lastTap))
                            {
                                // Start (100,100), now (100,131): 961 > 900, so this becomes a
                                // drag.
                                if ((t.position - lastTap).sqrMagnitude > 30 * 30)
                                {
                                    m_dragTouchDict.Add(t.fingerId, new List<Vector3>());
                                    // Both entries are seeded with the same point so the first
                                    // delta is zero, and the window always holds two entries for
                                    // the sliding step below.
                                    m_dragTouchDict[t.fingerId].Add(CameraManager.Instance.ScreenPosToPlanePos(t.position));
                                    m_dragTouchDict[t.fingerId].Add(CameraManager.Instance.ScreenPosToPlanePos(t.position));
                                    m_touchDict.Remove(t.fingerId);
                                    
                                    MessageTouchToDrag touchToDrag = new MessageTouchToDrag(t.fingerId);
                                    MessageDragStart mes = new MessageDragStart(t.fingerId, t.position);
                                }
                            }
                        }
                        break;
                    }
            }
        }
        
        // Slides each window: drops the oldest entry and appends the current position. Drags that
        // ended this frame were already removed by RemoveTouch, so only live ones are updated.
        foreach (KeyValuePair<int, List<Vector3>> pair in m_dragTouchDict)
        {
            pair.Value.RemoveAt(0);
            pair.Value.Add(CameraManager.Instance.ScreenPosToPlanePos(GetTouchByID(pair.Key).position));
        }
    }
    
    /// <summary>
    /// Follows the same tap, double-tap and drag logic for the left mouse button, using ID 88 and
    /// the m_bIsDragging flag. The else-if chain means only one of press, hold or release is
    /// handled per frame.
    /// </summary>
    private void MouseUpdate(float deltaTime)
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_previousMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            m_currentMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            bool isDouble = false;

            if (m_touchTimeOut.m_enabled)
            {
                if ((m_touchTimeOut.m_tapPosition - m_currentMousePosition).sqrMagnitude < 30 * 30)
                {
                    MessageTouchDouble touchDouble = new MessageTouchDouble(88, Input.mousePosition);
                    m_touchTimeOut.m_timeOut = 0.0f;
                    m_touchTimeOut.m_enabled = false;
                    isDouble = true;
                }
            }
            if (!isDouble)
            {
                // Dictionary.Add throws on a key that already exists, so any stale mouse entry is
                // removed first.
                if (m_touchDict.ContainsKey(88))
                {
                    m_touchDict.Remove(88);
                }
                // Input.mousePosition is a Vector3; it is stored as a Vector2, which drops z.
                m_touchDict.Add(88, Input.mousePosition);
                m_touchTimeOut.m_tapPosition = m_currentMousePosition;
                m_touchTimeOut.m_timeOut = 0.5f;
                m_touchTimeOut.m_enabled = true;

                MessageTouchStart touchStart = new MessageTouchStart(88, m_previousMousePosition);
            }
        }
        else if (Input.GetMouseButton(0) && !m_bIsDragging)
        {
            m_previousMousePosition = m_currentMousePosition;
            m_currentMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            Vector2 lastTap = Vector2.zero;
            // This fails after a double-click press because no entry was added, so holding a
            // double-click never starts a drag.
            if (m_touchDict.TryGetValue(88, out lastTap))
            {
                if ((m_currentMousePosition - lastTap).sqrMagnitude > 30 * 30)
                {
                    if (m_dragTouchDict.ContainsKey(88))
                    {
                        m_dragTouchDict.Remove(88);
                    }
                    m_dragTouchDict.Add(88, new List<Vector3>());
                    m_dragTouchDict[88].Add(CameraManager.Instance.ScreenPosToPlanePos(m_currentMousePosition));
                    m_dragTouchDict[88].Add(CameraManager.Instance.ScreenPosToPlanePos(m_currentMousePosition));
                    m_touchDict.Remove(88);

                    MessageTouchToDrag touchToDrag = new MessageTouchToDrag(88);
                    MessageDragStart mes = new MessageDragStart(88, m_currentMousePosition);

                    m_bIsDragging = true;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_bIsDragging)
            {
                m_bIsDragging = false;
                
                m_dragTouchDict.Remove(88);
                
                MessageDragStop mes = new MessageDragStop(88);
            }
            else
            {
                Vector2 currentTap = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                m_touchDict.Remove(88);
                if (SceneManager.Instance.m_currentState == SceneManager.SCENESTATE.SCENE_PLAYING)
                {
                    MessageTouchStop touchStop = new MessageTouchStop(88, currentTap);
                }
            }
            
        }
        // Also runs in the frame the drag starts: [p,p] becomes [p,p,p] and then [p,p], so the
        // window stays at two entries.
        if (m_bIsDragging)
        {
            m_previousMousePosition = m_currentMousePosition;
            m_currentMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            m_dragTouchDict[88].Add(CameraManager.Instance.ScreenPosToPlanePos(m_currentMousePosition));
            m_dragTouchDict[88].RemoveAt(0);
        }
    }



    public void DoUpdate(float deltaTime)
    {       
        // The touch pass runs before the countdown, so a tap made this frame loses this frame's
        // delta at once; at 60 fps the 0.5 s window lasts about 30 frames.
        TouchUpdate(deltaTime);
        

        if (m_touchTimeOut.m_enabled)
        {
            m_touchTimeOut.m_timeOut -= deltaTime;
            if (m_touchTimeOut.m_timeOut <= 0)
            {
                m_touchTimeOut.m_enabled = false;
            }
        }
    }
    
    public void Init()
    {
    }
    

    void Awake()
    {
    }
    
    static  InputManager()
    {
        instance = new InputManager();
    }
    
    public void CleanUp()
    {        
    }
    
    private Vector2 m_previousMousePosition;
    private Vector2 m_currentMousePosition;
    private Vector3 m_previousMouseWorldPosition;
    private bool m_bIsDragging;
    
    /// <summary>
    /// Contacts that are still taps, keyed by ID, with the screen position where each began.
    /// </summary>
    Dictionary<int /* Touch ID */, Vector2 /* Screen Coord */> m_touchDict = new Dictionary<int, Vector2>();
    /// <summary>
    /// Contacts that are dragging, each with a two-entry list: [0] is the previous plane position
    /// and [1] the current one.
    /// </summary>
    Dictionary<int /* Touch ID */, List< Vector3 > /* World Coord */> m_dragTouchDict = new Dictionary<int, List<Vector3>>();

    /// <summary>
    /// A value type, so the field is always changed in place through m_touchTimeOut; changing a
    /// copied local would not affect the field.
    /// </summary>
    struct InputTouchTimeOut {
        public Vector2 m_tapPosition;
        public float m_timeOut;
        public bool m_enabled;
        public InputTouchTimeOut( Vector2 tapPos, float timeOut )
        {
            m_tapPosition = tapPos;
            m_timeOut = timeOut;

            // Only a positive timeout enables it, so the initial value (0) starts disabled.
            m_enabled = timeOut > 0;
        }
    };
    InputTouchTimeOut m_touchTimeOut = new InputTouchTimeOut( Vector2.zero, 0.0f );
}
