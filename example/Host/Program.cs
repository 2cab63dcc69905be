// The host's part: the Android app that the scene runs in. It loads the scene (Manager, and the
// touch panel with MousePanel), runs frames on the engine stand-in and reads commands from
// standard input, each followed by a few frames (see README.md). PATH is below Canvas/UIRoot,
// except for show, whose PATH starts at the scene's root.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

Application.platform = RuntimePlatform.Android;
var manager = new GameObject("Manager");
manager.AddComponent<Manager>();
IDragHandler panel = GameObject.Find("Canvas/MousePanel").AddComponent<MousePanel>();
StandIn.RunFrames(2);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ');
    string rest = line.Trim().Substring(words[0].Length).Trim();
    float Number(int i) { return float.Parse(words[i], CultureInfo.InvariantCulture); }
    int frames = 5;
    switch (words[0])
    {
        case "send":
            manager.SendMessage(words[1], rest.Substring(words[1].Length).Trim());
            break;
        case "click":
            Shown(rest)?.GetComponent<Button>().onClick.Invoke();
            break;
        case "slide":
            Shown(words[1])?.GetComponent<Slider>().value = Number(2);
            break;
        case "type":
            Shown(words[1])?.GetComponent<InputField>().text = rest.Substring(words[1].Length).Trim();
            break;
        case "drag":
            Input.touches = new[] { new Touch { position = new Vector2(500, 500), deltaPosition = new Vector2(Number(1), Number(2)) } };
            panel.OnDrag(new PointerEventData { delta = Input.touches[0].deltaPosition });
            break;
        case "pinch":
            // Two fingers side by side: both move by DX DY, and their distance grows by SPREAD.
            var move0 = new Vector2(Number(1) - Number(3) / 2, Number(2));
            var move1 = new Vector2(Number(1) + Number(3) / 2, Number(2));
            Input.touches = new[] { new Touch { position = new Vector2(400, 500) + move0, deltaPosition = move0 }, new Touch { position = new Vector2(600, 500) + move1, deltaPosition = move1 } };
            panel.OnDrag(new PointerEventData { delta = move0 });
            break;
        case "frames":
            frames = int.Parse(rest);
            break;
        case "show":
            Transform root = Lookup(rest == string.Empty ? "Canvas/UIRoot" : rest);
            if (root != null) Show(root, rest == string.Empty ? string.Empty : root.name);
            frames = 0;
            break;
        case "":
            frames = 0;
            break;
        default:
            Console.WriteLine("unknown command: " + words[0]);
            frames = 0;
            break;
    }
    Input.touches = new Touch[0];
    StandIn.RunFrames(frames);
}

// The object at a path that starts at one of the scene's roots, without creating what is missing.
static Transform Lookup(string path)
{
    string[] parts = path.Split('/');
    Transform t = new[] { "Manager", "Canvas", "Parent" }.Contains(parts[0]) ? GameObject.Find(parts[0]).transform : null;
    foreach (string part in parts.Skip(1))
    {
        if (t == null) break;
        t = Enumerable.Range(0, t.childCount).Select(t.GetChild).FirstOrDefault(c => c.name == part);
    }
    if (t == null) Console.WriteLine("no such object: " + path);
    return t;
}

// The object below Canvas/UIRoot, when it is shown.
static GameObject Shown(string path)
{
    Transform t = Lookup("Canvas/UIRoot/" + path);
    if (t == null) return null;
    if (t.gameObject.activeInHierarchy) return t.gameObject;
    Console.WriteLine("not shown: " + path);
    return null;
}

// One line for each shown object that displays something.
static void Show(Transform t, string path)
{
    if (!t.gameObject.activeSelf) return;
    var shown = new List<string>();
    GameObject o = t.gameObject;
    if (o.TryGetComponent(out Button _)) shown.Add("[button]");
    if (o.TryGetComponent(out Text text)) shown.Add("text=\"" + text.text + "\"");
    if (o.TryGetComponent(out InputField input)) shown.Add("input=\"" + input.text + "\"");
    if (o.TryGetComponent(out Image image) && image.sprite) shown.Add("sprite=" + image.sprite.name);
    if (o.TryGetComponent(out RawImage raw) && raw.texture) shown.Add("texture=" + raw.texture.width + "x" + raw.texture.height);
    if (o.TryGetComponent(out Slider slider)) shown.Add("slider=" + slider.value + " [" + slider.minValue + ".." + slider.maxValue + "]");
    if (o.TryGetComponent(out MeshRenderer renderer)) shown.Add("colours=" + string.Join(" ", renderer.materials.Select(m => m.color)));
    Vector3 euler = t.localEulerAngles;
    if (new[] { euler.x, euler.y, euler.z }.Any(a => Math.Abs(Math.IEEERemainder(a, 360)) > 0.01)) shown.Add("rotation=" + euler);
    if (t.localPosition != Vector3.zero) shown.Add("position=" + t.localPosition);
    if (t.localScale != Vector3.one) shown.Add("scale=" + t.localScale);
    // A model's segment goes by its name, the rest by their path.
    if (shown.Count > 0) Console.WriteLine((renderer ? t.name : path) + ": " + string.Join(" ", shown));
    for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), path == string.Empty ? t.GetChild(i).name : path + "/" + t.GetChild(i).name);
}
