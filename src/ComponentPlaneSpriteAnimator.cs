/*
 * Steps a ComponentPlaneSpriteRenderer through a run of sprite frames over time. InitAnimator gets
 * the renderer and builds the frame list, either from the renderer's Sprites array or by cutting
 * its Texture into a grid, and then may start playback. DoUpdate is fed a delta time and moves
 * m_currentFrame by one frame each time a full m_durationPerFrame has built up. At the edge of the
 * range it either loops back to startFrame or stops and publishes messageOnEnd. Init keeps a copy
 * of the inspector playback settings, so OnEnable can put them back after the Play overload has
 * changed them.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(ComponentPlaneSpriteRenderer))]
[ExecuteInEditMode]
public class ComponentPlaneSpriteAnimator : ComponentBase {
	/// <summary>
	/// Used when frameRate is zero or negative; 30 gives a frame duration of about 0.0333 s.
	/// </summary>
	protected const float m_DEFAULT_FRAME_RATE = 30f;

	public int totalFrames = 1;
	public int numberOfColumns;
	public float frameRate = 24f;//frame per second
	public WrapMode wrapMode;
	
	public bool playAutomatically;
	public int startFrame = 0;
	public bool randomizeOnReset;
	public bool resetOnPlay = true;
	public bool playInReverse;
	public ComponentMessages messageOnEnd;
	
	// Runtime
	public int numberOfFrames = 1;
	
	private ComponentPlaneSpriteRenderer m_compSpriteRenderer;
	private float m_durationPerFrame;
	private float m_elapsedTime;
	public int m_currentFrame;
	private bool m_bIsActive;
	private bool m_bInit;
	
	/// <summary>
	/// Copies taken in Init; OnEnable writes them back, so values set by Play(...) do not carry
	/// over to the next enable.
	/// </summary>
	private int m_origNumOfFrames;
	private WrapMode m_origwrapMode;
	private float m_origframeRate;
	private int m_origStartFrame;
	private bool m_origRandomReset;//boolean value to enable/disable reset in random 
	private bool m_origResetOnPlay;
	private ComponentMessages m_origMessageEnd;
	
	private List<Sprite> m_spriteList;
	
	public ComponentPlaneSpriteRenderer CompSpriteRenderer
	{
		get
		{
			return m_compSpriteRenderer;
		}
	}
	
	public int CurrentFrame
	{
		get
		{
			return m_currentFrame;
		}
	}
	
	public float ElapsedTime
	{
		get
		{
			return m_elapsedTime;
		}
	}
	
	public bool isActive
	{
		get
		{
			return m_bIsActive;
		}
	}
	
	public bool isInit
	{
		get
		{
			return m_bInit;
		}
	}
	
	// Use this for initialization
	void Start () {
		if (!m_bInit)
		{
			InitAnimator();
		}
	}
	
	public void OnEnable()
	{
		EnableUpdates();
		// The restore only runs once InitAnimator has built the frame list; calling DoUpdate(0) on
		// the renderer refreshes it at once without adding any time.
		if (m_bInit)
		{
			frameRate = m_origframeRate;
			wrapMode = m_origwrapMode;
			numberOfFrames = m_origNumOfFrames;
			startFrame = m_origStartFrame;
			randomizeOnReset = m_origRandomReset;
			messageOnEnd = m_origMessageEnd;
			resetOnPlay = m_origResetOnPlay;
			
			SetDurationPerFrame();
			if (playAutomatically)
			{
				Play();
			}
			// Shows the current frame even when not playing, so the visible sprite matches
			// m_currentFrame after the restore.
			GoToFrame(m_currentFrame);
			CompSpriteRenderer.DoUpdate(0);
		}
	}
	
	public void OnDisable()
	{
		DisableUpdates();
	}
	
	// Use this for initialization
	public override void Init () {
		Family = ComponentFamily.RENDERING;
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
		// store original values, if object
		m_origframeRate = frameRate;
		m_origwrapMode = wrapMode;
		m_origNumOfFrames = numberOfFrames;
		m_origStartFrame = startFrame;
		m_origRandomReset = randomizeOnReset;
		m_origMessageEnd = messageOnEnd;
		m_origResetOnPlay = resetOnPlay;
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	public void InitAnimator()
	{
		m_compSpriteRenderer = GetComponent<ComponentPlaneSpriteRenderer>();
		// The renderer has to be set up first, because LoadSprites reads its Sprites, Texture and
		// pixel rectangle.
		if (!m_compSpriteRenderer.IsInit)
		{
			m_compSpriteRenderer.InitRenderer();
		}
		
		SetDurationPerFrame();
		//	Store all the Sprites in a list from the texture file
		//	So we don't have to calculate them again when we need them
		LoadSprites();
		//
		m_bInit = true;
		
		if (playAutomatically)
		{
			Play();
		}
		GoToFrame(m_currentFrame);
	}
	
	private void LoadSprites()
	{
		// Hand-assigned sprites take priority over cutting the texture, and totalFrames is
		// overwritten with their count; a StartingSprite of 0 or -1 leaves m_currentFrame
		// unchanged.
		if (m_compSpriteRenderer.Sprites.Length > 0)
		{
			m_spriteList = new List<Sprite>(m_compSpriteRenderer.Sprites);
			totalFrames = m_spriteList.Count;
			if (m_compSpriteRenderer.StartingSprite > 0)
			{
				m_currentFrame = m_compSpriteRenderer.StartingSprite;
			}
		}
		else
		{
			m_spriteList = new List<Sprite>();
			
			if (CompSpriteRenderer.Texture == null)
			{
				totalFrames = 0;
				return;
			}
			// Frames are read row by row across numberOfColumns, which must not be zero or the
			// modulo throws. With 4 columns, frame 6 is column 2, row 1, so x = LeftPixelX +
			// 2*PixelWidth and y = height - (BottomPixelY + PixelHeight). This flips the top-down
			// offset into the bottom-up coordinates that Rect uses.
			for (int i = 0; i < totalFrames; ++i)
			{
				int colIndex = i % numberOfColumns;
				int rowIndex = i / numberOfColumns;
				m_spriteList.Add(Sprite.Create(CompSpriteRenderer.Texture,
					new Rect(CompSpriteRenderer.LeftPixelX + colIndex * CompSpriteRenderer.PixelWidth, 
							CompSpriteRenderer.Texture.height - (CompSpriteRenderer.BottomPixelY + rowIndex * CompSpriteRenderer.PixelHeight),
							CompSpriteRenderer.PixelWidth, CompSpriteRenderer.PixelHeight),
					new Vector2(0.5f,0.5f),3,0,SpriteMeshType.FullRect));
			}
		}
	}
	
	/// <summary>
	/// With resetOnPlay, playback restarts from startFrame (or a random frame); without it,
	/// playback resumes from m_currentFrame.
	/// </summary>
	public void Play() {
		if (resetOnPlay)
		{
			Reset();
		}
		m_bIsActive = true;
	}
	
	public void Play(int numberOfFramesValue, WrapMode wrapModeValue, float frameRateValue, int startFrameValue,
					bool randomizeStartFrameValue, bool isReverse = false) {
		numberOfFrames = numberOfFramesValue;
		wrapMode = wrapModeValue;
		frameRate = frameRateValue;
		startFrame = startFrameValue;
		randomizeOnReset = randomizeStartFrameValue;
		playInReverse = isReverse;
		if (isReverse)
		{
			// In reverse, startFrame is moved to the last frame of the range: a start of 10 with 5
			// frames plays 14 down to 10.
			startFrame += numberOfFrames-1;
		}
		
		if (!m_bInit)
		{
			InitAnimator();
		}
		else
		{
			SetDurationPerFrame();
		}
		// ResetAndStop shows the starting frame right away, and Play then only turns playback on.
		ResetAndStop();
		Play();
	}
	
	public void Stop()
	{
		m_bIsActive = false;
	}
	
	public void ResetAndStop()
	{
		Reset();
		GoToFrame(m_currentFrame);
		Stop();
	}
	
	public void Reset()
	{
		m_elapsedTime = 0f;
		if (randomizeOnReset)
		{
			// The upper bound of the int Random.Range is exclusive, so the pick stays within
			// startFrame to startFrame + numberOfFrames - 1, or in reverse within
			// startFrame - numberOfFrames + 1 to startFrame.
			int random = playInReverse
				? Random.Range(startFrame - numberOfFrames + 1, startFrame + 1)
				: Random.Range(startFrame, startFrame + numberOfFrames);
            m_currentFrame = random;
		}
		else
		{
            m_currentFrame = startFrame;
		}
	}
	
	public void GoToFrame(int frame)
	{
		// An empty list is the only case guarded here; any other frame must be a valid index into
		// m_spriteList.
		if (totalFrames == 0)
		{
			return;
		}
		
		GetComponent<SpriteRenderer>().sprite = m_spriteList[frame];
	}
	
	/// <summary>
	/// Only sets the position; the sprite does not change until the next GoToFrame.
	/// </summary>
	public void SetTimeFrame(float elapsedTime, int frame)
	{
		m_currentFrame = frame;
		m_elapsedTime = elapsedTime;
	}
		
	public override void DoUpdate(float deltaTime) {
		if (m_bIsActive && m_compSpriteRenderer != null)
		{
			m_elapsedTime += deltaTime;
			// A single update moves at most one frame and carries over the remainder. At 24 fps
			// (about 0.0417 s), a delta of 0.1 steps once and leaves about 0.0583, so the next
			// update steps again.
			if (m_elapsedTime > m_durationPerFrame)
			{
				m_elapsedTime -= m_durationPerFrame;
				
				if (!playInReverse)
				{
					++m_currentFrame;
					
					// Forward, the frame has to stay below both startFrame + numberOfFrames and
					// totalFrames. With start 2 and 4 frames, playback runs 2..5; on reaching 6,
					// Loop returns to 2, while other modes hold 5, stop and publish.
					if (!(
						 (m_currentFrame < startFrame + numberOfFrames)
						&&
						 (m_currentFrame < totalFrames)
						))
					{
						if (wrapMode == WrapMode.Loop)
						{
							m_currentFrame = startFrame;
						}
						else
						{
							--m_currentFrame;
							Stop();
							CompMessenger.Publish(messageOnEnd);
						}
					}
				}
				else
				{
					--m_currentFrame;
					
					// Reverse covers startFrame - numberOfFrames + 1 up to startFrame. Reaching 0
					// also counts as passing the end, so a non-looping run holds at 1.
					if (!(
						 (m_currentFrame > startFrame - numberOfFrames)
						&&
						 (m_currentFrame > 0)
						))
					{
						if (wrapMode == WrapMode.Loop)
						{
							m_currentFrame = startFrame;
						}
						else
						{
							++m_currentFrame;
							Stop();
							CompMessenger.Publish(messageOnEnd);
						}
					}
				}
                
				GoToFrame(m_currentFrame);
			}
		}
	}

	private void SetDurationPerFrame()
	{
		if (frameRate > 0f)
		{
			// For example, 24 fps gives about 0.0417 s per frame.
			m_durationPerFrame = 1 / frameRate;
		}
		else
		{
			m_durationPerFrame = 1 / m_DEFAULT_FRAME_RATE;
		}
	}
}
