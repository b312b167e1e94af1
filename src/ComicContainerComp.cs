/*
 * Holds inspector-assigned references for a comic view: the DarkMemContainer object and its
 * buttons, a page container and two arrow objects, with no logic of its own.
 */
using UnityEngine;

public class ComicContainerComp : MonoBehaviour
{
    public GameObject DarkMemContainer;
    public GUILiteButton[] DarkMemButtons;

    public Transform ComicPageContainer;
    public GameObject LeftButton;
    public GameObject RightButton;
}
