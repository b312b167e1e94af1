// Not a Unity class: what the screen stand-in shows, read instead of pixels. It lists the active
// GUI objects (those with a RectTransform), each with the text and the image it shows, then what
// each audio source is playing, as the speaker would let it be heard.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class ScreenContents
    {
        public static List<string> Lines()
        {
            var lines = new List<string>();
            foreach (GameObject root in Engine.Roots())
                Collect(root.transform, 0, lines);
            foreach (GameObject go in Engine.AllObjects())
                foreach (AudioSource source in go.GetComponents<AudioSource>())
                    if (source.isPlaying && source.enabled && go.activeInHierarchy)
                        lines.Add("audio " + go.name + " clip=" + source.clip.name + " loop=" + source.loop + " volume=" + source.volume);
            return lines;
        }

        private static void Collect(Transform t, int depth, List<string> lines)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            bool gui = t is RectTransform;
            if (gui)
            {
                string line = new string(' ', depth * 2) + t.name;
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.enabled)
                        continue;
                    if (c is UI.Text && !string.IsNullOrEmpty(((UI.Text)c).text))
                        line += " text=\"" + ((UI.Text)c).text + "\"";
                    else if (c is UI.Image && ((UI.Image)c).sprite != null)
                        line += " image=" + ((UI.Image)c).sprite.name;
                    else
                    {
                        PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
                        if (text != null && c.GetType().Namespace == "TMPro")
                            line += " text=\"" + text.GetValue(c) + "\"";
                    }
                }
                lines.Add(line);
            }
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), gui ? depth + 1 : depth, lines);
        }
    }
}
