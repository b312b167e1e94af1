/*
 * GUI event codes numbered implicitly from GAME_START = 0 to ELEMCHANGE_END = 22, so inserting a
 * member renumbers every one after it.
 */
using UnityEngine;

public enum GameGUIEvents
{
	GAME_START,
    GAME_VICTORY,
    GAME_DEFEAT,
    GAME_PAUSE,
    GAME_UNPAUSE,
    GAME_DRAW_START,
    GAME_DRAW_STOP,
    UI_DRAW_START,
    UI_DRAW_STOP,
    UI_ENABLE,
    UI_DISABLE,
    DBURST_START,
    DBURST_STOP,
    INPUT_DOUBLETAP,
    DIALOGUE_LEVELSTART_ENDED,
    UI_CLEAR,
    ROULETTE_ENDED,
    BOSS_RUSH_DASH_END,
	REWARDS_REFRESH,
    BOSS_RUSH_DASH_START,
    CONFIRMATION_BOXES_CLEAR,
    ELEMCHANGE_START,
    ELEMCHANGE_END

}
