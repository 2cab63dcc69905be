/*
 * Forwards calls by method name to the current Android activity through Unity's Java bridge. Each
 * public overload first runs the lookup of the activity, which caches it, and then calls it. Any
 * exception is logged and swallowed, so a failed native call never reaches the caller.
 */
using UnityEngine;

public class Andr
{
    //调用的实例  
    static AndroidJavaObject Plugin = null;

    /// <summary>
    /// Looks up the activity only once and caches it. Off Android, Plugin stays null, so the Call
    /// that follows throws into the caller's catch block.
    /// </summary>
    static void Inti()
    {
        if (Plugin == null && Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                Plugin = jc.GetStatic<AndroidJavaObject>("currentActivity");
                Debug.Log("Android初始化成功");
            }
        }
    }
    #region 调用方法
    /// <summary>
    /// Which strings are empty decides how many Java arguments are sent. Both empty sends none,
    /// only call1 set sends one, and both set sends two. A call with only call2 set matches no
    /// branch, so nothing is sent.
    /// </summary>
    public static void PluginCall(string name, string call1 = "", string call2 = "")
    {
        try
        {
            Inti();
            if (call1 == string.Empty && call2 == string.Empty)
            {
                Debug.Log(name);
                Plugin.Call(name);
            }
            else if (call1 != string.Empty && call2 == string.Empty)
            {
                Plugin.Call(name, call1);
            }
            else if (call1 != string.Empty && call2 != string.Empty)
            {
                Plugin.Call(name, call1, call2);
            }
            if (name == "showToast")
            {
                Debug.Log("showToast:" + call1 + "  " + call2);
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    /// <summary>
    /// 调用的方法
    /// </summary>
    /// <param name="name">调用的方法名称</param>
    /// <param name="bytesAll">对这个方法传入的哪个对象</param>
    public static void PluginCall(string name, byte[] bytesAll)
    {
        try
        {
            Inti();
            Plugin.Call(name, bytesAll);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }
    }
    #endregion
}
