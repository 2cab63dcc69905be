/*
 * Base class for screens managed by Manager. It holds the view's UI object and the flags that
 * Manager's UIViewGoing uses, and declares empty lifecycle hooks for subclasses to override.
 * Register runs once, Starting on each opening, Updating every frame while open, and Ending on
 * each closing. The helpers find UI children under uiobj or a given parent, swap sprites and
 * textures from Resources, and attach button listeners.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIView
{
    public ViewID viewID;
    public GameObject uiobj;
    public bool isRegistered;
    /// <summary>
    /// Within the code shown, only Manager sets and clears this flag; it is true from a view's
    /// Starting until its Ending.
    /// </summary>
    public bool openStartUIView = false;

    public virtual void Register()
    {

    }
    public virtual void Starting()
    {

    }
    public virtual void Updating()
    {

    }
    public virtual void Ending()
    {

    }
    /// <summary>
    /// path is relative to Manager's UIRoot, so Manager.Ins and its uiroot must already be set. If
    /// Find returns null, reading .gameObject throws.
    /// </summary>
    public void GetUIObj(string path)
    {
        uiobj = Manager.Ins.uiroot.Find(path).gameObject;
    }
    public void StartCorou(IEnumerator enumerator)
    {
        Manager.Ins.StartCoroutine(enumerator);
    }
    #region
    /// <summary>
    /// With no parent, the path is resolved under uiobj, so GetUIObj must have run first.
    /// </summary>
    public void Compon<T>(ref T compon, string path, Transform parent = null) where T : Component
    {
        if (parent == null)
        {
            compon = uiobj.transform.Find(path).GetComponent<T>();
        }
        else
        {
            compon = parent.Find(path).GetComponent<T>();
        }
    }
    /// <summary>
    /// This Transform overload returns the found child itself instead of a component on it.
    /// </summary>
    public void Compon(ref Transform compon, string path, Transform parent = null)
    {
        if (parent == null)
        {
            compon = uiobj.transform.Find(path);
        }
        else
        {
            compon = parent.Find(path);
        }
    }
    /// <summary>
    /// Does nothing unless the object has an Image. If Resources cannot load the path, the sprite
    /// is set to null.
    /// </summary>
    public void ImageChange<T>(ref T imageUI, string resourcesPath) where T : Component
    {
        if (imageUI.GetComponent<Image>())
        {
            imageUI.GetComponent<Image>().sprite = Resources.Load<Sprite>(resourcesPath);
        }
    }
    public void RawImageChange<T>(ref T rawImageUI, string resourcesPath) where T : Component
    {
        if (rawImageUI.GetComponent<RawImage>())
        {
            rawImageUI.GetComponent<RawImage>().texture = Resources.Load<Texture2D>(resourcesPath);
        }
    }
    #endregion
    public void ButtonAddListening(Button button, UnityAction listen)
    {
        button.onClick.AddListener(listen);
    }
}
