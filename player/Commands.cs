// The player's commands, one a line: click NAME, drag NAME TO, key KEY, wait SECONDS, pause, resume, show, look NAME,
// quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class Commands
{
    /// <summary>
    /// Where every reply, listing and usage line is written.
    /// </summary>
    private TextWriter mOut;

    public Commands(TextWriter inOut)
    {
        mOut = inOut;
    }

    public void Run(string inLine)
    {
        // Blank entries are dropped, so repeated spaces do no harm. An empty or all-space line
        // leaves words empty, and words[0] then throws. Only the verb is lower-cased; names keep
        // their case.
        string[] words = inLine.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string verb = words[0].ToLowerInvariant();
        if (verb == "quit")
        {
            // Returns before Settle, so no frames run after the quit.
            Application.Quit();
            return;
        }
        float seconds;
        // The invariant culture makes "0.5" parse the same way whatever the machine's locale is. A
        // bad number matches no branch and falls through to the usage line.
        if (verb == "wait" && words.Length == 2
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Host.Run(seconds);
            return;
        }
        if (verb == "key" && words.Length == 2)
        {
            // The key is held for one frame and released on the next, so code that polls once a
            // frame sees both a press and a release.
            KeyCode key = Input.KeyFromName(words[1]);
            Host.SetKey(key, true);
            Host.Step();
            Host.SetKey(key, false);
            Host.Step();
        }
        else if (verb == "click" && words.Length == 2)
        {
            Vector3? at = ScreenPoint(words[1]);
            if (at == null)
                return;
            // Three frames: first the mouse arrives with the button up, so UiInterface.Update
            // records hover; then the press gives GetMouseButtonDown and ProcessMouseDown; then
            // the release gives GetMouseButtonUp and ProcessClicked.
            Host.SetMouse(at.Value, false);
            Host.Step();
            Host.SetMouse(at.Value, true);
            Host.Step();
            Host.SetMouse(at.Value, false);
            Host.Step();
        }
        else if (verb == "drag" && words.Length == 3)
        {
            Vector3? from = ScreenPoint(words[1]);
            Vector3? to = ScreenPoint(words[2]);
            if (from == null || to == null)
                return;
            Host.SetMouse(from.Value, false);
            Host.Step();
            // With the button held, the mouse visits eleven points from i = 0 to 10. For example,
            // i = 5 lands halfway, Lerp(from, to, 0.5). The release happens on the last point.
            const int steps = 10;
            for (int i = 0; i <= steps; i++)
            {
                Host.SetMouse(Vector3.Lerp(from.Value, to.Value, (float)i / steps), true);
                Host.Step();
            }
            Host.SetMouse(to.Value, false);
            Host.Step();
        }
        else if (verb == "pause" || verb == "resume")
        {
            Host.Pause(verb == "pause");
        }
        else if (verb == "show")
        {
            // show and look only read state. They return before Settle, so no frame is advanced.
            Show();
            return;
        }
        else if (verb == "look" && words.Length == 2)
        {
            Look(words[1]);
            return;
        }
        else
        {
            // Also reached by a known verb with the wrong number of words.
            mOut.WriteLine("commands: click NAME | drag NAME TO | key KEY | wait SECONDS | pause | resume | show | look NAME | quit");
            return;
        }
        // Reached only after key, click, drag, pause and resume.
        Settle();
    }

    // Frames run until the game waits for input (a tenth of a second at least), or a sound or animation is
    // under way, or a second has passed.
    public void Settle()
    {
        // At least six frames run, since UnderWay is consulted only from i = 5, and at most 50. A
        // quit ends the loop early.
        for (int i = 0; i < 50 && !Application.isQuitting; i++)
        {
            Host.Step();
            if (i >= 5 && UnderWay())
                break;
        }
    }

    private static bool UnderWay()
    {
        foreach (GameObject go in Host.AllObjects())
        {
            if (!go.activeInHierarchy)
                continue;
            AudioSource a = go.audio;
            Animation anim = go.animation;
            // Looping sounds are ignored, so a background loop never counts as under way. Inactive
            // objects are skipped.
            if ((a != null && a.isPlaying && !a.loop) || (anim != null && anim.isPlaying))
                return true;
        }
        return false;
    }

    // The interfaces on screen: enabled, active and visible; with their menus' items after their own.
    private static List<KeyValuePair<UiInterface, List<UiItem>>> Screens()
    {
        // Each visible UiInterface gets its own items followed by the items of every visible menu
        // on the same object. The menus' interactive flag is not checked. The order follows
        // Host.AllObjects.
        List<KeyValuePair<UiInterface, List<UiItem>>> screens = new List<KeyValuePair<UiInterface, List<UiItem>>>();
        foreach (GameObject go in Host.AllObjects())
        {
            foreach (UiInterface ui in go.GetComponents<UiInterface>())
            {
                if (!ui.enabled || !go.activeInHierarchy || !ui._Visible)
                    continue;
                List<UiItem> items = new List<UiItem>(ui._Items);
                foreach (UiMenu menu in go.GetComponents<UiMenu>())
                {
                    if (menu._Visible)
                        items.AddRange(menu._Items);
                }
                screens.Add(new KeyValuePair<UiInterface, List<UiItem>>(ui, items));
            }
        }
        return screens;
    }

    private static UiItem FindVisible(List<UiItem> inItems, string inName)
    {
        foreach (UiItem item in inItems)
        {
            // An invisible item hides its whole subtree from the search. The first match in
            // depth-first order wins.
            if (!item.IsVisible())
                continue;
            if (item.GetName() == inName)
                return item;
            UiItem found = FindVisible(item._ChildItems, inName);
            if (found != null)
                return found;
        }
        return null;
    }

    // Where a click on NAME lands: the point X,Y (pixels from the top-left), the centre of the visible UI item NAME (the
    // newest screen's first), or else the GameObject's screen position through the main camera.
    private Vector3? ScreenPoint(string inName)
    {
        string[] xy = inName.Split(',');
        float x, y;
        // Y is flipped into mouse coordinates, which count from the bottom. With a screen height
        // of 600, "100,50" gives (100, 550); GetMouseOverItem flips it back to 50.
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            return new Vector3(x, Screen.height - y, 0f);
        List<KeyValuePair<UiInterface, List<UiItem>>> screens = Screens();
        // Later screens are searched first, so where two screens share a name the newer one wins.
        screens.Reverse();
        foreach (KeyValuePair<UiInterface, List<UiItem>> screen in screens)
        {
            UiItem item = FindVisible(screen.Value, inName);
            if (item != null)
            {
                Rect r = item.GetScreenRect();
                // The item rect counts from the top, so the centre's y is flipped. For example, y
                // 40 and height 20 on a 600-high screen gives 600 − 50 = 550.
                return new Vector3(r.x + r.width / 2, Screen.height - (r.y + r.height / 2), 0f);
            }
        }
        // GameObject.Find sees only active objects. WorldToScreenPoint already counts from the
        // bottom, so no flip is needed, and the depth is dropped.
        GameObject go = GameObject.Find(inName);
        if (go == null || Camera.main == null)
        {
            mOut.WriteLine("nothing named " + inName + " to click");
            return null;
        }
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        return new Vector3(p.x, p.y, 0f);
    }

    private void Show()
    {
        mOut.WriteLine("level: " + (Application.loadedLevelName ?? "(none)"));
        foreach (KeyValuePair<UiInterface, List<UiItem>> screen in Screens())
        {
            UiInterface ui = screen.Key;
            // Either flag on its own marks the screen as not interactive.
            mOut.WriteLine(ui.gameObject.name + " (" + ui.GetType().Name + ")" + (ui._NotInteractive || ui._Disabled ? " not interactive" : ""));
            ShowItems(screen.Value, "  ");
            foreach (UiMenu menu in ui.GetComponents<UiMenu>())
            {
                if (menu._Visible && menu.GetSelectedItem() != null)
                    mOut.WriteLine("  selected: " + menu.GetSelectedItem().GetName());
            }
        }
        List<string> sounds = new List<string>();
        foreach (GameObject go in Host.AllObjects())
        {
            AudioSource a = go.audio;
            // Unlike UnderWay, this list includes looping sounds.
            if (a != null && a.isPlaying)
                sounds.Add(a.clip.name);
        }
        mOut.WriteLine("sounds: " + (sounds.Count == 0 ? "(none)" : string.Join(", ", sounds)));
        foreach (string drawn in GUI.Drawn)
            mOut.WriteLine("overlay: " + drawn.Replace("\n", " | "));
    }

    private void ShowItems(List<UiItem> inItems, string inIndent)
    {
        foreach (UiItem item in inItems)
        {
            if (!item.IsVisible())
                continue;
            string line = inIndent + item.GetName();
            if (item.GetText().Length > 0)
                line += " \"" + item.GetText() + "\"";
            if (item.GetTexture() != null)
                line += " [" + item.GetTexture().name + "]";
            UiAnim2D anim = item as UiAnim2D;
            if (anim != null && anim.pPlayingAnim >= 0)
                line += " playing " + anim.pPlayingAnim;
            if (item._Disabled)
                line += " (disabled)";
            // Any blend colour other than white is reported as dimmed.
            if (item.GetBlendColor() != Color.white)
                line += " (dimmed)";
            mOut.WriteLine(line);
            // Children are indented two more spaces. Children of an invisible item are not listed.
            ShowItems(item._ChildItems, inIndent + "  ");
        }
    }

    private void Look(string inName)
    {
        GameObject go = null;
        // Searches Host.AllObjects, so inactive objects can be found, which GameObject.Find does
        // not do. Where names repeat, the first match wins.
        foreach (GameObject o in Host.AllObjects())
        {
            if (o.name == inName)
            {
                go = o;
                break;
            }
        }
        if (go == null)
        {
            mOut.WriteLine("nothing named " + inName);
            return;
        }
        mOut.WriteLine(go.name + ": " + (go.activeInHierarchy ? "active" : "inactive") + " at " + go.transform.position);
        // Its own renderer's textures, then each child renderer's under the child's name.
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>())
        {
            List<string> textures = new List<string>();
            foreach (Material m in r.sharedMaterials)
            {
                // A missing material or texture is shown as "-".
                Texture t = m == null ? null : m.mainTexture;
                Texture2D t2 = t as Texture2D;
                textures.Add(t == null ? "-" : t.name + (t2 != null && !string.IsNullOrEmpty(t2.text) ? " \"" + t2.text + "\"" : ""));
            }
            string owner = r.gameObject == go ? "" : r.gameObject.name + " ";
            mOut.WriteLine("  " + owner + "textures: " + string.Join(", ", textures) + (r.enabled ? "" : " (hidden)"));
        }
        Animation anim = go.animation;
        if (anim != null)
        {
            foreach (AnimationState s in anim)
            {
                // Only enabled animation states are listed, with the time to two decimals in the
                // invariant culture.
                if (s.enabled)
                    mOut.WriteLine("  animation: " + s.name + " at " + s.time.ToString("F2", CultureInfo.InvariantCulture));
            }
        }
        TextMesh tm = go.GetComponent<TextMesh>();
        if (tm != null)
            mOut.WriteLine("  text: " + tm.text);
        GUIText gt = go.guiText;
        if (gt != null)
            mOut.WriteLine("  text: " + gt.text);
    }
}
