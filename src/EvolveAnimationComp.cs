/*
 * Plays an evolve sequence: two darklet portraits, each with a row of rank stars, slide apart and
 * clash, then sparkles and glows build up and a hidden third portrait of the evolved darklet takes
 * their place. Init builds all three portraits and queues the opening tweens. Each later stage is
 * chained through end callbacks on the tweened objects, so a step starts only when the one before
 * it finishes. FinishEvolveAnimation runs last. It whites out the view, hides the animation, shows
 * the close button and opens the evolved darklet's profile in the current inventory scene.
 */
using UnityEngine;

public class EvolveAnimationComp : MonoBehaviour
{
    [SerializeField]
    private GameObject AnimationContainer;
    [SerializeField]
    private GameObject CloseButton;

    [SerializeField]
    private GUILitePanel mAnimationTarget1;
    [SerializeField]
    private GUILitePanel mAnimationTarget2;
    [SerializeField]
    private GameObject evolveSparkles1;
    [SerializeField]
    private GameObject evolveSparkles2;
    [SerializeField]
    private GameObject portraitGlow;
    [SerializeField]
    private GameObject portraitBackGlow;
    [SerializeField]
    private GameObject portraitOverGlow;
    [SerializeField]
    private GameObject portraitBorderGlow;
    [SerializeField]
    private GameObject portraitRays;
    [SerializeField]
    private GameObject portraitWhiteOut;

    public GameObject StarTemplate;

    /// <summary>
    /// Init returns at once and the rest runs from callbacks. Every serialized glow and sparkle
    /// object must be assigned, and the current scene must be a SceneInventory by the time the
    /// chain reaches its end.
    /// </summary>
    public void Init(DarkletInstance evolvingDarklet, DarkletInstance sacrificeDarklet, DarkletInstance evolvedDarklet)
    {
        SingletonBehavior<AudioManager>.Instance.PlayOnce((int)SoundNames.SFX_UI_NEW, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));

        // Both targets are scaled up from 1 to 1.5 before their portraits are attached.
        mAnimationTarget1.AddScaling(1f, 1.5f, 0.01f, Easing.TYPE.LERP);
        GameObject profilePic1 = evolvingDarklet.GetProfile(mAnimationTarget1.transform, Vector2.zero, true, true, false);

        mAnimationTarget2.AddScaling(1f, 1.5f, 0.01f, Easing.TYPE.LERP);
        GameObject profilePic2 = sacrificeDarklet.GetProfile(mAnimationTarget2.transform, Vector2.zero, true, true, false);

        // The evolved portrait is attached to target 1, like the first portrait, so it appears in
        // the same spot when the portraits are swapped. It stays hidden until the glow fade swaps
        // it in.
        GameObject profilePic3 = evolvedDarklet.GetProfile(mAnimationTarget1.transform, Vector2.zero, true, true, false);

        // The rank cast gives a zero-based count, so rank value 0 shows one star. Stars sit 40
        // units apart, centred on x = 0 and 95 units below the portrait centre. Example: three
        // stars start at -40 and land at -40, 0 and 40.
        int numStars = ((int)evolvingDarklet.Rank) + 1;
        Vector2 starPos = new Vector2(-40f * (numStars - 1) * 0.5f, -95f);
        for (int i = 0; i < numStars; i++)
        {
            GameObject star = Instantiate(StarTemplate, profilePic1.transform);
            star.GetComponent<RectTransform>().anchoredPosition = starPos;
            starPos.x += 40f;
        }

        numStars = ((int)sacrificeDarklet.Rank) + 1;
        starPos = new Vector2(-40f * (numStars - 1) * 0.5f, -95f);
        for (int i = 0; i < numStars; i++)
        {
            GameObject star = Instantiate(StarTemplate, profilePic2.transform);
            star.GetComponent<RectTransform>().anchoredPosition = starPos;
            starPos.x += 40f;
        }

