/*
 * On messageTrigger, creates an active copy of prefab and initialises its GUILite at position and
 * depth with a square-ratio stretch and middle anchor. It then adds the copy as a child of the
 * parent object's GUILite and sets its scale.
 */
using UnityEngine;

public class ComponentCreatePrefabOnMessage : ComponentBase
{
	public ComponentMessages messageTrigger;

	public GameObject prefab;

	public Vector2 position;
	public int depth;

	public Vector3 scale = Vector3.one;

	public override void Init()
	{
		base.Init();
		
		CompMessenger.Listen(messageTrigger,new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
	}
	
	public void OnMessage()
	{
		GameObject go = GameObject.Instantiate(prefab) as GameObject;
		go.SetActive(true);

		go.GetComponent<GUILite>().Init("GUI-Panel-Prefab", position, depth, GUIStretchType.SQUARE_RATIO, GUIAnchorPoint.MIDDLE_MIDDLE, false);
		transform.parent.gameObject.GetComponent<GUILite>().AddChild(go);

		go.transform.localScale = scale;
	}
}
