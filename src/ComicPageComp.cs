/*
 * Builds image panels on a comic page by cloning the scene manager's panel template, then sizing,
 * naming, placing and skinning each one with a sprite loaded from an asset bundle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComicPageComp : MonoBehaviour
{
    public GUILiteText Title;
    public GUILiteText PageCount;

    /// <summary>
    /// The clone is parented to this page. The ContentSizeFitter sets both axes to the Image's
    /// preferred size, so the sprite named by texName decides the panel's dimensions, and pos is
    /// applied relative to the panel's anchors.
    /// </summary>
    public GameObject CreatePanel(string id, Vector2 pos, string texName)
    {
        GameObject panel = Instantiate(SingletonBehavior<SceneManager>.Instance.guiTemplatePanel, transform);
        ContentSizeFitter fitter = panel.AddComponent<ContentSizeFitter>();
        fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        panel.name = id;

        panel.GetComponent<RectTransform>().anchoredPosition = pos;
        panel.GetComponent<Image>().sprite = SingletonBehavior<DDAssetBundleManager>.Instance.LoadAssetFromBundle<Sprite>(texName);

        return panel;
    }
}
