// Stand-in for the Unity engine's Canvas: the root of the GUI, the size of the screen.
// ForceUpdateCanvases runs the layout pass that matters here: a ContentSizeFitter sizes its text to
// the text's preferred size.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }

        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }

        public static void ForceUpdateCanvases()
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                UI.ContentSizeFitter fitter = go.GetComponent<UI.ContentSizeFitter>();
                UI.Text text = go.GetComponent<UI.Text>();
                RectTransform rect = go.transform as RectTransform;
                if (fitter == null || text == null || rect == null)
                    continue;
                Vector2 size = rect.sizeDelta;
                if (fitter.horizontalFit == UI.ContentSizeFitter.FitMode.PreferredSize)
                    size.x = text.preferredWidth;
                if (fitter.verticalFit == UI.ContentSizeFitter.FitMode.PreferredSize)
                    size.y = text.preferredHeight;
                rect.sizeDelta = size;
            }
        }
    }

    public class Font : Object
    {
    }

    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3,
    }
}
