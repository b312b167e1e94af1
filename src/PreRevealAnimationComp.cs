/*
 * Holds Inspector references to the pre-reveal animation's objects, from body and hand to glows
 * and rays, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PreRevealAnimationComp : MonoBehaviour 
{
	public GameObject Container;
	public GameObject DdBody;
	public GameObject DdHand;
	public GameObject Currency;
	public GameObject Glow;
	public GameObject Glow2;
	public GameObject Sparkles;
	public GameObject Rays;
}
