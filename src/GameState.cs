/*
 * Three game states numbered implicitly: WIN = 0, LOSE = 1, PLAY = 2.
 */
using UnityEngine;

public enum GameState
{
	WIN,
	LOSE,
	PLAY
}
