/*
 * Runs the in-game scene every frame and records what happens when a level ends. Update first
 * turns the Android back key into a tap on the main-menu, victory-confirm or pause button. It then
 * waits for asset bundles to load before calling Start, and after that advances the number
 * counters, the shield icons, the boss timer, the camera scroll speed and a delayed earth break.
 * StartFastForward and StopFastForward only set a flag, which Update turns into a smooth change of
 * speed. The element buttons are spread out or gathered in by a pair of animation methods. The
 * Process methods turn boss and boss-rush results into save-game changes and rewards, then save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public partial class SceneInGame : SceneMenuHUD {
	// ***********************************************************************
	#region VARIABLES
	// ***********************************************************************

	public delegate void ConfirmationBoxDelegate();
	public delegate void OnNumberCounterEndDelegate();

	/// <summary>
	/// The underlying type is int, so DARK is 0, LIGHTNING is 8 and NONE comes last at 9.
	/// </summary>
	public enum PowerElements : int {
		DARK,
		WATER,
		FIRE,
		WIND,
		EARTH,
		ICE,
		MUD,
		MAGMA,
		LIGHTNING,
		NONE
	} // PowerElements
	#endregion

	// ***********************************************************************
	// Update
	// ***********************************************************************
	/// <summary>
	/// Update this instance.
	/// </summary>
	public override void Update()
	{
		// The back key is read only on Android. Once a press is handled, m_BackButtonPressed is
		// set, and while it stays true further Escape presses are ignored.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown (KeyCode.Escape) && !m_BackButtonPressed) {

				// Presses are ignored while the scene manager is idle or exiting.
				if (SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_IDLE && 
					SceneManager.Instance.m_currentState != SceneManager.SCENESTATE.SCENE_EXITING) {

					// The buttons are tried in order: main menu if it is visible, then victory
					// confirm, otherwise pause. Each one gets its down handler and then its up
					// handler, so it acts as if it were tapped.
					if (guiButtonMainMenu != null && guiButtonMainMenu.activeInHierarchy) {
						GUIButtonDownHandler (guiButtonMainMenu);
						GUIButtonUpHandler (guiButtonMainMenu);
						m_BackButtonPressed = true;
					} else if (victoryConfirmButton != null && victoryConfirmButton.activeInHierarchy) {
						GUIButtonDownHandler (victoryConfirmButton);
						GUIButtonUpHandler (victoryConfirmButton);
						m_BackButtonPressed = true;
					} else {
						GUIButtonDownHandler (guiButtonPause);
						GUIButtonUpHandler (guiButtonPause);
						m_BackButtonPressed = true;
					}
				}
			}
		}

		// The base update runs before the init check, so the base scene keeps updating while
		// bundles are still loading.
		base.Update ();

		// Need some cooldown so player doesn't activate drawing too fast
		if (guiDrawButtonCooldown > 0) {
			// Counts down in seconds. A value that passes below zero is clamped to 0 on the next
			// frame.
			guiDrawButtonCooldown -= Time.deltaTime;
		} else if (guiDrawButtonCooldown < 0) {
			guiDrawButtonCooldown = 0;
		}

		// Start is called from here once the asset bundles have loaded, and the rest of the frame
		// goes on. Until then everything below, including the team manager update, is skipped.
		if (!m_IsInit && DDAssetBundleManager.Instance.HasLoaded) {
			Start ();
		} else if (!m_IsInit) {
			return;
		}

		if (m_roulette != null) {
			m_roulette.DoUpdate (Time.deltaTime);
		}

		// Tab Shake Animation
		if (m_isShaking) {
			// Each time the timer passes TAB_SHAKE_INTERVAL, the tab swaps between x=395 and x=405
			// at y=-125. An x above 400 means it is at 405, so it moves to 395.
			if (m_shakeTimerInterval > TAB_SHAKE_INTERVAL) {
				m_shakeTimerInterval = 0;
				if (guiSideIndicatorTab.GetComponent<RectTransform> ().anchoredPosition.x > 400)
					guiSideIndicatorTab.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (395, -125);
				else
					guiSideIndicatorTab.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (405, -125);
			} else {
				m_shakeTimerInterval += Time.deltaTime;
			}
		}

		// Number Counters
		if (m_counterTexts.Count > 0) {
			// Each counter's Text, parsed as UInt64 with empty read as 0, goes up by half its
			// target per second but at least 1 per frame. With a target of 1000 and deltaTime 0.02
			// the step is 10. With a target of 10 at 60 fps, 0.083 truncates to 0 and Max raises
			// it to 1.
			for (int i = 0; i < m_counterTexts.Count; i++) {
				
				string text = m_counterTexts [i].GetComponent<Text> ().text;
				if (text == string.Empty) {
					text = "0";
				}
				// UInt64.Parse throws on text that is not a plain integer, such as text with
				// thousands separators.
				UInt64 cashOut = UInt64.Parse (text);
				cashOut += Math.Max ((UInt64)1, (UInt64)(m_counterValues [i] / 2f * Time.deltaTime));
				text = cashOut.ToString ();

				m_counterTexts [i].SetText (text);

				// When a counter reaches its target, the text is set to the exact target and any
				// step past it is dropped. The callback runs, and the entry is removed from all
				// three lists at the same index so they stay aligned.
				if (cashOut >= m_counterValues [i]) {
					m_counterTexts [i].SetText (m_counterValues [i].ToString ());
					if (m_counterOnEnd [i] != null) {
						m_counterOnEnd [i] ();
					}
					m_counterTexts.RemoveAt (i);
					m_counterValues.RemoveAt (i);
					m_counterOnEnd.RemoveAt (i);
				}
			}

			// Skipping the victory sequence sets each remaining counter straight to its target and
			// runs its callback.
			if (m_bSkipVictory) {
				for (int i = 0; i < m_counterTexts.Count; i++) {
					m_counterTexts [i].SetText (m_counterValues [i].ToString ());
					if (m_counterOnEnd [i] != null) {
						m_counterOnEnd [i] ();
					}
					m_counterTexts.RemoveAt (i);
					m_counterValues.RemoveAt (i);
					m_counterOnEnd.RemoveAt (i);
				}
			}
		}

		// Game playing
		if (m_bIsGameStarted && !m_bIsPaused && !m_bIsDisabled) {
        	int shield = DarkletTeamManager.Instance.mShield;
			
			// Up to 4 shields are shown as separate icons: with 2, icons 0 and 1 are on and 2 and
			// 3 are off. Above 4, one icon and a count text such as "x7" are shown.
			if (shield <= 4) {
				guiShieldCountTextGob.SetActive (false);
				for (int i = 0; i < 4; i++) {
					if (shield > i) {
						guiShieldIcons [i].SetActive (true);
					} else {
						guiShieldIcons [i].SetActive (false);
					}
				}
			} else {
				guiShieldIcons [0].SetActive (true);
				guiShieldIcons [1].SetActive (false);
				guiShieldIcons [2].SetActive (false);
				guiShieldIcons [3].SetActive (false);
					guiShieldCountTextGob.SetActive (true);
				guiShieldCountText.SetText (string.Format ("x{0}",shield.ToString ()));
			}

			// Boss timer
			if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS) {
				// The boss timer only counts down when the start mode is POWERBOSS.
				m_bossTimer -= Time.deltaTime;
				UpdateBossTimer ();
			}

			// Scrollspeed Handling -------------------------------------------
			if (m_bIsFastForwarding) {
				// The timer runs from 0 to 0.5 s. While the screen is held, speed eases from 8 to
				// 50 along the smoothstep t*t*(3-2t). At 0.25 s, t is 0.5, the eased value is 0.5,
				// and the speed is 29.
				m_fastForwardTimer += Time.deltaTime;
				if (m_fastForwardTimer > 0.5f) {
					m_fastForwardTimer = 0.5f;
					CameraManager.Instance.AutoSpeed = 50f;
				} else {
					float normalizedTime = m_fastForwardTimer / 0.5f;
					CameraManager.Instance.AutoSpeed = Mathf.Lerp (8f, 50f, normalizedTime * normalizedTime * (3.0f - 2.0f * normalizedTime));
				}
			} else {
				// After release the timer falls back and the speed follows linearly. At 0.1 s, t
				// is 0.2, so the speed is 8 + 42*0.2 = 16.4. Below zero the speed settles at 8.
				m_fastForwardTimer -= Time.deltaTime;
				if (m_fastForwardTimer < 0) {
					m_fastForwardTimer = 0;
					CameraManager.Instance.AutoSpeed = 8f;
				} else {
					CameraManager.Instance.AutoSpeed = Mathf.Lerp (8f, 50f, m_fastForwardTimer / 0.5f);
				}
			}
			// ----------------------------------------------------------------

			// Earth Break
			if (m_bIsEarthBreak) {
				// The earth break waits for m_EarthBreakTimer to run out, then fires its effects
				// once and clears the flag.
				if (m_EarthBreakTimer > 0f) {
					m_EarthBreakTimer -= Time.deltaTime;
				} else {
					ActivateEarthBreakEffects ();
					m_bIsEarthBreak = false;
				}
			}
		}

        // Runs every frame after init, even while paused or before the game has started.
        DarkletTeamManager.Instance.Update();
	}

	// ***********************************************************************
	// Power Buttons Animation
	// ***********************************************************************
	// === Activate ===
	/// <summary>
	/// Raises the element button animation event.
	/// </summary>
	private void ActivateElemButtonAnimation() {
		MessageShowElemButtons message = new MessageShowElemButtons (true);

		// Running animations are stopped first so the new fades and moves do not fight with
		// earlier ones.
		guiElementButtonBg.GetComponent<GUILite>().StopAllAnimations();
		guiLabelPowersAvailTitle.GetComponent<GUILite>().StopAllAnimations();
		guiLabelPowersAvail.GetComponent<GUILite>().StopAllAnimations();

		guiElementButtonBg.GetComponent<GUILiteImage>().FadeIn(6.6666665f, 1f, true);
		// When the background fade ends, a rays highlight is created at 0.35 scale. It fades in
		// and pulses through a PingPong fade, and it is placed on the currently selected element
		// button.
		guiElementButtonBg.GetComponent<GUILiteImage>().OnFadeEnd(new GUILite.AnimationEndDelegate(() => {
			// Add highlight
			guiPanelElementHighlight = SceneManager.Instance.CreatePanel("GUI-Panel-ElementHighLight",
				SceneSettings.InGame_DefaultPowerButtonPos,
				"Textures/GUI/InGame/Results/rays_purple_small_sprite",
				6,
				GUIStretchType.SQUARE_RATIO,
				GUIAnchorPoint.MIDDLE_MIDDLE,
				false,
				false);

			guiPanelElementHighlight.transform.localScale = new Vector2(0.35f, 0.35f);
			guiPanelElementHighlight.GetComponent<GUILiteImage>().FadeIn(0.33f, 1f, false);

			// The highlight is placed under the fire button's parent, so the localPosition copied
			// from the selected button lines up with it.
			guiButtonElementFire.transform.parent.gameObject.GetComponent<GUILite> ().AddChild (guiPanelElementHighlight);

			guiPanelElementHighlight.GetComponent<GUILiteImage>().FadeMode = WrapMode.PingPong;
			guiPanelElementHighlight.transform.localPosition = guiButtonElementSelected.transform.localPosition;
		}));

		foreach (GameObject element in elementButtons) {
			element.GetComponent<GUILite>().StopAllAnimations();
			element.GetComponent<GUILiteImage>().FadeIn(6.6666665f, 1f, false);
		}

		// Each button moves from wherever it is to its own slot over 0.15 using linear easing.
		guiButtonElementDark.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_DarkPowerButtonPos, 0.15f, Easing.TYPE.LERP);

		guiButtonElementFire.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_FirePowerButtonPos, 0.15f, Easing.TYPE.LERP);
		
		guiButtonElementWater.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_WaterPowerButtonPos, 0.15f, Easing.TYPE.LERP);
		
		guiButtonElementWind.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_WindPowerButtonPos, 0.15f, Easing.TYPE.LERP);

		guiButtonElementEarth.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_EarthPowerButtonPos, 0.15f, Easing.TYPE.LERP);

		guiButtonElementIce.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_IcePowerButtonPos, 0.15f, Easing.TYPE.LERP);

		guiButtonElementMud.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_MudPowerButtonPos, 0.15f, Easing.TYPE.LERP);

		guiButtonElementMagma.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_MagmaPowerButtonPos, 0.15f, Easing.TYPE.LERP);
	
		guiButtonElementLightning.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_LightningPowerButtonPos, 0.15f, Easing.TYPE.LERP);
	}

	// === Deactivate ===
	/// <summary>
	/// Raises the disable element button animation event.
	/// </summary>
	private void DeactivateElemButtonAnimation() {
		MessageShowElemButtons message = new MessageShowElemButtons (false);
		// Removes the highlight that ActivateElemButtonAnimation created in its fade-end callback.
		Destroy (guiPanelElementHighlight);

		guiElementButtonBg.GetComponent<GUILite>().StopAllAnimations();
		guiLabelPowersAvailTitle.GetComponent<GUILite>().StopAllAnimations();
		guiLabelPowersAvail.GetComponent<GUILite>().StopAllAnimations();

		guiElementButtonBg.GetComponent<GUILiteImage>().FadeOut(6.6666665f, -1f, true);
		// Once the fade-out ends, the panel is turned off and slow motion is switched off. Slow
		// motion was switched on by OnTriggerWarning.
		guiElementButtonBg.GetComponent<GUILitePanel>().OnFadeEnd(new GUILite.AnimationEndDelegate(() => {
			// When FadeOut finish. Turn off the panel
			guiElementButtonBg.SetActive(false);

            UpdateManager.Instance.SetSlowMo(false);

			guiElementButtonBg.GetComponent<GUILitePanel>().OnFadeEnd(new GUILite.AnimationEndDelegate(() => {

			}));
		}));

		foreach (GameObject element in elementButtons) {
			element.GetComponent<GUILite>().StopAllAnimations();
			element.GetComponent<GUILiteImage>().FadeOut(6.6666665f, -1f, false);
			// Every button fades out and slides back to the shared default position, gathering
			// onto one point.
			element.GetComponent<GUILite>().AddAnimation(SceneSettings.InGame_DefaultPowerButtonPos, 0.15f, Easing.TYPE.LERP);
		}
	}

	public GameObject GetElemButton(ComponentSettings.EnumElements elem) {
		// Any element not listed here, such as a value with no button, falls back to the
		// GameObject of guiElementButtonSelect.
		switch (elem) {

		case ComponentSettings.EnumElements.Earth:
			return guiButtonElementEarth;
		case ComponentSettings.EnumElements.Fire:
			return guiButtonElementFire;
		case ComponentSettings.EnumElements.Water:
			return guiButtonElementWater;
		case ComponentSettings.EnumElements.Wind:
			return guiButtonElementWind;

		case ComponentSettings.EnumElements.Dark:
			return guiButtonElementDark;
		case ComponentSettings.EnumElements.Ice:
			return guiButtonElementIce;
		case ComponentSettings.EnumElements.Mud:
			return guiButtonElementMud;
		case ComponentSettings.EnumElements.Magma:
			return guiButtonElementMagma;
		case ComponentSettings.EnumElements.Lightning:
			return guiButtonElementLightning;

		default:
			return guiElementButtonSelect.gameObject;
		}
	}
	// ***********************************************************************
	// FAST FORWARD
	// ***********************************************************************
	/// <summary>
	/// When player touches the screen, speedup scrolling to the boss
	/// </summary>
	private void StartFastForward() {
		// Both start and stop are ignored unless the game is running, unpaused and enabled. Update
		// reads the flag to ramp the camera speed.
		if (m_bIsGameStarted && !m_bIsPaused && !m_bIsDisabled) {
			m_bIsFastForwarding = true;
		}
	}

	/// <summary>
	/// When player touch released, slow down to normal scrollspeed
	/// </summary>
	private void StopFastForward() {
		if (m_bIsGameStarted && !m_bIsPaused && !m_bIsDisabled) {
			m_bIsFastForwarding = false;
		}
	}
		
	// ***********************************************************************
	// Boss Warning Animation
	// ***********************************************************************
	private void OnTriggerWarning(Message e) {
		
		// Shows the boss warning panel and switches on slow motion, which the element-button
		// fade-out later switches off.
		guiPanelBossWarning_Main.SetActive (true);
        UpdateManager.Instance.SetSlowMo(true);
	}

	// ***********************************************************************
	// Game Loss
	// ***********************************************************************
	public override void OnConfirmBox(Message m) {
		// The base handler runs first. The cast throws InvalidCastException if the message is of
		// any other type.
		base.OnConfirmBox(m);

		MessageConfirmBoxConfirm msg = (MessageConfirmBoxConfirm)m;
		switch (msg.ID) {
		case "Close-AddDarkletConfirmation":
			m_bIsGameStarted = false;
			
			// If CurrentLevel is not 3, the tutorial world is reloaded in draw mode at the level
			// after the last one cleared. If it is 3, play goes to the world map.
			if (LevelManager.Instance.CurrentLevel+1 != 4) {
				m_saveGame.CurrWorld = WorldElements.Tutorial;
				LevelManager.Instance.Mode = EditMode.NONE;
				LevelManager.Instance.StartMode = StartModeType.DRAW;
				LevelManager.Instance.CurrentLevel = (int)m_saveGame.LastClearedLevel+1;
				SceneManager.Instance.GoToScene("SceneInGame", true, true);
			} else {
				SceneManager.Instance.GoToScene("SceneWorldMap", true, false);
			}
		break;

		case "QuitEditor":
			new MessageDestroyPointers();
			m_bIsPaused = true;
			SceneManager.Instance.SetSceneSleep(true);
			new MessageGameGUI(GameGUIEvents.GAME_PAUSE);
		break;
		}
	}

	// ***********************************************************************
	// REWARDS CALCULATION
	// ***********************************************************************
	// Process boss reward
	private void ProcessPowerBossVictory() {
		// Each reward entry is a pair: the first value is copied as is and the second is
		// multiplied by the current boss level, so {5, 20} at level 3 becomes {5, 60}.
		int firstKill = m_saveGame.PowerBossLevel[(int)m_saveGame.CurrPowerBossElem];
		List<int[]> rewards = new List<int[]>();
		
		if (firstKill > 10) {
			firstKill = 10;
		}
		
		// First kill reward
		if (m_saveGame.PowerBossTries <= 1) {
			// Tier 0 is added only on the first try.
			foreach (int[] i in PowerBossSettings.BossRewards[(int)m_saveGame.CurrPowerBossElem][0]) {
				int[] reward = new int[2];
				reward[0] = i[0];
				reward[1] = i[1]*m_saveGame.PowerBossLevel[(int)m_saveGame.CurrPowerBossElem];
				rewards.Add(reward);
			}
		}
		
		// Double reward
		if (m_saveGame.PowerBossTries <= 5) {
			// Tier 1 is added on tries 1 to 5, and tier 2 is always added.
			foreach (int[] i in PowerBossSettings.BossRewards[(int)m_saveGame.CurrPowerBossElem][1]) {
				int[] reward = new int[2];
				reward[0] = i[0];
				reward[1] = i[1]*m_saveGame.PowerBossLevel[(int)m_saveGame.CurrPowerBossElem];
				rewards.Add(reward);
			}
		}
		
		// Loot reward
		foreach (int[] i in PowerBossSettings.BossRewards[(int)m_saveGame.CurrPowerBossElem][2]) {
			int[] reward = new int[2];
			reward[0] = i[0];
			reward[1] = i[1]*m_saveGame.PowerBossLevel[(int)m_saveGame.CurrPowerBossElem];
			rewards.Add(reward);
		}

		// The achievement is counted only for a first-try win when the boss level is 5 or less.
		// Its progress index is the level minus 1.
		if (m_saveGame.PowerBossTries == 1 && m_saveGame.PowerBossLevel[(int)m_saveGame.CurrPowerBossElem]-1 <= 4) {
      AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, 20, (int)m_saveGame.PowerBossLevel[(int)m_saveGame.CurrPowerBossElem]-1, 1, false);
		}
		
		// Increment boss level
		if (m_saveGame.PowerBossTries <= 1) {
			// The level goes up only after a first-try win. This happens after the rewards above
			// were scaled by the old level.
			m_saveGame.PowerBossLevel[(int)m_saveGame.CurrPowerBossElem]++;
			m_saveGame.PoweredBossCleared = m_saveGame.CurrPowerBossElem;						
		}

		// The rewards are applied and also kept for the results screen. Tries go back to 1 and the
		// element back to World_Map before the save.
		ItemSettings.ProcessReward(rewards);
		m_saveGame.RewardsToCollect = rewards;
		// Reset it if the boss is killed
		m_saveGame.PowerBossTries = 1;
		m_saveGame.CurrPowerBossElem = WorldElements.World_Map;
		m_saveGame.Save(true);

	}
	
	// Process boss loss
	private void ProcessPowerBossLoss() {
		// Find the boss
		GameObject boss = GameObject.FindGameObjectWithTag ("Boss");
		// Throws NullReferenceException if no object is tagged "Boss".
		ComponentHP hp = boss.GetComponent<ComponentHP> ();
		int resetTime = hp.resetCounter;
		float remainingHP = hp.currentHP;
		float HP = hp.HP;
		int totalResetMax = boss.GetComponent<ComponentBossPhases>().messageOnPhaseReady.Length;
		
		float totalHP = HP * totalResetMax;
		// Remaining HP is counted over all phases. With HP 100, 3 phases, resetCounter 1 and
		// currentHP 40, the total is 300 and the remaining HP is 300 - 200 + 40 = 140, so progress
		// is about 0.47.
		remainingHP = totalHP - HP * (resetTime + 1) + remainingHP;
		// Log only in debug builds
		if (Debug.isDebugBuild) {
      Debug.Log("RemainingHP:" + remainingHP + ", TotalHP:" + totalHP + ", %:" + remainingHP / totalHP);
		}

		// The higher try count narrows the reward tiers in ProcessPowerBossVictory.
		m_saveGame.PowerBossTries++;
		m_saveGame.PowerBossProgress = remainingHP / totalHP;
		m_saveGame.Save(true);
	}
	
	// Process boss rush reward
	private void ProcessBossRushEnd() {
		// Calculate Rewards
		int energyCost = 10;
		
		// Energy cost is 10, or 1 if the bundle has been redeemed.
		if (m_saveGame.IsKingBundleRedeemed) {
			energyCost = 1;
		}
		
		m_saveGame.SpendEnergy(energyCost);
		// Gold is scaled and rounded: 125 * 1.5 = 187.5 becomes 188.
		m_saveGame.AddGold(Mathf.RoundToInt(m_gold * BossRushManager.Instance.GoldMultiplier), false);

		// Boss rewards
		List<int[]> rewards = new List<int[]>();
		// Bosses 1 to BossDefeatCount each give a reward only if the table has one for them and it
		// has not been claimed. The claim flag means each one is paid at most once per save.
		for (int i = 1; i <= BossRushManager.Instance.BossDefeatCount; i++) {
			int[] reward;
			if (ItemSettings.BossRushRewards.TryGetValue(i, out reward)) {
				if (!m_saveGame.IsBossRushRewardClaimed(i)) {
					ItemSettings.ProcessReward(reward, false);
					rewards.Add(reward);
					m_saveGame.SetBossRewardClaimState(i, true);
				}
			}
		}
		// Holds only the rewards newly claimed in this run.
		m_saveGame.RewardsToCollect = rewards;
		
		// Orbs
		for (int i = 0; i < 4; i++) {
			// Indexes 0 to 3 of m_orbs map to the first four ElementOrbs values.
			m_saveGame.AddOrbs ((ItemSettings.ElementOrbs)i, m_orbs [i],false);
		}
		
		// Score
		if (m_finalScore > m_saveGame.BossRushHighScore) {
			m_saveGame.BossRushHighScore = m_finalScore;
			
			if (!UserDataManager.Instance.IsGuest()) {
				if (Debug.isDebugBuild) {
          Debug.Log("Setting Boss Rush score: " + m_finalScore);
				}
				FriendsList.Instance.SetScore(m_finalScore);
			} else {
				if (Debug.isDebugBuild) {
          Debug.Log("Saving local Boss Rush score: " + m_finalScore);
				}
				// Local Save
				m_saveGame.SaveBossRushHighScoreLocal();
			}
			FriendsList.Instance.SortLeaderBoard();
		}
		m_saveGame.Save(true);

	}
		
	// ***********************************************************************
	// ICE BREAK EFFECTS
	// ***********************************************************************
	
	private void ActivateIceBreakEffects( ) {
		// Freezes the enemy and update managers. Nothing in this method unfreezes them.
		EnemyManager.Instance.IsFrozen = true;
		UpdateManager.Instance.IsFrozen = true;

		// The dampened ice damage is scaled by 40 and then floored to two decimals: 1.23456 gives
		// 49.3824, which becomes 49.38.
		float bonusDamage = ComponentDealDamage.CalculateDampenedPower(DarkletTeamManager.Instance.GetTotalDamage(ComponentSettings.EnumElements.Ice));
			bonusDamage *= 40f;
		bonusDamage = Mathf.Floor (bonusDamage * 100) / 100;

		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		foreach(GameObject enemy in enemies) {
			// Both attributes are set before DAMAGE_RECEIVED is published, so the damage and its
			// source are in place when the message goes out.
			GameObjectManager.Instance.SetAttribute<float>(enemy, AttributeKeys.DAMAGE_RECEIVED, bonusDamage);
			GameObjectManager.Instance.SetAttribute<GameObjectType>(enemy, AttributeKeys.DAMAGE_SOURCE, GameObjectType.PROJECTILE_PLAYER_ICE);
			GameObjectManager.Instance.Publish(enemy, ComponentMessages.DAMAGE_RECEIVED);
		}
	}
	
	// ***********************************************************************
	// EARTH BREAK EFFECTS
	// ***********************************************************************
	private void ActivateEarthBreakEffects( ) {
    // Same formula as the ice break but with a factor of 60, and it hits enemies, bosses and
    // nearby obstacles.
    float bonusDamage = ComponentDealDamage.CalculateDampenedPower (DarkletTeamManager.Instance.GetTotalDamage (ComponentSettings.EnumElements.Earth));
    bonusDamage *= 60f;
    bonusDamage = Mathf.Floor (bonusDamage * 100) / 100;
    
    // Enemy
    GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < enemies.Length; i++) {
			GameObjectManager.Instance.SetAttribute<float>(enemies[i], AttributeKeys.DAMAGE_RECEIVED, bonusDamage);
			GameObjectManager.Instance.SetAttribute<GameObjectType>(enemies[i], AttributeKeys.DAMAGE_SOURCE, GameObjectType.PROJECTILE_PLAYER_EARTH);
			GameObjectManager.Instance.Publish(enemies[i], ComponentMessages.DAMAGE_RECEIVED);
		}
		
		// Boss
		GameObject[] bosses = GameObject.FindGameObjectsWithTag("Boss");
		for (int i = 0; i < bosses.Length; i++) {
			GameObjectManager.Instance.SetAttribute<float>(bosses[i], AttributeKeys.DAMAGE_RECEIVED, bonusDamage);
			GameObjectManager.Instance.SetAttribute<GameObjectType>(bosses[i], AttributeKeys.DAMAGE_SOURCE, GameObjectType.PROJECTILE_PLAYER_EARTH);
			GameObjectManager.Instance.Publish(bosses[i], ComponentMessages.DAMAGE_RECEIVED);
		}
		
		// Non-block Obstacles
		Vector3 camPos = CameraManager.Instance.CameraPosition;
		float zoom = CameraManager.Instance.CameraGameObject.orthographicSize;
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("NonBlockingObstacle");
		for (int i = 0; i < blocks.Length; i++) {
			// For an orthographic camera, orthographicSize is half the visible height. Only
			// obstacles strictly inside that vertical band around the camera are hit.
			if (blocks [i].transform.position.y > camPos.y - zoom) {
				if (blocks[i].transform.position.y < (camPos.y + zoom)) {
					GameObjectManager.Instance.SetAttribute<float>(blocks[i], AttributeKeys.DAMAGE_RECEIVED, bonusDamage);
					GameObjectManager.Instance.SetAttribute<GameObjectType>(blocks[i], AttributeKeys.DAMAGE_SOURCE, GameObjectType.PROJECTILE_PLAYER_EARTH);
					GameObjectManager.Instance.Publish(blocks[i], ComponentMessages.DAMAGE_RECEIVED);
				}
			}
		}
		
		// Four ground cracks are placed at fixed offsets around the camera, then the camera
		// shakes.
		GameObject obstacle = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_GROUND_CRACK, false);
		obstacle.transform.position = new Vector3(camPos.x - 40f, camPos.y + 70f);
		obstacle = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_GROUND_CRACK, false);
		obstacle.transform.position = new Vector3(camPos.x - 80, camPos.y - 140f);
		obstacle = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_GROUND_CRACK, false);
		obstacle.transform.position = new Vector3(camPos.x + 80f, camPos.y + 140f);
		obstacle = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_GROUND_CRACK, false);
		obstacle.transform.position = new Vector3(camPos.x + 40f, camPos.y - 70f);
		
		CameraManager.Instance.ShakeCamera(1f);
	}

}
