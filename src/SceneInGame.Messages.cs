/*
 * Turns game messages into HUD changes for the in-game scene, and filters button presses before
 * the scene's own handling. OnGameMessage drives the level flow through shared flags: GAME_START
 * sets m_bIsGameStarted, GAME_VICTORY creates m_roulette, ROULETTE_ENDED clears it and saves, and
 * GAME_DEFEAT picks a result panel once a fade ends. The dark-power, score, object and spawn
 * handlers keep the charger bar, score text, boss-rush friend tab, boss name, life indicators and
 * HP bar up to date. Some messages are built with a bare `new` and never stored. OnEnemySpawned
 * raises HP_CHANGED this way so that OnMessageWithObject fills the boss bar.
 */
using System;
using UnityEngine;

public partial class SceneInGame : SceneMenuHUD
{
    /* ================== FUNCTIONS ================== */
    #region MESSAGING

    public void OnGameMessage(Message m)
    {
		// The cast throws if any other message type reaches this handler, so it must only be
		// registered for MessageGameGUI.
		MessageGameGUI message = (MessageGameGUI)m;
		switch (message.GameEvent)
		{
		case GameGUIEvents.DIALOGUE_LEVELSTART_ENDED:
			// While boss rush skips ahead, the draw button is left as it is and the pointer flag
			// stays unset.
			if (!BossRushManager.Instance.IsSkipping)
			{
				// This flag gates the tutorial pointer clearing in the GAME_DRAW_STOP and
				// GAME_PAUSE cases below.
				m_isDrawPointerReady = true;
				if (guiButtonDraw != null)
				{
					guiButtonDraw.GetComponent<GUILiteButton>().Enable(false);
					guiButtonDraw.GetComponent<GUILiteButton>().SetTutorialPointer(false);
				}
			}
			break;
		// Undoes UI_DRAW_START: normal speed, the normal pen texture, and both draw panels hidden.
		// The same trace sound plays on start and on stop.
		case GameGUIEvents.UI_DRAW_STOP:
            UpdateManager.Instance.SetSlowMo(false);
			guiButtonDraw.GetComponent<GUILiteButton>().LoadTexture("Textures/HUD/hud_pen_normal", false);
            guiPanelDrawEffect.SetActive(false);
            guiPanelDrawWhiteOut.SetActive(false);
			AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_DRAW_TRACE, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			break;
		case GameGUIEvents.UI_DRAW_START:
			// Only the start is blocked by UI_DISABLE. A stop is always handled, so slow motion
			// can still be turned off while disabled.
			if (!m_bIsDisabled)
			{
                UpdateManager.Instance.SetSlowMo(true);
				guiButtonDraw.GetComponent<GUILiteButton>().LoadTexture("Textures/HUD/hud_pen_pressed", false);
                guiPanelDrawEffect.SetActive(true);
                guiPanelDrawWhiteOut.SetActive(true);
                // Raises GAME_DRAW_START, which this method handles further down by destroying
                // pointers and, on tutorial level 2, showing the draw tutorial.
                new MessageGameGUI(GameGUIEvents.GAME_DRAW_START);
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_DRAW_TRACE, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
			}
			break;
		case GameGUIEvents.GAME_START:
			// Games can only START in Normal Mode
			if (LevelManager.Instance.Mode != EditMode.NONE)
			{
				break;
			}

			// Cleared again on victory and defeat. While it is false, the draw tutorial and
			// pointer cases below can act.
			m_bIsGameStarted = true;

            // The draw button is enabled everywhere except tutorial level 1 or lower. For example,
            // Tutorial level 1 skips this step, while Tutorial level 2 or any other world enables
            // it.
            if (ManagerSettings.World_CurrentElement != WorldElements.Tutorial || LevelManager.Instance.CurrentLevel > 1)
			{
				guiButtonDraw.GetComponent<GUILiteButton>().Enable(false);
			}

            guiButtonPause.GetComponent<GUILiteButton>().Enable(false);

			// Hides the looping draw tutorial that GAME_DRAW_START shows on tutorial level 2
			// before play begins.
			if (ManagerSettings.World_CurrentElement == WorldElements.Tutorial && LevelManager.Instance.CurrentLevel == 2)
			{
				guiPanelTutorialOverlay.SetActive(false);
				guiPanelTutorial1_Draw.SetActive(false);
			}

			break;

		case GameGUIEvents.DBURST_START:
		{
			m_dBurstUsed = true;
			// While m_bIsDBreak is true, OnDPowerUpdate will not re-enable the power button.
			// DBURST_STOP clears the flag.
			m_bIsDBreak = true;

			if (CurrElement == ComponentSettings.EnumElements.Ice)
			{
				guiIceBreakOverlay.SetActive(true);
				// The empty fade-end callback leaves the overlay visible. It is hidden only by the
				// fade-out in DBURST_STOP.
				guiIceBreakOverlay.GetComponent<GUILitePanel>().FadeIn(2.0f, 1.0f);
				guiIceBreakOverlay.GetComponent<GUILite>().OnFadeEnd(() => {});

				ActivateIceBreakEffects();
			}
			else if (CurrElement == ComponentSettings.EnumElements.Earth)
			{
				// Only arms the earth-break countdown; nothing here counts it down.
				m_EarthBreakTimer = m_EarthBreakDelay;
				m_bIsEarthBreak = true;
			}

            // Element switching is locked for the length of the break and unlocked in DBURST_STOP.
            guiElementButtonSelect.Disable();

			AchievementsManager.Instance.IncrementAchievementProgress(AchievementTypes.ACHIEVEMENTS, AchievementSettings.Achieve_Break, 1, false);
		}
		break;

		case GameGUIEvents.DBURST_STOP:
		{
			// m_dPowerTemp holds the last DarkPower reported by OnDPowerUpdate. At 100 or more
			// another burst is stored, so the button is enabled again.
			m_bIsDBreak = false;
			// if button were full dont disable it
			if (m_dPowerTemp >= 100f)
			{
				guiButtonDPower.Enable(false);
			}
			
			guiPanelChargerPressed.SetActive(false);
            guiPanelPowerEffect.SetActive(false);
			// The fade-out runs only if the Ice case showed the overlay. Its callback deactivates
			// the overlay once the fade finishes.
			if (guiIceBreakOverlay != null && guiIceBreakOverlay.activeInHierarchy)
			{
				guiIceBreakOverlay.GetComponent<GUILitePanel>().FadeOut(2.0f);
				guiIceBreakOverlay.GetComponent<GUILite>().OnFadeEnd(() => {guiIceBreakOverlay.SetActive(false);});
			}
			
			guiElementButtonSelect.Enable();
		}
		break;

		case GameGUIEvents.UI_DISABLE:
			
			// Blocks UI_DRAW_START and every button-specific branch in GUIButtonDownHandler until
			// UI_ENABLE arrives.
			m_bIsDisabled = true;
			break;

		case GameGUIEvents.UI_ENABLE:
			
			m_bIsDisabled = false;
			break;

		case GameGUIEvents.GAME_VICTORY:

			m_bIsGameStarted = false;

			guiPanelPowerEffect.SetActive(false);

            // stop showing dpower effect
            guiPanelChargerPressed.SetActive(false);

            // deactivate button
            if (guiElementButtonBg != null && guiElementButtonBg.activeSelf == true)
            {
                DeactivateElemButtonAnimation();
            }
			
            // Shown at once, with no fade. On a tutorial first clear, ROULETTE_ENDED hides it
            // again.
            guiPanelBlackOverlay.SetActive(true);

			// Branches are tested in order. Power boss results come first. Daily dungeon and
			// tutorial level 3 get no roulette. Other tutorial levels use the Tutorial reward with
			// StageTypes.None. Every other stage uses the current world and stage type, and the
			// second argument is true only on boss stages.
			if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
			{
				ShowPBossVictory();
				ProcessPowerBossVictory();
			}
			else if (LevelManager.Instance.StartMode == StartModeType.DAILY_DUNGEON ||
				(m_saveGame.CurrWorld == WorldElements.Tutorial && LevelManager.Instance.CurrentLevel == 3))
			{
				// Set this message to prevent the roulette, since we didn't earn an item
				// after clearing this stage
				new MessageGameGUI(GameGUIEvents.ROULETTE_ENDED);
			}
			else if (m_saveGame.CurrWorld == WorldElements.Tutorial)
			{
				m_roulette = new InGameRoulette(ItemSettings.GetStoryStageReward(LevelManager.Instance.CurrentLevel, StageTypes.None, WorldElements.Tutorial), false);
			}
			else
			{
				m_roulette = new InGameRoulette(ItemSettings.GetStoryStageReward(LevelManager.Instance.CurrentLevel, ManagerSettings.World_CurrentStageType, m_saveGame.CurrWorld), 
					ManagerSettings.World_CurrentStageType == StageTypes.Boss);
			}
			
			// Victory and defeat both resolve stacked achievements as soon as the message arrives.
			AchievementsManager.Instance.ResolveStackedAchievements();

			break;

		case GameGUIEvents.ROULETTE_ENDED:

			// With m_roulette null, GUIButtonDownHandler stops routing presses to the roulette.
			m_roulette = null;

			// While the tutorial is unfinished, a first-clear reward keeps the player in the scene
			// with the overlay hidden. Otherwise the level is saved and the scene is left.
			if (!m_saveGame.TutorialComplete && m_saveGame.CurrWorld == WorldElements.Tutorial)
			{
				if (m_saveGame.HasFirstClearReward)
				{
					guiPanelBlackOverlay.SetActive(false);
					SaveLevelData();
				}
				else
				{
					SaveLevelData();

					m_bIsGameStarted = false;

					// TutorialComplete was false at the check above, so the lobby is chosen only
					// if SaveLevelData set it.
					if (m_saveGame.TutorialComplete) { SceneManager.Instance.GoToScene("SceneLobby"); }
					else { SceneManager.Instance.GoToScene("SceneWorldMap"); }
				}
			}
			else
			{
				// Every non-tutorial or completed-tutorial victory saves and then shows the main
				// victory panel.
				SaveLevelData();
				ShowVictoryMainPanel();
			}

			break;

		case GameGUIEvents.GAME_DEFEAT:
			m_bIsGameStarted = false;

			guiPanelPowerEffect.SetActive(false);

			// stop showing dpower effect
            guiPanelChargerPressed.SetActive(false);

            guiPanelBlackOverlay.SetActive(true);
			// The result panel is picked only after the one-second fade-in. Boss rush treats a
			// defeat as its run end and shows the victory panel.
			guiPanelBlackOverlay.GetComponent<GUILitePanel>().FadeIn(1.0f);
			guiPanelBlackOverlay.GetComponent<GUILite>().OnFadeEnd(delegate
			{
				if (LevelManager.Instance.StartMode == StartModeType.POWERBOSS)
				{
					ProcessPowerBossLoss();
					ShowPBossDefeatPanel();
					guiPanelBlackOverlay.SetActive(false);
				}
				else if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH)
				{
					ShowVictoryMainPanel();
					ProcessBossRushEnd();
					guiPanelBlackOverlay.SetActive(false);
				}
				else
				{
					ShowDefeatPanel();
					guiPanelBlackOverlay.SetActive(false);
				}
			});

			// This runs immediately, before the fade callback fires.
			AchievementsManager.Instance.ResolveStackedAchievements();

			break;
		
		case GameGUIEvents.UI_CLEAR:

			// Hides both power effects without touching any flags.
			guiPanelPowerEffect.SetActive(false);

            // stops showing dpower effect on charger
            guiPanelChargerPressed.SetActive(false);

			break;

        case GameGUIEvents.GAME_DRAW_START:
			// Pointers are destroyed on every draw start, tutorial or not.
			new MessageDestroyPointers();
			// Only before GAME_START on tutorial level 2. The draw tutorial loops until GAME_START
			// hides it or GAME_PAUSE stops it.
			if (!m_bIsGameStarted && ManagerSettings.World_CurrentElement == WorldElements.Tutorial && LevelManager.Instance.CurrentLevel == 2)
			{
				// init draw tutorial
				guiPanelTutorialOverlay.SetActive(true);
				guiPanelTutorial1_Draw.SetActive(true);
				guiPanelTutorial1_Draw.GetComponent<GUILiteAnimatedPanel>().SetControl(AnimatedPanelControl.LOOP);

			}
			break;

        case GameGUIEvents.GAME_DRAW_STOP:
			// The pointer is cleared only after the level-start dialogue has ended and before play
			// has started.
			if (!m_bIsGameStarted && m_isDrawPointerReady)
			{
				guiButtonDraw.GetComponent<GUILiteButton>().SetTutorialPointer(false);
			}
			break;

        case GameGUIEvents.GAME_PAUSE:
			// Pausing cancels any fast-forward begun by the FastForward button and sets camera
			// AutoSpeed to 8.
			m_bIsFastForwarding = false;
			m_fastForwardTimer = 0.0f;
			CameraManager.Instance.AutoSpeed = 8.0f;
			if (!m_bIsGameStarted && m_isDrawPointerReady)
			{
				guiButtonDraw.GetComponent<GUILiteButton>().SetTutorialPointer(false);
				guiButtonDraw.GetComponent<GUILiteButton>().SetTutorialPointerPlaying(false);
			}
			// The animation is stopped rather than hidden, so GAME_UNPAUSE can loop it again.
			if (guiPanelTutorial1_Draw != null && guiPanelTutorial1_Draw.activeSelf)
			{
				guiPanelTutorial1_Draw.GetComponent<GUILiteAnimatedPanel>().Stop();
			}
			break;

		case GameGUIEvents.GAME_UNPAUSE:
			// Unlike pause, resuming restarts the pointer animation without checking the
			// game-started or pointer-ready flags.
			guiButtonDraw.GetComponent<GUILiteButton>().SetTutorialPointerPlaying(true);
			if (guiPanelTutorial1_Draw != null && guiPanelTutorial1_Draw.activeSelf)
			{
				guiPanelTutorial1_Draw.GetComponent<GUILiteAnimatedPanel>().SetControl(AnimatedPanelControl.LOOP);
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Places the multiplier text at a charger's screen position. Only y is divided by XScale, and
	/// x is clamped to [150, width - 150]. With width 1280, x 1200 becomes 1130 and x 40 becomes
	/// 150.
	/// </summary>
	public void OnChargerFullClear(Message m)
	{
		MessageChargerFullClear message = (MessageChargerFullClear)m;
        
		Vector2 newMultiplierPosition;
		newMultiplierPosition = CameraManager.Instance.PlanePosToScreenPos(message.Position);
		newMultiplierPosition.y /= SceneManager.Instance.XScale;
		
		if (newMultiplierPosition.x > Screen.width - 150f)
			newMultiplierPosition.x = Screen.width - 150f;
		
		if (newMultiplierPosition.x < 150f)
			newMultiplierPosition.x = 150f;
		
		CreateMultiplierText(newMultiplierPosition);
	}

	/// <summary>
	/// Each 100 points of DarkPower is one stored burst, and the remainder drives the charger bar.
	/// For DarkPower 250: the button is enabled unless a break is running, BREAKREADY fires, the
	/// bar is at 0.5, and m_dBurst is 2.
	/// </summary>
	public void OnDPowerUpdate(Message m)
	{
		MessageDarkPowerUpdate message = (MessageDarkPowerUpdate)m;

        if(message.DarkPower >= 100.0f)
        {
            if(m_bIsDBreak == false)
                guiButtonDPower.Enable(false);

            new MessageDialogueTrigger("BREAKREADY");            
        }
        else
        {
            guiButtonDPower.Disable(false);
        }

        // At exact multiples of 100 the bar resets. 300 gives a fill of 0.0 while m_dBurst is 3.
        m_chargerBarScale = (message.DarkPower % 100.0f) / 100.0f;

        // Saves the count from before this update. m_prevDBurst is later set to it, so it trails
        // one update behind.
        int tempCounter = m_dBurst;

        m_dBurst = Mathf.FloorToInt(message.DarkPower  / 100.0f);

        // The break UI update and animation run when the new count is higher than m_prevDBurst.
        if(m_dBurst > m_prevDBurst)
        {
            UpdateDarknessBreak();
            DarknessBreakAnimation();        
        }

        m_prevDBurst = tempCounter;

        // On an exact multiple of 100, m_prevDBurst takes the new count rather than the earlier
        // one.
        if(message.DarkPower%100.0f == 0.0f)
            m_prevDBurst = m_dBurst;
        
        guiPanelChargerProgressMask.fillAmount = m_chargerBarScale;

        // temp teger
        m_dPowerTemp = message.DarkPower;

		// The rest runs only when NoOfChargers is zero or below. It then shows the burst as
		// active: button disabled, pressed and power effects shown.
		if (message.NoOfChargers > 0)        
			return;
        
        UpdateDarknessBreak();
        
        guiButtonDPower.Disable(false);
        guiPanelChargerPressed.SetActive(true);
        guiPanelPowerEffect.SetActive(true);
	}

    /// <summary>
    /// Shows the score, scaled past one million, and in boss rush moves the friend tab as friends
    /// are overtaken.
    /// </summary>
    private void OnScoreUpdate(Message m)
    {        
        MessageScoreUpdate message = (MessageScoreUpdate)m;

        string scoreText = string.Empty;

        // Thresholds are checked from the largest down. For example, 2,345,678 becomes "2.346" in
        // the million format, while 999,999 is shown as plain digits.
        if(message.ScorePoints >= 1000000000000) // 1 TN
        {
            double scoreTrillion = ((double) message.ScorePoints / 1000000000000);
            scoreText = string.Format(SceneText.Localized.InGame_ScoreDisplayTrillion, scoreTrillion.ToString("0.000"));
        }
        else if(message.ScorePoints >= 1000000000) // 1 BN
        {
            double scoreBillion = ((double) message.ScorePoints / 1000000000);
            scoreText = string.Format(SceneText.Localized.InGame_ScoreDisplayBillion, scoreBillion.ToString("0.000"));
        }
        else if (message.ScorePoints >= 1000000) // 1 M
        {
            double scoreMillion = ((double)message.ScorePoints / 1000000);
            scoreText = string.Format(SceneText.Localized.InGame_ScoreDisplayMillion, scoreMillion.ToString("0.000"));
        }
        else
        {
            scoreText = message.ScorePoints.ToString();
        }

        guiTextScorePoints.SetText(scoreText);

        // The multiplier value is appended directly to the localized label.
        guiTextScoreMultiplier.SetText(SceneText.Localized.InGame_Multiplier + message.ScoreMultiplier);

        m_scoreMultiplierTemp = message.ScoreMultiplier;

		// m_finalScore is compared against the next friend's score below.
		m_finalScore = message.ScorePoints;

		if (LevelManager.Instance.StartMode == StartModeType.BOSSRUSH && m_friendsIndicatorLoaded)
		{
			// If we're at the top of the list
			if (m_nextHighestFriendRank == -1)
			{
				UpdateSideTab ();
			}
			else if (m_finalScore > m_nextHighestScore)
			{
				// m_nextHighestFriendRank indexes the next entry to take, moving toward index 0.
				// For example, with score 5000 and next score 4000, an entry of 4500 is taken,
				// then one of 6000, which stops the loop. The loop also stops when the rank
				// reaches -1.
				while (m_finalScore > m_nextHighestScore && m_nextHighestFriendRank != -1)
				{
					m_nextHighestFriend = m_leaderboard[m_nextHighestFriendRank];
					m_nextHighestScore = m_nextHighestFriend.mBossRushScore;
					m_nextHighestFriendRank--;
				}

				// While the tab is animating, the refresh is only flagged and not restarted.
				if (m_isAnimatingTab)
				{
					m_tabNeedsRefresh = true;
				}
				else
				{
					AnimateSideTab ();
				}
			}
		}
    }

    void OnObjectMessageReceived(Message m)
    {
		// object is now replacing the HP Consumeable
		MessageObjectMessageReceived message = (MessageObjectMessageReceived)m;

		// The boss check relies on every boss type's enum value lying between WIND_BOSS and
		// DARK_BOSS_PHASE2. Crystals are excluded by matching the type's name.
		if (message.ComponentMessage == ComponentMessages.DESTROY_SELF)
		{
			// if boss
			if ((int)message.ObjectType >= (int)GameObjectType.AGENT_ENEMY_WIND_BOSS && (int)message.ObjectType <= (int)GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2)
			{
				// not for DEVIL CRYSTAL
				if (!message.ObjectType.ToString().Contains("AGENT_ENEMY_CRYSTAL"))
				{
					if (LevelManager.Instance.StartMode != StartModeType.DRAW || LevelManager.Instance.StartMode == StartModeType.PROLOGUE)
					{
						// Slides the boss border back out to (0, -76.5), the reverse of
						// OnEnemySpawned moving it to (0, 0).
						guiPanelBossBorder.GetComponent<GUILite>().AddAnimation(new Vector2(0.0f, -76.5f), 2.0f, Easing.TYPE.LERP);
					}
				}
			}
		}
		else if (message.ComponentMessage == ComponentMessages.HP_ZERO)
		{
			// if boss
			if ((int)message.ObjectType >= (int)GameObjectType.AGENT_ENEMY_WIND_BOSS && (int)message.ObjectType <= (int)GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2)
			{
				// not for DEVIL CRYSTAL
				if (!message.ObjectType.ToString().Contains("AGENT_ENEMY_CRYSTAL"))
				{
					// show halo
                    GameObject scoreManager = GameObject.FindGameObjectWithTag("Boss");

                    // Nothing happens if no object carries the Boss tag.
                    if (scoreManager != null)
                    {
                        Vector2 pos = CameraManager.Instance.PlanePosToScreenPos(scoreManager.transform.position);
                        // Both axes are divided by XScale here, unlike OnChargerFullClear, which
                        // divides only y.
                        pos.x /= SceneManager.Instance.XScale;
                        pos.y /= SceneManager.Instance.XScale;

                        // A transparent container holds the sparkles, so destroying it removes the
                        // whole effect.
                        GameObject con = SceneManager.Instance.CreatePanel("GUI-Container-BossDeathEffect", Vector2.zero, "Textures/GUI/Common/common_ui_1x1_transparent", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.BOTTOM_LEFT, false, false);
                        GameObject bossDeathSparkles = SceneManager.Instance.CreatePanel("GUI-Panel-BossDeathEffect", new Vector2(pos.x, pos.y), "Textures/GUI/InGame/Results/sparkles_many", 3, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false, false);

                        con.GetComponent<GUILitePanel>().AddChild(bossDeathSparkles);

                        bossDeathSparkles.GetComponent<GUILite>().FadeIn(2.0f);

                        bossDeathSparkles.GetComponent<GUILite>().AddScaling(0.01f, 1.0f, 1.0f, Easing.TYPE.SINERP);

                        // After the first scaling ends, a second scaling with cosine easing and a
                        // fade-out start. When the fade finishes, the container is destroyed.
                        bossDeathSparkles.GetComponent<GUILite>().OnScaleEnd(delegate
                        {
                            bossDeathSparkles.GetComponent<GUILite>().AddScaling(1.0f, 1.2f, 1.0f, Easing.TYPE.COSERP);

                            bossDeathSparkles.GetComponent<GUILite>().FadeOut(2.0f);
                            bossDeathSparkles.GetComponent<GUILite>().OnFadeEnd(delegate
                            {
                                UnityEngine.Object.Destroy(con);
                            });
                        });
                    }
				}
			}
		}
    }

    /// <summary>
    /// Updates the boss HP bar and the life halos from the object's attributes. OnEnemySpawned also
    /// triggers this through HP_CHANGED.
    /// </summary>
    void OnMessageWithObject(Message m)
	{
		MessageGameObjectMessageReceived message = (MessageGameObjectMessageReceived)m;

		GameObject tempGameObject = message.GObject;
		GameObjectType tempType = GameObjectManager.Instance.GetAttribute<GameObjectType>(tempGameObject, AttributeKeys.OBJECT_TYPE).Value;

		// if boss
		if ((int)tempType >= (int)GameObjectType.AGENT_ENEMY_WIND_BOSS && (int)tempType <= (int)GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2)
		{
			// check HP config

			float tempMaxHP = tempGameObject.GetComponent<ComponentHP>().HP;

			// The bar's maximum comes from the component, and the current value from the HP
			// attribute.
			float tempHP = GameObjectManager.Instance.GetAttribute<float>(tempGameObject, AttributeKeys.HP).Value;

			// not for DEVIL CRYSTAL
			if (tempType != GameObjectType.AGENT_ENEMY_CRYSTAL)
			{
				// Inside the boss range, this keeps only types before WIND_BOSS_PHASE1, that is,
				// the base bosses and not the phase variants.
				if ((int)tempType < (int)GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE1 || (int)tempType > (int)GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2)
				{
					// check halo config
					int tempBossLifeMax = tempGameObject.GetComponent<ComponentBossPhases>().messageOnPhaseReady.Length;

					// Lives left are the phase messages minus resets. With 3 messages and
					// resetCounter 1, 2 lives remain: indicators 0 and 1 are on and indicator 2 is
					// off.
					int tempBossCurrentLife = tempBossLifeMax - tempGameObject.GetComponent<ComponentHP>().resetCounter;

					// With no lives left the bar shows empty. If the HP attribute is 0 while lives
					// remain, the bar shows full.
					if (tempBossCurrentLife <= 0)
					{
						tempHP = 0.0f;
					}
					else if (tempHP == 0.0f)
					{
						tempHP = tempMaxHP;
					}

					// Exactly three indicators are handled, whatever the phase count.
					for (int i = 0; i < 3; ++i)
					{
						if (i < tempBossCurrentLife)
						{
							guiPanelBossLifeIndicators[i].SetActive(true);
						}
						else
						{
							guiPanelBossLifeIndicators[i].SetActive(false);
						}
					}
				}
			}

			guiPanelBossLifeMask.fillAmount = tempHP / tempMaxHP;
		}
	}

	public void OnEnemySpawned(Message m)
	{
		MessageEnemySpawned message = (MessageEnemySpawned)m;

		// if boss
		if ((int)message.Type >= (int)GameObjectType.AGENT_ENEMY_WIND_BOSS && (int)message.Type <= (int)GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2)
		{
			// Boss setup is skipped only while boss rush is skipping.
			if (LevelManager.Instance.StartMode != StartModeType.BOSSRUSH || !BossRushManager.Instance.IsSkipping)
			{
				// Set Boss name
				string bossName = SceneText.Localized.General_Crystal;
				switch (message.Type)
				{
				case GameObjectType.AGENT_ENEMY_DARK_BOSS:
				case GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_DominusDark;
					break;
				case GameObjectType.AGENT_ENEMY_EARTH_BOSS:
				case GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_RichterElf;
					break;
				case GameObjectType.AGENT_ENEMY_FIRE_BOSS:
				case GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_Queenferno;
					break;
				case GameObjectType.AGENT_ENEMY_WIND_BOSS:
				case GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_CycloneKing;
					break;
				case GameObjectType.AGENT_ENEMY_WATER_BOSS:
				case GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_MaestraMaelstrom;
					break;
				case GameObjectType.AGENT_ENEMY_ICE_BOSS:
				case GameObjectType.AGENT_ENEMY_ICE_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_ICE_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_Fimbulwinter;
					break;
				case GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS:
				case GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_ElectricEmperor;
					break;
				case GameObjectType.AGENT_ENEMY_MUD_BOSS:
				case GameObjectType.AGENT_ENEMY_MUD_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_MUD_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_LordLandslide;
					break;
				case GameObjectType.AGENT_ENEMY_MAGMA_BOSS:
				case GameObjectType.AGENT_ENEMY_MAGMA_BOSS_PHASE1:
				case GameObjectType.AGENT_ENEMY_MAGMA_BOSS_PHASE2:
					bossName = SceneText.Localized.Character_Volcanicus;
					break;
				}
				
				guiLabelBossName.GetComponent<GUILiteText>().SetText(bossName);

				// Set lifes
                int tempCounter = 0;
				// Empty indicator slots match the type: 3 for a base boss, 1 for phase 1, 2 for
				// phase 2.
				switch (message.Type)
				{
					case GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_ICE_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_MUD_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_MAGMA_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS_PHASE1:
					case GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE1:
                    tempCounter = 1;
					break;

					case GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_ICE_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_MUD_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_MAGMA_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS_PHASE2:
					case GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2:
                    tempCounter = 2;
					break;

					case GameObjectType.AGENT_ENEMY_WIND_BOSS:
					case GameObjectType.AGENT_ENEMY_ICE_BOSS:
					case GameObjectType.AGENT_ENEMY_WATER_BOSS:
					case GameObjectType.AGENT_ENEMY_MUD_BOSS:
					case GameObjectType.AGENT_ENEMY_EARTH_BOSS:
					case GameObjectType.AGENT_ENEMY_MAGMA_BOSS:
					case GameObjectType.AGENT_ENEMY_FIRE_BOSS:
					case GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS:
					case GameObjectType.AGENT_ENEMY_DARK_BOSS:
                    tempCounter = 3;
					break;
				}
				
                // Slots are only switched on. Slots left on by an earlier boss are not switched
                // off here.
                for (int i = 0; i < tempCounter; ++i)
				{
					guiPanelBossLifeIndicatorsEmpty[i].SetActive(true);
				}
				
				// Call life update to fill up the indicators too
				new MessageGameObjectMessageReceived(message.Enemy, ComponentMessages.HP_CHANGED);
				
				guiPanelBossBorder.GetComponent<GUILite>().AddAnimation(new Vector2(0.0f, 0.0f), 2.0f, Easing.TYPE.LERP);
			}
		}

        // Fires for every spawned enemy, boss or not, even while skipping.
        new MessageDialogueTrigger("ENEMYSPAWN");
	}

    #endregion
    
    #region GUI EVENTS

    /// <summary>
    /// Returning true marks the press as handled. The base handler, cash shop, boss-rush skip and
    /// roulette are asked in that order, and the skip swallows every press. IDs not listed fall
    /// through and return false.
    /// </summary>
    public override bool GUIButtonDownHandler(GameObject obj)
    {
        if (base.GUIButtonDownHandler(obj))
        {
            return true;
        }

		if (cashShop.HandleDown (obj))
        {
			return true;
        }

		if (BossRushManager.Instance.IsSkipping)
		{
			return true;
        }

		if (m_roulette != null && m_roulette.HandleButtonDown(obj))
        {
            return true;
        }

        if (!m_bIsDisabled)
        {
			// Whatever is playing on the GUI sound layer is stopped before any press sound.
			AudioManager.Instance.Stop(SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
            switch (obj.GetComponent<GUILiteButton>().ID)
            {
			case "GUI-Button-ElementSelect":
			case "GUI-Button-ElementDark":
			case "GUI-Button-ElementWind":
			case "GUI-Button-ElementFire":
			case "GUI-Button-ElementWater":
			case "GUI-Button-ElementIce":
			case "GUI-Button-ElementEarth":
			case "GUI-Button-ElementMagma":
			case "GUI-Button-ElementLightning":
			case "GUI-Button-ElementMud":
				// Element presses are consumed even while paused; only the sound is suppressed.
				if (!m_bIsPaused)
				{
					AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				}
				
                return true;

            // The power button press is consumed with no sound.
            case "GUI-Button-DPower":
                return true;

            case "GUI-Button-DefeatContinue":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_SELECT, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                return true;

            case "GUI-Button-DefeatExit":
            case "GUI-Button-DefeatRetry":
				// Exit and retry play the locked sound on press.
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_LOCKED, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
                return true;

			case "GUI-Button-Pause":
			case "GUI-Button-QuitEditor":
			case "GUI-Button-VictoryContinue":
			case "GUI-Button-Resume":
			case "GUI-Button-WorldMap":
			case "GUI-Button-LSContinue":
			case "GUI-Button-LSCancel":
				case "GUI-Button-PBossShare":
				case "GUI-Button-BossRushShare":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				return true;

			case "GUI-Button-FastForward":
				AudioManager.Instance.PlayOnce((int)SoundNames.SFX_UI_BUTTON_DOWN, SoundLibrary.GetSoundLayerString(SoundLayers.GUI));
				// Fast-forward begins on press; GAME_PAUSE cancels it.
				StartFastForward();
				return true;
            }
        }

        return false;
    }

    #endregion
}
