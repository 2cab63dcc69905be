/*
 * Central MonoBehaviour that owns the single MagruMoving instance, drives the UI view lifecycle
 * each frame, and talks to the native Android or iOS host. Views are registered once by ID.
 * Opening or closing a view only moves it between the current and closing lists, and UIViewGoing
 * calls its Register, Starting, Updating and Ending hooks during Update. Host data arrives as JSON
 * in JsonDataMagru, which fills MagruMoving's static fields. Outgoing events go to the host
 * through Andr on Android or the __Internal imports on iOS. It also runs web requests as
 * coroutines and starts the scale and fade animations for views and the shared mask.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UIAnimal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so Ins is null until this component's Start has run.
    /// </summary>
    static Manager ins;
    public MagruMoving magruMoving;
    public ActionS actionS;

    public static Manager Ins
    {
        get
        {
            return ins;
        }
    }
    public Transform uiroot { get; set; }
    Transform mask { get; set; }
    /// <summary>
    /// Every view is created once in IntiUIView and kept here for the life of the manager.
    /// </summary>
    Dictionary<ViewID, UIView> UIViewDic;
    /// <summary>
    /// UIViewCur holds views that are open or opening, and UIViewClose holds views that are closing
    /// or closed. Both lists are created on first use, and after each Open or Close call a view is
    /// in at most one of them.
    /// </summary>
    List<UIView> UIViewCur;
    List<UIView> UIViewClose;
    /// <summary>
    /// Views must be registered by IntiUIView before the editor branch opens one by name; otherwise
    /// the dictionary lookup throws KeyNotFoundException.
    /// </summary>
    void Start()
    {
        // Keeps the device screen from dimming while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        ins = this;
        magruMoving = new MagruMoving();
        magruMoving.Start();
        uiroot = GameObject.Find("Canvas/UIRoot").transform;
        mask = uiroot.Find("Mask");
        IntiUIView();
        #region 电脑用
        // Only in the Windows editor: loads startup data from a local JSON file through the same
        // JsonDataMagru path the host uses, then opens the design view by name.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            JsonDataMagru(System.IO.File.ReadAllText("E:/MagicRulerPro/MagicRulerScene/Assets/testJson.json", System.Text.Encoding.UTF8));
            Debug.Log("MGDESIGN_VIEW" + MagruMoving.rulerCount);
            OpenNewUIViewStr("MGDESIGN_VIEW");
        }
        #endregion
    }

    bool openStartUIView = false;
    bool openCloseUIView = false;
    /// <summary>
    /// Each frame, the view lifecycle runs first, then the ruler update, then the UI animations.
    /// Ruler work is split between Update and LateUpdate.
    /// </summary>
    void Update()
    {
        UIViewGoing();
        magruMoving.Update();
        UIAnimal.UIAni.UIAniPlay();
    }
    void LateUpdate()
    {
        magruMoving.LateUpdate();
    }

    IEnumerator testCr()
    {
        yield return new WaitForSeconds(5);
        NewMagicRulerMess("48;;#663300;;2A7A10C14C;;2");
    }
    #region UIRoot管理

    /// <summary>
    /// A new view type needs a ViewID entry and a RegUIView call here. OpenNewUIView and
    /// CloseOldUIView throw for any ID that is not registered.
    /// </summary>
    void IntiUIView()
    {
        UIViewDic = new Dictionary<ViewID, UIView>();
        RegUIView(ViewID.MGBUYMODEL_VIEW, new MgBuyModelView());
        RegUIView(ViewID.MGPLAYER_VIEW, new MgPlayerView());
        RegUIView(ViewID.MGDESIGN_VIEW, new MgDesignView());
        RegUIView(ViewID.MGSAVEUSERCODE_VIEW, new MgSaveUserCodeView());
        RegUIView(ViewID.MGSCREENSHOT_VIEW, new MgScreenShotView());
        RegUIView(ViewID.MGGUIDE_VIEW, new MgGuideView());
        RegUIView(ViewID.TIPS_VIEW, new TipsView());

    }
    void RegUIView(ViewID viewID, UIView regview)
    {
        // Stamps the ID onto the view. Add throws if the same ID is registered twice.
        regview.viewID = viewID;
        UIViewDic.Add(viewID, regview);
    }
    /// <summary>
    /// Only marks the view for opening; its Starting hook runs on the next UIViewGoing pass. That
    /// gap lets a caller set data on the returned view first, as OpenTips does. front moves an
    /// already built UI object to the end of its siblings so it draws over them.
    /// </summary>
    public UIView OpenNewUIView(ViewID viewID, bool front = false)
    {
        UIView view = UIViewDic[viewID];
        //界面集合
        if (UIViewCur == null) { UIViewCur = new List<UIView>(); }
        // The Contains guards make repeated opens harmless, so the view appears only once in the
        // list.
        if (!UIViewCur.Contains(view))
        {
            UIViewCur.Add(view);
        }
        //关闭界面集合
        if (UIViewClose == null) { UIViewClose = new List<UIView>(); }
        if (UIViewClose.Contains(view))
        {
            UIViewClose.Remove(view);
        }
        if (view.uiobj != null && front)
        {
            view.uiobj.transform.SetAsLastSibling();
        }
        return view;
    }
    /// <summary>
    /// Like OpenNewUIView, this only moves the view between lists. Ending runs on the next
    /// UIViewGoing pass, and only if the view had started.
    /// </summary>
    public void CloseOldUIView(ViewID viewID)
    {
        UIView view = UIViewDic[viewID];
        //界面集合
        if (UIViewCur == null) { UIViewCur = new List<UIView>(); }
        if (UIViewCur.Contains(view))
        {
            UIViewCur.Remove(view);
        }
        //关闭界面集合
        if (UIViewClose == null) { UIViewClose = new List<UIView>(); }
        if (!UIViewClose.Contains(view))
        {
            UIViewClose.Add(view);
        }
    }
    /// <summary>
    /// Moves every current view to the closing list without duplicates; their Ending hooks run on
    /// the next UIViewGoing pass.
    /// </summary>
    public void CloseAllUIView()
    {
        UIViewCur.ForEach(t =>
        {
            if (!UIViewClose.Contains(t)) { UIViewClose.Add(t); }
        });
        UIViewCur.Clear();

    }
    /// <summary>
    /// A view in UIViewCur gets Register once for its lifetime, Starting once per opening and
    /// Updating every frame. A view in UIViewClose gets Ending once per closing. openStartUIView
    /// keeps Starting and Ending paired, so reopening a view runs Starting again but not Register.
    /// </summary>
    void UIViewGoing()
    {
        //正在开启
        if (UIViewCur != null && UIViewCur.Count > 0)
        {
            // Count is read on each pass, so a view opened from inside a hook during this loop is
            // started in the same frame.
            for (int i = 0; i < UIViewCur.Count; i++)
            {
                var view = UIViewCur[i];
                if (!view.openStartUIView)
                {
                    view.openStartUIView = true;
                    if (!view.isRegistered)
                    {
                        view.isRegistered = true;
                        view.Register();
                    }
                    view.Starting();
                }
                view.Updating();
            }
        }
        //正在关闭
        if (UIViewClose != null && UIViewClose.Count > 0)
        {
            // Views stay in this list after Ending; the flag stops Ending from repeating on later
            // frames.
            for (int i = 0; i < UIViewClose.Count; i++)
            {
                var view = UIViewClose[i];
                if (view.openStartUIView)
                {
                    view.openStartUIView = false;
                    view.Ending();
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Fills a TipsData and hands it to the tips view. Because opening only queues the view, the
    /// data is in place before its Starting runs.
    /// </summary>
    public void OpenTips(string tipStr, string messageStr, string button1Name = "", string button2Name = "", UnityAction action = null)
    {
        TipsData data = new TipsData();
        data.tipStr = tipStr;
        data.messageStr = messageStr;
        data.Recharge = action;
        data.button1Name = button1Name;
        data.button2Name = button2Name;
        var view = OpenNewUIView(ViewID.TIPS_VIEW) as TipsView;
        view.data = data;
    }
    /// <summary>
    /// Maps each guide screen to a character position in the guide key: buy model is 0, design is
    /// 1, player is 2, and any other ID falls back to 1.
    /// </summary>
    int OutGuideKey(GuideViewID guideViewID)
    {
        return guideViewID == GuideViewID.GUIBUYMODEL ? 0 : guideViewID == GuideViewID.GUIDESIGH ? 1 : guideViewID == GuideViewID.GUIPLAYER ? 2 : 1;
    }
    /// <summary>
    /// A screen's guide opens only while its character is '0'. With guideKey "010", the design
    /// guide at index 1 is skipped while the buy model and player guides still show. The key must
    /// be long enough for the index, or the lookup throws.
    /// </summary>
    bool GuideViewWillOpen(string guideKey, GuideViewID guideViewID)
    {
        var charkeys = guideKey.ToCharArray();
        var guideViewIndex = OutGuideKey(guideViewID);
        return charkeys[guideViewIndex] == '0';
    }
    /// <summary>
    /// Rebuilds the key with only that screen's character replaced: '1' when isopen is true, '0'
    /// otherwise. Opening the player guide turns "000" into "001".
    /// </summary>
    void ChangeGuideKey(ref string guideKey, GuideViewID guideViewID, bool isopen = true)
    {
        var charkeys = guideKey.ToCharArray();
        string str = string.Empty;
        var guideViewIndex = OutGuideKey(guideViewID);
        for (int i = 0; i < charkeys.Length; i++)
        {
            var ch = charkeys[i];
            if (i == guideViewIndex)
            {
                ch = isopen ? '1' : '0';
            }
            str += ch;
        }
        guideKey = str;
    }
    /// <summary>
    /// Shows each screen's guide only while its character is '0'. Opening the guide sets that
    /// character to '1' and sends the updated key to the host through GuideKeyBack.
    /// </summary>
    public void OpenGuideView(GuideViewID guideViewID)
    {
        Debug.Log(MagruMoving.guideKey);
        if (GuideViewWillOpen(MagruMoving.guideKey, guideViewID))
        {
            var view = Ins.OpenNewUIView(ViewID.MGGUIDE_VIEW) as MgGuideView;
            view.gmid = guideViewID;
            // MagruMoving.guideKey is a static field, so passing it by ref writes the new key
            // straight into it.
            ChangeGuideKey(ref MagruMoving.guideKey, guideViewID);
            GuideKeyBack(MagruMoving.guideKey);
        }
    }
    #region 外部动画脚本
    public void AniOpenView(Transform tra, UnityAction actionAtEnd = null)
    {
        // Scale keyframes starting from 0: overshoot to 1.1 over 0.325s, dip to 0.9 over 0.125s,
        // then settle at 1 over 0.125s, 0.575s in all.
        AniNumTra outani = new AniNumTra(tra, 0).AddAniP(1.1f, 0.325f).AddAniP(0.9f, 0.125f).AddAniP(1f, 0.125f);
        outani.actionAtEnd = actionAtEnd;
    }
    public void AniCloseView(Transform tra, UnityAction actionAtEnd = null)
    {
        // Starting from scale 1, swells to 1.1 over 0.2s and then shrinks to 0 over 0.15s.
        // actionAtEnd runs once the 0.35s have passed.
        AniNumTra outani = new AniNumTra(tra, 1).AddAniP(1.1f, 0.2f).AddAniP(0, 0.15f);
        outani.actionAtEnd = actionAtEnd;
    }
    /// <summary>
    /// Fades the mask's alpha from 0 to 0.5 over 0.3s and places the mask directly before the given
    /// view in sibling order, so it draws beneath that view and over earlier siblings.
    /// </summary>
    public void AniOpenMask(Transform tra)
    {
        new AniNumImaCol(mask.GetComponent<Image>(), 0).AddAniP(0.5f, 0.3f);
        mask.gameObject.SetActive(true);
        // SetSiblingIndex counts positions after the mask leaves its slot. With the mask at 1 and
        // the view at 3, index 2 puts the mask just before the view. With the mask after a view at
        // 1, index 1 pushes the view to 2.
        var num = tra.GetSiblingIndex();
        if (num == 0)
            mask.SetAsFirstSibling();
        else
            mask.SetSiblingIndex(mask.GetSiblingIndex() < num ? num - 1 : num);
    }
    /// <summary>
    /// Fades from 0.5 to 0 over 0.3s and deactivates the mask only at the end, so the mask stays
    /// visible for the whole fade.
    /// </summary>
    public void AniCloseMask()
    {
        AniNumImaCol outani = new AniNumImaCol(mask.GetComponent<Image>(), 0.5f).AddAniP(0, 0.3f);
        outani.actionAtEnd = delegate { mask.gameObject.SetActive(false); };
    }
    #endregion
    /// <summary> 数据交互 </summary>
    #region
    public void DoWebRequest(string url, WWWForm form, System.Action<string> action)
    {
        // The coroutine runs on this MonoBehaviour, so the request stops if the Manager's
        // GameObject is deactivated or destroyed.
        StartCoroutine(WebRequest(url, form, action));
    }
    public void DoWebRequest<T>(string url, WWWForm form, System.Action<T> action, System.Action<T> failAction) where T : NodeJson
    {
        WebRequest<T>(url, form, action, failAction);
    }
    /// <summary>
    /// A null form sends a GET and a form sends a POST. On any error that WWW reports, a tips view
    /// shows the error text and action is not called.
    /// </summary>
    public IEnumerator WebRequest(string url, WWWForm form, System.Action<string> action)
    {
        Debug.Log("wwwSend:" + url);
        WWW www;
        if (form == null)
        {
            www = new WWW(url);
        }
        else
        {
            www = new WWW(url, form);
        }
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Ins.OpenTips("提示", www.error, "取消");
        }
        else
        {
            Debug.Log("wwwReceive:" + url + "  " + www.text);
            action(www.text);
        }
        www.Dispose();
    }
    /// <summary>
    /// Parses the reply into T and routes it by its success field: "0" goes to failAction and any
    /// other value goes to successAction. A request that fails at the network level calls neither,
    /// because the inner action only runs when there is no error.
    /// </summary>
    void WebRequest<T>(string url, WWWForm form, System.Action<T> successAction, System.Action<T> failAction) where T : NodeJson
    {
        StartCoroutine(WebRequest(url, form, (json) =>
        {
            var node = JsonUtility.FromJson<T>(json);
            if (node.success == "0")
            {
                failAction(node);
            }
            else
            {
                successAction(node);
            }
        }));
    }
    #endregion
    #region 返回手机处理
    /// <summary>
    /// Plays the MousePanel animation if one exists, then notifies the native host for the current
    /// platform. On other platforms only the animation and the log run.
    /// </summary>
    public void ReturnBack()
    {
        Debug.Log("ReturnBack");
        if (MousePanel.Ins != null)
        {
            MousePanel.Ins.RAnimaStart();
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            Andr.PluginCall("ClickBackToAnd");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ClickBackToIOS();
        }
    }
    #endregion
    #region 点击主页返回
    public void HomeBack()
    {
        Debug.Log("HomeBack");
        if (Application.platform == RuntimePlatform.Android)
        {
            Andr.PluginCall("ClickHomeBackToAnd");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ClickHomeBackToIOS();
        }
    }
    #endregion
    #region 余额充值返回
    public void RechangeBack()
    {
        Debug.Log("RechangeBack");
        if (Application.platform == RuntimePlatform.Android)
        {
            Andr.PluginCall("ClickRechangeBackToAnd");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ClickRechangeBackToIOS();
        }
    }
    #endregion
    #region 保存成功返回
    public void SaveSuccessBack()
    {
        Debug.Log("SaveSuccessBack");
        if (Application.platform == RuntimePlatform.Android)
        {
            Andr.PluginCall("SaveSuccessBackToAnd");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SaveSuccessBackToIOS();
        }
    }
    #endregion

    #region 将引导充值key传回
    /// <summary>
    /// On Android the key goes as a single string argument to GuideKeyBackToAnd. On iOS, DataToIOS
    /// receives the method name and the key.
    /// </summary>
    public void GuideKeyBack(string guideKey)
    {
        Debug.Log("GuideKeyBack " + guideKey);
        if (Application.platform == RuntimePlatform.Android)
        {
            Andr.PluginCall("GuideKeyBackToAnd", guideKey);
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            DataToIOS("GuideKeyBackToIOS", guideKey);
        }
    }
    #endregion
    #region 给mr转换字符串
    /// <summary>
    /// Entry point for ruler data from outside. The call is skipped while magruMoving is null,
    /// which is the case until Start has run.
    /// </summary>
    public void NewMagicRulerMess(string str)
    {
        if (magruMoving != null)
        {
            magruMoving.NewMagicRulerMess(str);
        }
    }
    #endregion
    #region 打开界面用字符
    /// <summary>
    /// The name must match a ViewID member exactly, and Enum.Parse throws on anything else. For
    /// example, "MGDESIGN_VIEW" works but "MgDesign_View" does not.
    /// </summary>
    public void OpenNewUIViewStr(string viewStr)
    {
        OpenNewUIView((ViewID)System.Enum.Parse(typeof(ViewID), viewStr));
    }
    #endregion
    #region UnityWeb方法
    /// <summary>
    /// These are bound to native functions in the iOS build. Callers in this class only reach them
    /// when the platform is IPhonePlayer.
    /// </summary>
    [DllImport("__Internal")]
    public static extern void DataToIOS(string name, string call);

    [DllImport("__Internal")]
    public static extern void ClickBackToIOS();

    [DllImport("__Internal")]
    public static extern void ClickHomeBackToIOS();

    [DllImport("__Internal")]
    public static extern void ClickRechangeBackToIOS();

    [DllImport("__Internal")]
    public static extern void SaveSuccessBackToIOS();

    /// <summary>
    /// Copies the host's JSON into MagruMoving's static fields. The numeric fields arrive as
    /// strings and go through int.Parse, which throws on empty or non-numeric text and leaves every
    /// field after it unset.
    /// </summary>
    public void JsonDataMagru(string json)
    {
        MagruJson MagruJson = JsonUtility.FromJson<MagruJson>(json);
        MagruMoving.saveUrl = MagruJson.saveUrl;
        MagruMoving.buyUrl = MagruJson.buyUrl;
        MagruMoving.userid = MagruJson.userid;
        MagruMoving.id = MagruJson.id;
        MagruMoving.money = int.Parse(MagruJson.money);
        MagruMoving.price = int.Parse(MagruJson.price);
        MagruMoving.title = MagruJson.title;
        MagruMoving.categoryId = int.Parse(MagruJson.categoryId);
        MagruMoving.colorId = int.Parse(MagruJson.colorId);
        MagruMoving.is_Bought = int.Parse(MagruJson.is_Bought);
        // Any value other than "0" counts as true, so "1", "true" and an empty string all set the
        // flag.
        MagruMoving.isSelf = MagruJson.isSelf == "0" ? false : true;
        MagruMoving.isEnglish = MagruJson.isEnglish == "0" ? false : true;
        // An empty key falls back to "000", one unseen-guide character for each of the three
        // screens that OutGuideKey maps.
        MagruMoving.guideKey = MagruJson.guideKey == string.Empty ? "000" : MagruJson.guideKey;

        // With empty ruler data, NewMagicRulerMess is not called, so no ruler is rebuilt.
        if (MagruJson.magruData != string.Empty)
        {
            NewMagicRulerMess(MagruJson.magruData);
        }
    }
    #endregion
}