        int numStars2 = ((int)evolvedDarklet.Rank) + 1;
        Vector2 starPos2 = new Vector2(-40f * (numStars2 - 1) * 0.5f, -95f);
        for (int i = 0; i < numStars2; i++)
        {
            GameObject star = Instantiate(StarTemplate, profilePic3.transform);
            star.GetComponent<RectTransform>().anchoredPosition = starPos2;
            starPos2.x += 40f;
        }

        profilePic3.SetActive(false);

        // Target 1 moves out to x = -140 and back to 0, then recoils to -10 and returns. Target 2
        // mirrors this to the right, so the two portraits pull apart and then collide.
        mAnimationTarget1.AddAnimation(new Vector2(-140f, 0f), 0.2f, Easing.TYPE.SINERP);
        mAnimationTarget1.AddAnimation(new Vector2(0f, 0f), 0.5f, Easing.TYPE.COSERP);

        mAnimationTarget1.AddAnimation(new Vector2(-0f, 0f), new Vector2(-10, 0f), 0.2f, Easing.TYPE.SINERP);
        mAnimationTarget1.AddAnimation(new Vector2(-10f, 0f), new Vector2(0, 0f), 0.2f, Easing.TYPE.COSERP);

        mAnimationTarget2.AddAnimation(new Vector2(140f, 0f), 0.2f, Easing.TYPE.SINERP);
        mAnimationTarget2.AddAnimation(new Vector2(0f, 0f), 0.5f, Easing.TYPE.COSERP);

        mAnimationTarget2.AddAnimation(new Vector2(-0f, 0f), new Vector2(10, 0f), 0.2f, Easing.TYPE.SINERP);
        mAnimationTarget2.AddAnimation(new Vector2(10f, 0f), new Vector2(0, 0f), 0.2f, Easing.TYPE.COSERP);

        // Both sparkle objects are set up now: they shrink from 2 toward nearly zero and fade in
        // once. They are only activated inside the callbacks below.
        evolveSparkles1.GetComponent<GUILite>().AddScaling(2f, 0.005f, 0.5f, Easing.TYPE.SINERP);
        evolveSparkles1.GetComponent<GUILitePanel>().FadeIn(3f, 1f, false);
        evolveSparkles1.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;

        evolveSparkles2.GetComponent<GUILite>().AddScaling(2f, 0.005f, 0.5f, Easing.TYPE.SINERP);
        evolveSparkles2.GetComponent<GUILitePanel>().FadeIn(3f, 1f, false);
        evolveSparkles2.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;

