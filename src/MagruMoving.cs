using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The ruler model: the settings the host sends, the order string and its steps, and the turning
/// of the joints. An order is a joint number and OrdDir.left or OrdDir.right, e.g. "7A"; step n
/// shows the first n-1 orders.
/// </summary>
public class MagruMoving
{
    public static string saveUrl;
    public static string buyUrl;
    public static string userid;
    public static string id;
    public static string title;
    public static string guideKey;
    public static int money;
    public static int price;
    public static int categoryId;
    public static int colorId;
    public static int is_Bought;
    public static bool isSelf;
    public static bool isEnglish;
    public static MagruPat magruPat = MagruPat.None;
    public static Texture2D rulerTexture2D;
    public static int rulerCount;
    public static Color rulerColor;
    public static int rulerShape;
    public static string orderLong = string.Empty;

    /// <summary>
    /// Degrees per second that a joint turns toward its target.
    /// </summary>
    const float turnSpeed = 360;
    /// <summary>
    /// Seconds between two steps of auto play.
    /// </summary>
    const float autoStepTime = 1;
    /// <summary>
    /// Both colours of the selected segment.
    /// </summary>
    static readonly Color selectColor = new Color(1, 0.6f, 0);

    public bool isAuto;
    public bool isOnShot;
    public string[] orders = new string[0];
    public int step = 1;
    public int stepMax = 1;
    public int tempNum = 2;
    public int tempNumMax;
    public int startOrderCount;

    MagruCreate magruCreate;
    List<GameObject> segments = new List<GameObject>();
    float[] angles = new float[0];
    float autoTimer;
    Transform selected;
    Colors selectedColors;

    public void Start()
    {
        magruCreate = new MagruCreate();
    }

    /// <summary>
    /// str is "count;;colour;;orders;;shape"; the old ruler is removed and the new one built.
    /// </summary>
    public void NewMagicRulerMess(string str)
    {
        var strs = str.Split(new[] { ";;" }, System.StringSplitOptions.None);
        rulerCount = int.Parse(strs[0]);
        rulerColor = Helper.ConvertToColor(strs[1]);
        orderLong = strs[2];
        rulerShape = int.Parse(strs[3]);
        magruCreate.DeleteMagicruler();
        segments = magruCreate.CreateMagicRuler();
        angles = new float[segments.Count];
        selected = null;
        tempNumMax = rulerCount;
        OrderRefresh();
    }

    public void OrderRefresh()
    {
        var matches = Regex.Matches(orderLong, "[0-9]+[" + OrdDir.left + OrdDir.right + "]");
        orders = new string[matches.Count];
        for (int i = 0; i < orders.Length; i++)
        {
            orders[i] = matches[i].Value;
        }
        stepMax = orders.Length + 1;
        step = Mathf.Clamp(step, 1, stepMax);
    }

    public void AstrictPlayerShow(int n)
    {
        step = Mathf.Clamp(n, 1, stepMax);
    }

    /// <summary>
    /// Puts every joint at its target at once, a frame later, when the old ruler is gone.
    /// </summary>
    public void OnPlayerShowIE()
    {
        Manager.Ins.StartCoroutine(PlayerShowIE());
    }

    IEnumerator PlayerShowIE()
    {
        yield return null;
        angles = Targets();
    }

    public void OnNextStep()
    {
        step = Mathf.Clamp(step + 1, 1, stepMax);
        Raise("slider", step);
    }

    public void OnPrevStep()
    {
        step = Mathf.Clamp(step - 1, 1, stepMax);
        Raise("slider", step);
    }

    public void Update()
    {
        if (!isAuto)
        {
            autoTimer = 0;
            return;
        }
        autoTimer += Time.deltaTime;
        if (autoTimer < autoStepTime) return;
        autoTimer = 0;
        OnNextStep();
        if (step >= stepMax)
        {
            isAuto = false;
            Raise("autoStop");
        }
    }

    /// <summary>
    /// Each joint turns about its segment's local z axis, so a turn carries the rest of the chain.
    /// </summary>
    public void LateUpdate()
    {
        var targets = Targets();
        for (int i = 0; i < segments.Count; i++)
        {
            angles[i] = Helper.TarFollow(angles[i], targets[i], turnSpeed * Time.deltaTime);
            segments[i].transform.localEulerAngles = new Vector3(0, 0, angles[i]);
        }
    }

    /// <summary>
    /// The angle of each joint after the first step-1 orders: +90 for A, -90 for C.
    /// </summary>
    float[] Targets()
    {
        var targets = new float[segments.Count];
        for (int i = 0; i < step - 1 && i < orders.Length; i++)
        {
            int joint = Joint(orders[i]);
            if (joint >= 1 && joint <= targets.Length) targets[joint - 1] += Turn(orders[i]);
        }
        return targets;
    }

    static int Joint(string order)
    {
        return int.Parse(order.Substring(0, order.Length - 1));
    }

    static float Turn(string order)
    {
        return order.EndsWith(OrdDir.left) ? 90 : -90;
    }

    void Raise(string str, object obj = null)
    {
        if (Manager.Ins.actionS != null) Manager.Ins.actionS(str, obj);
    }

    public void OnLeftButton()
    {
        PlayOrders(orderLong + tempNum + OrdDir.left);
    }

    public void OnRightButton()
    {
        PlayOrders(orderLong + tempNum + OrdDir.right);
    }

    public void OnBackButton()
    {
        if (orders.Length > startOrderCount)
        {
            PlayOrders(string.Join(string.Empty, orders, 0, orders.Length - 1));
        }
    }

    /// <summary>
    /// Takes the new order string and plays up to its end, so the last turn is seen.
    /// </summary>
    void PlayOrders(string newOrderLong)
    {
        orderLong = newOrderLong;
        OrderRefresh();
        step = stepMax;
    }

    public Transform SelectC(int n)
    {
        return n >= 1 && n <= segments.Count ? segments[n - 1].transform : null;
    }

    /// <summary>
    /// Marks the selected segment in one colour; the one selected before gets its own back.
    /// </summary>
    public void Pour_Follow(Transform tra)
    {
        if (selected)
        {
            var materials = selected.GetComponentInChildren<MeshRenderer>().materials;
            materials[0].color = selectedColors.co1;
            materials[1].color = selectedColors.co2;
        }
        selected = tra;
        if (!tra) return;
        var mats = tra.GetComponentInChildren<MeshRenderer>().materials;
        selectedColors = new Colors(mats[0].color, mats[1].color);
        mats[0].color = selectColor;
        mats[1].color = selectColor;
    }

    /// <summary>
    /// The orders as saved: a turn is dropped with the next turn on the same joint when that one
    /// undoes it, e.g. "2A7A7C" gives "2A".
    /// </summary>
    public string orderLongSim
    {
        get
        {
            var kept = new List<string>(orders);
            for (int i = 0; i < kept.Count; i++)
            {
                int next = kept.FindIndex(i + 1, o => Joint(o) == Joint(kept[i]));
                if (next > 0 && Turn(kept[next]) == -Turn(kept[i]))
                {
                    kept.RemoveAt(next);
                    kept.RemoveAt(i);
                    i--;
                }
            }
            return string.Concat(kept);
        }
    }
}
