/*
 * A GUILiteImage whose Awake and Update only call the base versions.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUILitePanel : GUILiteImage 
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void Update()
    {
        base.Update();
    }
}
