/*
 * Plays a post-level reward sequence. The constructor builds a crystal and a sparkle burst under
 * one container. On boss levels the end of the burst calls SpawnReward; on other levels a 14-tick
 * crystal shake driven by DoUpdate calls it. SpawnReward draws and grants a weighted reward, then
 * bounces the item into place, and when its glow fades ShowReward adds the notification text and a
 * close button and turns on sparkle spawning. The owner must call DoUpdate each frame and pass
 * button events to HandleButtonDown and HandleButtonUp; releasing the close button sends
 * ROULETTE_ENDED and destroys the container and the button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InGameRoulette
{
	/// <summary>
	/// Range of the random distance a sparkle travels; the animation subtracts 50, so the end point
	/// lies 165 to 175 units from the item.
	/// </summary>
	private const float MIN_SPARKLE_DISTANCE = 215.0f;
	private const float MAX_SPARKLE_DISTANCE = 225.0f;
	
	/// <summary>
	/// Sparkle lifetime in seconds; the minimum also sets the crystal base scale in the
	/// constructor.
	/// </summary>
	private const float MIN_SPARKLE_VISIBLE_TIME = 1.5f;
	private const float MAX_SPARKLE_VISIBLE_TIME = 2.0f;
	/// <summary>
	/// Seconds between sparkle spawns, redrawn after each spawn.
	/// </summary>
	private const float MIN_SPARKLE_INTERVAL = 0.5f;
	private const float MAX_SPARKLE_INTERVAL = 0.75f;
	
	/// <summary>
	/// Sparkle spin speed in degrees per second, with the sign picked at random per sparkle; the
	/// maximum is also used as the container's y offset in the constructor.
	/// </summary>
	private const float MIN_SPARKLE_ROTATION = 125.0f;
	private const float MAX_SPARKLE_ROTATION = 200.0f;
	
	/// <summary>
	/// Shake ticks per second, so the shadow shifts once every 0.0625 s.
	/// </summary>
	private const float CRYSTAL_ANIMATION_FPS = 16.0f;
	
	/// <summary>
	/// The shadow copy flips between -10 and +10 on x at each tick.
	/// </summary>
	private const float CRYSTAL_SHADOW_X_OFFSET = 10.0f;
	
	/// <summary>
	/// Ticks before the crystal turns dark and the reward appears; 14 ticks at 16 per second is
	/// about 0.875 s.
	/// </summary>
	private const int CRYSTAL_SHAKE_MAX_COUNT = 14;
	
	// Crystal Model
	private GameObject guiItemContainer			= null;
	private GameObject guiStopButton			= null; // unused
	private GameObject guiCloseButton			= null;
	private GameObject guiCrystalBase			= null;
	private GameObject guiCrystal				= null;
	private GameObject guiCrystalShadowBase		= null;

	/// <summary>
	/// Index 0 is the tower texture, 1 the base texture and 2 the dark texture swapped in after the
	/// shake; for regular stages 0 and 1 are the same asset.
	/// </summary>
	private readonly string[] RegularCrystalAssets = new string[] { "Enemies/Enemy-Common/gob_crystal", "Enemies/Enemy-Common/gob_crystal", "Enemies/Enemy-Common/gob_crystal_dark"};
	private readonly string[] MediumCrystalAssets = new string[] { "Enemies/Enemy-Common/gob_crystal_med", "Enemies/Enemy-Common/gob_crystal_med", "Enemies/Enemy-Common/crystal_dark_2"};
	
	/// <summary>
	/// Dark texture used for every elemental stage, while the normal elemental textures are built
	/// from the element name.
	/// </summary>
	private const string ElementalCrystalDarkTex = "Enemies/Enemy-Common/crystal_dark_3";
	
	// Data
	private List<int[]> m_rouletteItemRef		= null;
	/// <summary>
	/// Each reference entry, and so the chosen reward, reads [resource type, amount, weight], with
	/// weights as whole percentages summed by CalculateRewardProb.
	/// </summary>
	private int[] m_selectedReward				= null;
	
	private GameObject m_rouletteContainer		= null;
	private GameObject m_rewardContainer		= null;
	/// <summary>
	/// Holds the reward item and its glow; CreateSparkle does nothing while this is null, that is,
	/// before SpawnReward.
	/// </summary>
	private GameObject m_selectedItemContainer	= null;
	
	/// <summary>
	/// Parallel lists: entry i of m_sparkleVars belongs to sparkle i and reads [spin degrees per
	/// second, elapsed seconds, visible time, fade-started flag], so both lists must be added to
	/// and removed from together.
	/// </summary>
	private List<GameObject> m_sparkles			= null;
	private List<float[]> m_sparkleVars			= null;

	private Vector3 m_rewardOriginalScale		= Vector3.zero;
	/// <summary>
	/// Set by ShowReward; until then DoUpdate spawns no sparkles.
	/// </summary>
	private bool m_isSparklesSpawning			= false;
	private bool m_isBossLevel					= false;
	/// <summary>
	/// Starts at 0 so the first sparkle appears on the first update after spawning is turned on.
	/// </summary>
	private float m_sparkleInterval				= 0.0f;
	
	/// <summary>
	/// Shake state for non-boss levels; the timer counts down to the next tick.
	/// </summary>
	private bool m_isCrystalAnimating			= false;
	private int m_crystalShakeCount				= 0;
	private float m_crystalAnimationTimer		= 0.0f;
	
	/// <summary>
	/// refList is stored as the same list object, not copied, and must hold at least one entry by
	/// the time a reward is spawned.
	/// </summary>
	public InGameRoulette (List<int[]> refList, bool isBossLevel = false)
	{
		AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_GACHA, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
		
		if (refList != null)
		{
			m_rouletteItemRef = refList;
		}
		
		m_sparkles = new List<GameObject>();
		m_sparkleVars = new List<float[]>();
		
		m_isSparklesSpawning = false;
		
		m_isBossLevel = isBossLevel;
		
		Texture2D crystalTex = null;
		Texture2D crystalBaseTex = null;
		
		// Tutorial is tested alongside Small in the first branch, so a tutorial stage always gets
		// the regular textures whatever its stage type.
		if (ManagerSettings.World_CurrentStageType == StageTypes.Small || ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
		{
			crystalTex = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(RegularCrystalAssets[0]);
			crystalBaseTex = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(RegularCrystalAssets[1]);
		}
		else if (ManagerSettings.World_CurrentStageType == StageTypes.Medium)
		{
			crystalTex = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(MediumCrystalAssets[0]);
			crystalBaseTex = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(MediumCrystalAssets[1]);
		}
		else if (ManagerSettings.World_CurrentStageType == StageTypes.Elemental)
		{
			// Elemental asset paths are built from the element's enum name, with "_back" added for
			// the base.
			var elementStr = "Enemies/Enemy-" + ManagerSettings.World_CurrentElement + "/crystal_" + ManagerSettings.World_CurrentElement;
			crystalTex = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(elementStr);
			crystalBaseTex = DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(elementStr + "_back");
		}
		else
		{
			// Any other stage type gets 0 by 0 textures instead of loaded assets.
			crystalTex = new Texture2D(0, 0);
			crystalBaseTex = new Texture2D(0, 0);
		}
		
		// BASE CONTAINER
		m_rouletteContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-Roulette", new Vector2(0.0f, MAX_SPARKLE_ROTATION), 60, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		// CRYSTAL
    	guiCrystalBase = SceneManager.Instance.CreatePanel(
			"GUI-Panel-CrystalBase",
			new Vector2(0.0f, -36.0f),
			crystalBaseTex,
			1,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		// The hierarchy is container > base > tower > shadow base > shadow tower, so scaling or
		// hiding the base carries the whole crystal with it.
		m_rouletteContainer.GetComponent<GUILite>().AddChild(guiCrystalBase);
		
		guiCrystal = SceneManager.Instance.CreatePanel(
			"GUI-Panel-CrsytalTower",
			new Vector2(0.0f, 0.0f),
			crystalTex,
			1,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		guiCrystalBase.GetComponent<GUILite>().AddChild(guiCrystal);
		
		// The shadow base is a child of the tower drawn at 35% alpha; DoUpdate shifts it sideways
		// each tick to make the shake and hides it once the shake ends.
		guiCrystalShadowBase = SceneManager.Instance.CreatePanel(
			"GUI-Panel-CrystalBaseShadow",
			new Vector2(0.0f, 0.0f),
			crystalBaseTex,
			2,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		guiCrystal.GetComponent<GUILite>().AddChild(guiCrystalShadowBase);
		guiCrystalShadowBase.GetComponent<GUILitePanel>().SetColor(new Color(1.0f, 1.0f, 1.0f, 0.35f));
		
		
		GameObject guiCrystalShadow = SceneManager.Instance.CreatePanel(
			"GUI-Panel-CrystaTowerShadow",
			new Vector2(0.0f, 0.0f),
			crystalTex,
			2,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE);
		guiCrystalShadowBase.GetComponent<GUILite>().AddChild(guiCrystalShadow);
		guiCrystalShadow.GetComponent<GUILitePanel>().SetColor(new Color(1.0f, 1.0f, 1.0f, 0.35f));
		
		// Scales the whole crystal by 1.5.
		guiCrystalBase.transform.localScale = new Vector3(	MIN_SPARKLE_VISIBLE_TIME,
															MIN_SPARKLE_VISIBLE_TIME,
															MIN_SPARKLE_VISIBLE_TIME);
		
		// Boss levels hide the crystal and skip the shake; their reward comes from the burst's
		// scale end below.
		if (m_isBossLevel)
		{
			guiCrystalBase.SetActive(false);
		}
		else
		{
			m_isCrystalAnimating = true;
			m_crystalShakeCount = 0;
			// The first tick comes one period (0.0625 s) after creation.
			m_crystalAnimationTimer = 1.0f / CRYSTAL_ANIMATION_FPS;
		}
		
		// EFFECTS
		GameObject rouletteSparkles = SceneManager.Instance.CreatePanel(
			"GUI-Panel-RouletteSparkles",
			Vector2.zero,
			"Textures/GUI/InGame/Results/sparkles_many",
			2,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			false,
			false);
		m_rouletteContainer.GetComponent<GUILite>().AddChild(rouletteSparkles);
		// The burst shrinks from 2.0 to 0.005 over 0.85 s while fading in; its scale end triggers
		// SpawnReward on boss levels and starts the explosion flash.
		rouletteSparkles.GetComponent<GUILite>().AddScaling(2.0f, 0.005f, 0.85f, Easing.TYPE.SINERP);
		rouletteSparkles.GetComponent<GUILitePanel>().FadeIn(3.0f, 1.0f, false);
		rouletteSparkles.GetComponent<GUILitePanel>().FadeMode = WrapMode.Once;
		rouletteSparkles.GetComponent<GUILitePanel>().OnScaleEnd(() =>
		{
			if (m_isBossLevel)
			{				
				SpawnReward();
			}
			
			GameObject rouletteExplode = SceneManager.Instance.CreatePanel(
				"GUI-Panel-RouletteExplode", Vector2.zero,
				"Textures/GUI/Roulette/roulette_explode",
				10,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE,
				false,
				false);
			
			m_rouletteContainer.GetComponent<GUILite>().AddChild(rouletteExplode);
			// The flash grows from 0 to 1 over 0.1 s and from 1 to 3 over 0.25 s, then fades out
			// when scaling ends.
			rouletteExplode.GetComponent<GUILite>().AddScaling(0.0f, 1.0f, 0.1f, Easing.TYPE.COSERP);
			rouletteExplode.GetComponent<GUILite>().AddScaling(1.0f, 3.0f, 0.25f, Easing.TYPE.SINERP);
			rouletteExplode.GetComponent<GUILite>().OnScaleEnd(() =>
			{
				rouletteExplode.GetComponent<GUILitePanel>().FadeOut(6.7f);
			});
		});
		
		// CONTAINER FOR REWARD ITEM
		guiItemContainer = SceneManager.Instance.CreatePanel(		
			"GUI-Container-RewardItems",
			new Vector2(0.0f, -3.5f),
			"Textures/GUI/Common/common_ui_1x1_transparent",
			2,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			false,
			false);
		
		// SpawnReward attaches the reward under this transparent panel, so it relies on the
		// constructor having created it.
		m_rouletteContainer.GetComponent<GUILite>().AddChild(guiItemContainer);
	}
	
	private void SpawnReward ()
	{
		// Draws and grants the reward first, so m_selectedReward is set before the panels below
		// read it; the grant happens before any animation plays.
		CalculateRewardProb();
		
		// reward item
		m_selectedItemContainer = SceneManager.Instance.CreatePanelContainer("GUI-Container-SelectedItem", Vector2.zero, 1, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		guiItemContainer.GetComponent<GUILite>().AddChild(m_selectedItemContainer);
		
		ResourceType rewardType = (ResourceType)m_selectedReward[0];
		// Column 1, the amount, is passed to the item panel.
		GameObject reward = SceneManager.Instance.CreateItemPanel("GUI-Panel-Reward", Vector2.zero, rewardType, 3, GUIAnchorPoint.MIDDLE_MIDDLE, m_selectedReward[1]);
		m_selectedItemContainer.GetComponent<GUILite>().AddChild(reward);
		
		GameObject selectedItemHighlight = SceneManager.Instance.CreatePanel(
			"GUI-Panel-ItemHightlight",
			new Vector2(0.0f, 0.0f),
			"Textures/GUI/Roulette/roulette_glow",
			10,
			GUIStretchType.SQUARE_RATIO,
			GUIAnchorPoint.MIDDLE_MIDDLE,
			false,
			false);
		m_selectedItemContainer.GetComponent<GUILite>().AddChild(selectedItemHighlight);
		
		// Slight bounce to container
		m_selectedItemContainer.GetComponent<GUILite>().AddAnimation(new Vector2(0.0f, 0.0f), new Vector2(0.0f, 50.0f), 0.2f, Easing.TYPE.SINERP);
		m_selectedItemContainer.GetComponent<GUILite>().AddAnimation(new Vector2(0.0f, 50.0f), new Vector2(0.0f, -325.0f), 0.3f, Easing.TYPE.COSERP);
		m_selectedItemContainer.GetComponent<GUILite>().AddAnimation(new Vector2(0.0f, -325.0f), new Vector2(0.0f, -275.0f), 0.2f, Easing.TYPE.SINERP);
		m_selectedItemContainer.GetComponent<GUILite>().AddAnimation(new Vector2(0.0f, -275.0f), new Vector2(0.0f, -325.0f), 0.2f, Easing.TYPE.COSERP);
		
		// Chain: bounce end, then the glow grows from 1.2 to 2.0 and fades, then ShowReward, so
		// the notification and sparkles wait for all of it.
		m_selectedItemContainer.GetComponent<GUILite>().OnAnimationEnd(() =>
		{
			selectedItemHighlight.GetComponent<GUILite>().AddScaling(new Vector3(1.2f, 1.2f, 1.2f), new Vector3(2.0f, 2.0f, 2.0f), 0.25f, Easing.TYPE.COSERP);
			selectedItemHighlight.GetComponent<GUILite>().FadeOut(4.0f, -1.0f, false);
			selectedItemHighlight.GetComponent<GUILite>().OnFadeEnd(()=>
			{
				ShowReward();
			});
		});
		
		// Scale Animation
		reward.GetComponent<GUILite>().AddScaling(Vector3.one, new Vector3(1.2f, 1.2f, 1.2f), 0.3f, Easing.TYPE.LERP);
		
		// Sparkles
		selectedItemHighlight.GetComponent<GUILite>().AddScaling(Vector3.one, new Vector3(1.2f, 1.2f, 1.2f), 0.3f, Easing.TYPE.LERP);
	}
	
	private void CalculateRewardProb ()
	{
		// Integer Range excludes its maximum, so the draw is 0 to 99. Column 2 weights are summed
		// until the running total exceeds the draw: with weights 50, 30, 20 and a draw of 65, 50 ≤
		// 65 moves on and 80 > 65 stops at index 1, while draws 0 to 49 give index 0. Weights must
		// total at least 100, or a high draw walks past the end of the list.
		int hitPercentage = UnityEngine.Random.Range(0, 100);
		int hitIndex = 0;
		
		float totalProbability = m_rouletteItemRef[0][2];
		
		while (totalProbability <= hitPercentage)
		{
			hitIndex += 1;
			totalProbability += m_rouletteItemRef[hitIndex][2];
		}
		
		m_selectedReward = m_rouletteItemRef[hitIndex];
		
		// Only type and amount go to ProcessReward; the weight is left out.
		int[] rewardType = new int[2] {m_selectedReward[0], m_selectedReward[1]};
		ItemSettings.ProcessReward(rewardType, false);
	}
	
	private void ShowReward ()
	{
		// The dot points panel is built only for an XP darklet reward while the active scene is a
		// SceneMenuHUD, which the cast below requires.
		if (ItemSettings.IsXPDarkletReward(new int[2] {m_selectedReward[0], m_selectedReward[1]}) && SceneManager.Instance.CurrentScene is SceneMenuHUD)
		{
			var itmHUD = (SceneMenuHUD)SceneManager.Instance.CurrentScene;
			itmHUD.CreateDotPointsPanel();
		}
		
		// END: notification
		var notifResourceType = (ResourceType)m_selectedReward[0];
		string notifResourceName = ItemSettings.GetResourceName(notifResourceType);
		
		string topText = SceneText.Localized.InGame_YouHaveReceived;
		// The bottom line joins the amount, the unit counter and the resource name with no
		// separators added.
		string bottomText = (string.Concat( m_selectedReward[1], SceneText.Localized.General_UnitCounter, notifResourceName ));
		
		GameObject topTextGui = SceneManager.Instance.CreateText("GUI-Text-TopNotif", topText, new Rect(0, -225, 450, 110), SceneText.DefaultFont, 28, 30, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		m_rouletteContainer.GetComponent<GUILite>().AddChild(topTextGui);
		
		GameObject bottomTextGui = SceneManager.Instance.CreateText("GUI-Text-BottomNotif", bottomText, new Rect(0, -430, 450, 110), SceneText.DefaultFont, 28, 30, TextAnchor.MiddleCenter, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		m_rouletteContainer.GetComponent<GUILite>().AddChild(bottomTextGui);
		
		// Close Button
		guiCloseButton = SceneManager.Instance.CreateButton("GUI-Button-RouletteClose", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_transparent", 62, GUIStretchType.FILL, GUIAnchorPoint.BOTTOM_LEFT, false);
		
		// Sparkles start only now, after the reward text is shown.
		m_isSparklesSpawning = true;
	}
	
	private void CreateSparkle()
	{
		if (m_selectedItemContainer == null) return;
		
		// The direction comes from a point in a 10 by 10 square, normalized; if both draws were
		// exactly 0 the direction would be zero and the sparkle would not move.
		float xFactor = UnityEngine.Random.Range(-5.0f, 5.0f);
		float yFactor = UnityEngine.Random.Range(-5.0f, 5.0f);
		
		var sparkleDir = new Vector2(xFactor, yFactor).normalized;
		
		// The ceiling of a draw in [0.01, 3.0] is 1, 2 or 3, which picks one of the spark
		// textures.
		int sparkleIndex = Mathf.CeilToInt(UnityEngine.Random.Range(0.01f, 3.0f));
		
		GameObject sparkle = SceneManager.Instance.CreatePanel(
			"GUI-Panel-Sparkle", new Vector2(0.0f, 0.0f), "Textures/GUI/Gacha/Shop/spark" + sparkleIndex,
			2, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);
		
		m_selectedItemContainer.GetComponent<GUILite>().AddChild(sparkle);
		
		sparkle.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		m_sparkles.Add(sparkle);
		
		// Spin speed is 125 to 200 degrees per second, negated when the second draw is
		// non-negative, so the spin direction is random.
		float thisVisibleDegree = UnityEngine.Random.Range(MIN_SPARKLE_ROTATION, MAX_SPARKLE_ROTATION);
		float thisVisiblePositiveVal = UnityEngine.Random.Range(-1.0f, 1.0f);
		if (thisVisiblePositiveVal >= 0.0f)
		{
			thisVisibleDegree *= -1.0f;
		}
		float thisVisibleTime = UnityEngine.Random.Range(MIN_SPARKLE_VISIBLE_TIME, MAX_SPARKLE_VISIBLE_TIME);
		
		float sparkleDist = UnityEngine.Random.Range(MIN_SPARKLE_DISTANCE, MAX_SPARKLE_DISTANCE);
		// Moves outward 165 to 175 units over the visible time; the end of this animation removes
		// the sparkle.
		sparkle.GetComponent<GUILite>().AddAnimation(sparkleDir * (sparkleDist - 50), thisVisibleTime, Easing.TYPE.LERP);
		
		float[] thisSparkleVars = new float[]{thisVisibleDegree, 0.0f, thisVisibleTime, 0.0f};
		m_sparkleVars.Add(thisSparkleVars);
		
		// The vars entry is removed by the sparkle's index before the sparkle itself, keeping both
		// lists aligned; the Contains check skips the removal if the sparkle is no longer listed.
		sparkle.GetComponent<GUILite>().OnAnimationEnd(() =>
      	{
      	    // check if the lists contain
      	    if(m_sparkles.Contains(sparkle))
      	    {
      	        m_sparkleVars.RemoveAt(m_sparkles.IndexOf(sparkle));
      	        m_sparkles.Remove(sparkle);
      	    }
      	    UnityEngine.Object.Destroy(sparkle);
      	});
	}
	
	/// <summary>
	/// Returns true only for the roulette close button so the caller can stop routing the event; it
	/// only plays the press sound.
	/// </summary>
	public bool HandleButtonDown(GameObject obj)
	{
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-RouletteClose":
			AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			return true;
		default:
			return false;
		}
	}
	
	public bool HandleButtonUp(GameObject obj)
	{
		switch (obj.GetComponent<GUILiteButton>().ID)
		{
		case "GUI-Button-RouletteClose":
			// Notifies listeners that the roulette ended, then destroys the close button and the
			// container holding the crystal, reward and sparkles.
			new MessageGameGUI(GameGUIEvents.ROULETTE_ENDED);
			// mark end roulette for inGuiManager
			UnityEngine.Object.Destroy(guiCloseButton);
			UnityEngine.Object.Destroy(m_rouletteContainer);
			return true;
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Spins each listed sparkle and adds to its elapsed time until it passes half the visible
	/// time, then starts a fade whose argument is 1 over the remaining time: a visible time of 2.0
	/// s and elapsed 1.01 s gives 1/0.99, about 1.01. The flag in slot 3 makes the fade start only
	/// once.
	/// </summary>
	public void DoUpdate (float deltaTime)
	{
		for (int i = 0; i < m_sparkles.Count; ++i)
		{
			var theSparkle = m_sparkles[i];
			
			// A null sparkle ends the whole call for this frame, so spawning and the crystal shake
			// below also wait a frame.
			if (theSparkle == null)
			{
				// Sparkle already destroyed, wait til list to update
				return;
			}
			
			theSparkle.transform.Rotate(0.0f, 0.0f, deltaTime * m_sparkleVars[i][0]);
			
			// IF SPARK ROTATION TIME < DEFINED VISIBLE TIME
			if (m_sparkleVars[i][3] == 0.0f)
			{
				// IF SPARK ROTATION TIME < DEFINED VISIBLE TIME/2, INCREMENT ACCORDINGLY
				if (m_sparkleVars[i][1] <= (m_sparkleVars[i][2] / 2.0f))
				{
					m_sparkleVars[i][1] += deltaTime;
				}
				else
				{
					theSparkle.GetComponent<GUILiteImage>().FadeOut(1.0f / (m_sparkleVars[i][2] - m_sparkleVars[i][1]));
					m_sparkleVars[i][3] = 1.0f;
				}
			}
		}
		
		if (m_isSparklesSpawning)
		{
			if (m_sparkleInterval <= 0.0f)
			{
				m_sparkleInterval = UnityEngine.Random.Range(MIN_SPARKLE_INTERVAL, MAX_SPARKLE_INTERVAL);
				CreateSparkle();
			}
			else
			{
				// Counts down with Time.deltaTime rather than the deltaTime argument.
				m_sparkleInterval -= Time.deltaTime;
			}
		}
		
		if (m_isCrystalAnimating)
		{
			// only animate 14 frames
			if (m_crystalShakeCount == CRYSTAL_SHAKE_MAX_COUNT)
			{
				string crystalTexName = string.Empty;

				if(ManagerSettings.World_CurrentStageType == StageTypes.Small || ManagerSettings.World_CurrentElement == WorldElements.Tutorial)
				{
					crystalTexName = RegularCrystalAssets[2];
				}
				else if(ManagerSettings.World_CurrentStageType == StageTypes.Medium)
				{
					crystalTexName = MediumCrystalAssets[2];
				}
				else if(ManagerSettings.World_CurrentStageType == StageTypes.Elemental)
				{
					crystalTexName = ElementalCrystalDarkTex;
				}

				guiCrystal.GetComponent<GUILitePanel>().LoadTexture(DDAssetBundleManager.Instance.LoadAssetFromBundle<Texture2D>(crystalTexName));
				
				SpawnReward();
				guiCrystalShadowBase.SetActive(false);
				
				m_isCrystalAnimating = false;
			}
			else
			{
				m_crystalAnimationTimer -= Time.deltaTime;
				// Adding the period back instead of resetting keeps the overshoot, so ticks stay
				// at 16 per second.
				if (m_crystalAnimationTimer < 0.0f)
				{
					m_crystalShakeCount++;
					m_crystalAnimationTimer += 1.0f / CRYSTAL_ANIMATION_FPS;
					
					// The shadow starts at x = 0, so the first tick moves it to +10, and after
					// that it alternates between -10 and +10.
					if (guiCrystalShadowBase.transform.localPosition.x > 0)
					{
						guiCrystalShadowBase.transform.localPosition = new Vector3(-CRYSTAL_SHADOW_X_OFFSET, 0.0f, 0.0f);
					}
					else
					{
						guiCrystalShadowBase.transform.localPosition = new Vector3(CRYSTAL_SHADOW_X_OFFSET, 0.0f, 0.0f);
					}
				}
			}
		}
	}
}
