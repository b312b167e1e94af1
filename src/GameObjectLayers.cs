/*
 * Layer values set explicitly: GROUND = 1, then KNEE through SKY in steps of ten from 10 to 50.
 */
using UnityEngine;

public enum GameObjectLayers
{
	GROUND = 1,
	KNEE = 10,
	WAIST = 20,
	CHEST = 30,
	HEAD = 40,
	SKY = 50
}
