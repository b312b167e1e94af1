/*
 * Plays a flipbook on a UI Image by swapping in sprites that the sibling
 * ComponentSpritesFromTexture cuts from a sheet. Either LoadSprite overload slices the texture,
 * marks the component initialised, resets timing, and replaces a -1 StartFrame or EndFrame with
 * the sheet's full range. Update does nothing until that has happened. After that, once
 * 1/FrameRate seconds have accumulated, Update advances one frame, either wrapping to StartFrame
 * in Loop mode or holding at EndFrame in any other mode. ResetAnimation rewinds to StartFrame and
 * re-arms the end message.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * This class animates a game object using SpriteSheet(s) -- basically a flipbook that flips at frame rate
 */
 [RequireComponent(typeof(UnityEngine.UI.Image))]
[RequireComponent(typeof(ComponentSpritesFromTexture))]
public class ComponentUISpriteAnimator : ComponentBase
{
    public int PixelWidth;
    public int PixelHeight;
    public int NumOfFrames;
    public int NumOfColumns;
    public float FrameRate;
    public bool m_isInit;

    public ComponentMessages MessageOnEnd;

    // Set StartFrame and End Frame to play a specific portion of the Sprite
    // Set PlayMode to Once to play animation once, Loop to play animation repeatedly
    public int StartFrame = -1;
    public int EndFrame = -1;
    public WrapMode PlayMode = WrapMode.Loop;

    // We cache the current frame 
    private int m_currFrame;
    private float m_elapsedTime;
    private bool m_hasEnded;

    // Use this for initialization
    public void LoadSprite(string texString)
    {
        GetComponent<ComponentSpritesFromTexture>().LoadSprites(texString, PixelWidth, PixelHeight, NumOfColumns, NumOfFrames);
        m_isInit = true;
        m_elapsedTime = 0;
        m_hasEnded = false;

        // This shows the sprite for m_currFrame as it is before StartFrame is applied below, so
        // the range start first appears on the next reset or wrap.
        GetComponent<Image>().sprite = GetComponent<ComponentSpritesFromTexture>().GetSprite(m_currFrame);
        if (StartFrame == -1)
        {
            StartFrame = 0;
        }
        if (EndFrame == -1)
        {
            EndFrame = NumOfFrames - 1;
        }
        m_currFrame = StartFrame;
    }

    public void LoadSprite(Texture2D tex)
    {
        GetComponent<ComponentSpritesFromTexture>().LoadSprites(tex, PixelWidth, PixelHeight, NumOfColumns, NumOfFrames);
    
        m_isInit = true;
        m_elapsedTime = 0;
        m_hasEnded = false;

        
        GetComponent<Image>().sprite = GetComponent<ComponentSpritesFromTexture>().GetSprite(m_currFrame);
        
        if (StartFrame == -1)
        {
            StartFrame = 0;
        }
        if (EndFrame == -1)
        {
            EndFrame = NumOfFrames - 1;
        }
        m_currFrame = StartFrame;
    }
    // Update is called once per frame

    void Update()
    {
        if (m_isInit)
        {
            // At a FrameRate of 10, each frame lasts 0.1 s. The step that advances also zeroes the
            // timer without adding that frame's deltaTime, so playback runs slightly slower than
            // FrameRate.
            if (m_elapsedTime < (1.0f / FrameRate))
            {
                m_elapsedTime += Time.deltaTime;
            }
            else
            {
                m_elapsedTime = 0;
                ++m_currFrame;
                if (m_currFrame > EndFrame)
                {
                    if (PlayMode == WrapMode.Loop)
                    {
                        m_currFrame = StartFrame;
                    }
                    else 
                    {
                        m_currFrame = EndFrame;
                        // The end message is published at most once per run, because m_hasEnded
                        // stays set until ResetAnimation or LoadSprite clears it. A value of NONE
                        // suppresses the message entirely.
                        if (!m_hasEnded && MessageOnEnd != ComponentMessages.NONE)
                        {
                            CompMessenger.Publish(MessageOnEnd);
                        }
                        m_hasEnded = true;
                    }
                }
                GetComponent<Image>().sprite = GetComponent<ComponentSpritesFromTexture>().GetSprite(m_currFrame);
            }
        }
    }

    public void ResetAnimation()
    {
        m_currFrame = StartFrame;
        m_hasEnded = false;
        GetComponent<Image>().sprite = GetComponent<ComponentSpritesFromTexture>().GetSprite(m_currFrame);
    }
}
