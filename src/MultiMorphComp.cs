using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references for a reveal screen showing several portraits with sparkles and glow.
/// </summary>
public class MultiMorphComp : MonoBehaviour
{
    public GameObject[] PortraitList;
    public RectTransform BgRectTrans;

    public GameObject Sparkles;
    public GameObject PortraitGlow;
}