        // The whole chain hangs off target 2 finishing its last move. Target 1 uses the same four
        // durations, so both targets end together.
        mAnimationTarget2.OnAnimationEnd(() =>
        {
            evolveSparkles1.SetActive(true);

            evolveSparkles1.GetComponent<GUILite>().OnScaleEnd(() =>
            {
                portraitGlow.SetActive(true);
                portraitGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
                portraitGlow.GetComponent<GUILitePanel>().FadeIn(5f, 1f, false);
                // When the front glow has finished fading in, the back glow swells and fades in
                // and out, the front glow fades partly out, and the two source portraits are
                // swapped for the evolved one.
                portraitGlow.GetComponent<GUILitePanel>().OnFadeEnd(() =>
                {
                    portraitBackGlow.SetActive(true);
                    portraitBackGlow.GetComponent<GUILitePanel>().FadeIn(7.5f, 1f, false);
                    portraitBackGlow.GetComponent<GUILitePanel>().AddScaling(1f, 2.8f, 0.1f, Easing.TYPE.LERP);
                    portraitBackGlow.GetComponent<GUILitePanel>().OnFadeEnd(() =>
                    {
                        portraitBackGlow.GetComponent<GUILitePanel>().FadeOut(7.5f, -1f, false);
                        // Clearing the handler stops this same callback from running again when
                        // the fade-out ends.
                        portraitBackGlow.GetComponent<GUILitePanel>().OnFadeEnd(null);
                    });

                    portraitGlow.GetComponent<GUILitePanel>().FadeOut(3f, 0.75f, false);
                    // Clearing the handler here keeps the fade-out from re-running the portrait
                    // swap.
                    portraitGlow.GetComponent<GUILitePanel>().OnFadeEnd(null);

                    profilePic1.SetActive(false);
                    profilePic2.SetActive(false);
                    profilePic3.SetActive(true);
                });

                portraitGlow.GetComponent<GUILite>().AddScaling(1f, 2f, 0.5f, Easing.TYPE.COSERP);

                evolveSparkles2.SetActive(true);

                evolveSparkles2.GetComponent<GUILite>().OnScaleEnd(() =>
                {
                    // A rotation from 0 to 0 changes nothing visible; it works as a timer whose
                    // end callback finishes the sequence.
                    evolveSparkles2.GetComponent<GUILite>().AddRotation(0f, 0f, 1f, Easing.TYPE.LERP);
                    evolveSparkles2.GetComponent<GUILite>().OnRotateEnd(() =>
                    {
                        FinishEvolveAnimation(evolvedDarklet);
                        // The sparkles are destroyed right after the final stage starts, so
                        // nothing later may refer to them.
                        Destroy(evolveSparkles1);
                        Destroy(evolveSparkles2);
                    });
                });
            });
        });
    }

    /// <summary>
    /// Final stage: plays the evolve sound, turns on the over glow and fades in the glow, border
    /// glow and rays. It then grows the glow and rays and whites out the view before handing over
    /// to the inventory profile.
    /// </summary>
    private void FinishEvolveAnimation(DarkletInstance evolvedDarklet)
    {
        SingletonBehavior<AudioManager>.Instance.PlayOnce((int)SoundNames.SFX_UI_EVOLVE, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));

        portraitOverGlow.SetActive(true);
        portraitGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
        portraitGlow.GetComponent<GUILitePanel>().FadeIn(2f, 0.75f, false);

        portraitBorderGlow.SetActive(true);
        portraitBorderGlow.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
        portraitBorderGlow.GetComponent<GUILitePanel>().FadeIn(2f, 0.75f, false);

        portraitRays.SetActive(true);
        portraitRays.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
        portraitRays.GetComponent<GUILitePanel>().FadeIn(2f, 0.75f, false);

        // Once the rays have faded in, the glow and rays scale up, and the white-out fades in over
        // everything.
        portraitRays.GetComponent<GUILitePanel>().OnFadeEnd(() =>
        {
            portraitGlow.GetComponent<GUILitePanel>().AddScaling(1f, 2f, 1f, Easing.TYPE.COSERP);
            portraitRays.GetComponent<GUILitePanel>().AddScaling(1f, 4f, 1f, Easing.TYPE.COSERP);

            portraitWhiteOut.SetActive(true);
            portraitWhiteOut.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
            portraitWhiteOut.GetComponent<GUILitePanel>().FadeIn(2f, 1f, false);

            // While the white-out fully covers the view, the animation container is hidden, the
            // close button is shown and the evolved profile is opened, so the swap is not seen.
            // Only then does the white-out fade away and destroy itself.
            portraitWhiteOut.GetComponent<GUILitePanel>().OnFadeEnd(() =>
            {
                AnimationContainer.SetActive(false);
                CloseButton.SetActive(true);
                // This cast throws InvalidCastException if the current scene is not a
                // SceneInventory.
                SceneInventory inventoryScene = (SceneInventory)SingletonBehavior<SceneManager>.Instance.CurrentScene;
                inventoryScene.CreateDotPointsPanel();
                Destroy(portraitBorderGlow);
                Destroy(portraitGlow);
                Destroy(portraitRays);
                inventoryScene.gameObject.GetComponent<InventorDarkletProfile>().ShowDarkletProfile(evolvedDarklet);
                portraitWhiteOut.GetComponent<GUILitePanel>().FadeOut(2f, 1f, false);
                portraitWhiteOut.GetComponent<GUILitePanel>().OnFadeEnd(() =>
                {
                    Destroy(portraitWhiteOut);
                });
            });
        });
    }
}
