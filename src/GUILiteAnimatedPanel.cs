/*
 * Steps a GUILitePanel through a list of texture names, loading one per frame interval from
 * Update. Init loads the first name through the base Init, copies the list and starts playing.
 * SetControl, Loop, Play, Stop and GoToFrame then change the mode, the playing flag or the current
 * frame between updates, and OnLastFrame holds a single callback for reaching the final frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A panel that shows its textures one after another as frames, at a set number of frames a
/// second: once (PLAY, PLAYTOFRAME), over and over (LOOP), backwards (REVERSE), or not (STOP).
/// </summary>
public class GUILiteAnimatedPanel : GUILitePanel
{
    private List<string> m_frames = new List<string>();
    private float m_secondsPerFrame = 0.1f;
    private int m_currentFrame;
    private float m_frameTimer;
    private bool m_isPlaying;
    private AnimatedPanelControl m_control = AnimatedPanelControl.PLAY;
    private AnimationEndDelegate m_onLastFrame;

    public void Init(string id, Vector2 pos, List<string> frames, int framesPerSecond, int depth, GUIStretchType stretch, GUIAnchorPoint anchor, bool isLoadScreen = false)
    {
        // With an empty list the base gets an empty texture name, and Update never advances.
        Init(id, pos, frames.Count > 0 ? frames[0] : string.Empty, depth, stretch, anchor, false, isLoadScreen);
        m_frames = new List<string>(frames);
        // A rate of 0 or below gives 0 seconds per frame, which Update treats as never advancing;
        // 10 fps gives 0.1 s.
        m_secondsPerFrame = framesPerSecond > 0 ? 1f / framesPerSecond : 0f;
        m_isPlaying = true;
    }

    public void SetControl(AnimatedPanelControl control)
    {
        m_control = control;
        // Only STOP halts; any other control, REVERSE included, resumes from the current frame.
        m_isPlaying = control != AnimatedPanelControl.STOP;
    }

    /// <summary>
    /// Plays the frames over and over from here on.
    /// </summary>
    public void Loop()
    {
        m_control = AnimatedPanelControl.LOOP;
        m_isPlaying = true;
    }

    public void Play()
    {
        m_isPlaying = true;
    }

    public void Stop()
    {
        m_isPlaying = false;
    }

    /// <summary>
    /// Called each time the last frame is reached.
    /// </summary>
    public void OnLastFrame(AnimationEndDelegate onLastFrame)
    {
        m_onLastFrame = onLastFrame;
    }

    public void GoToFrame(int frame)
    {
        if (m_frames.Count == 0)
        {
            return;
        }
        // Out-of-range frames are clamped, so -3 becomes 0 and 99 on a 5-frame list becomes 4. The
        // timer restarts so the new frame gets a full interval.
        m_currentFrame = Mathf.Clamp(frame, 0, m_frames.Count - 1);
        m_frameTimer = 0f;
        LoadTexture(m_frames[m_currentFrame]);
    }

    public override void Update()
    {
        base.Update();
        if (!m_isPlaying || m_frames.Count == 0)
        {
            return;
        }
        m_frameTimer += Time.deltaTime;
        // This catches up after long frames: at 0.1 s per frame, a 0.25 s delta steps twice and
        // keeps 0.05 s.
        while (m_isPlaying && m_frameTimer >= m_secondsPerFrame && m_secondsPerFrame > 0f)
        {
            m_frameTimer -= m_secondsPerFrame;
            if (m_control == AnimatedPanelControl.REVERSE)
            {
                if (m_currentFrame > 0)
                {
                    m_currentFrame--;
                    LoadTexture(m_frames[m_currentFrame]);
                }
                else
                {
                    m_isPlaying = false;
                }
            }
            else if (m_currentFrame + 1 < m_frames.Count)
            {
                m_currentFrame++;
                LoadTexture(m_frames[m_currentFrame]);
                // This fires on stepping onto the last frame, once per pass in LOOP mode. It never
                // fires for a one-frame list, in REVERSE, or after a GoToFrame jump.
                if (m_currentFrame == m_frames.Count - 1 && m_onLastFrame != null)
                {
                    m_onLastFrame();
                }
            }
            else if (m_control == AnimatedPanelControl.LOOP)
            {
                m_currentFrame = 0;
                LoadTexture(m_frames[0]);
            }
            else
            {
                // Any control but REVERSE and LOOP, PLAYTOFRAME included, stops here on the last
                // frame.
                m_isPlaying = false;
            }
        }
    }
}
