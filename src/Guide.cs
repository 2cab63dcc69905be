/*
 * Holds the per-language help texts for the guide view, grouped by the screen they belong to. Each
 * entry pairs a short key with its text. The base constructor calls the virtual Start, so a
 * subclass fills guideMessDic as soon as it is constructed, with no separate setup call. The
 * Chinese and English subclasses fill the same three screen IDs with the same keys in the same
 * order and differ only in text.
 */
using System.Collections.Generic;

/// <summary>
/// A single guide entry: viewString is its short key, such as d1, and guideText is the text shown
/// for it.
/// </summary>
public class GuideM
{
    public string viewString;
    public string guideText;
    public GuideM(string viewString, string guideText)
    {
        this.viewString = viewString;
        this.guideText = guideText;
    }
}
public class GuideMess
{
    /// <summary>
    /// Stays null on a plain GuideMess, whose Start does nothing; only the subclasses create it.
    /// </summary>
    public Dictionary<GuideViewID, List<GuideM>> guideMessDic;
    public GuideMess()
    {
        // This is a virtual call from the constructor, so the override runs before any subclass
        // constructor body. That works here because the overrides only set this base-class field.
        Start();
    }
    public virtual void Start()
    {

    }
}
public class GuideChinese : GuideMess
{
    public override void Start()
    {
        guideMessDic = new Dictionary<GuideViewID, List<GuideM>>();
        List<GuideM> list = new List<GuideM>();
        list.Add(new GuideM("d1", "还原模型初始视角"));
        list.Add(new GuideM("d2", "保存新模型"));
        list.Add(new GuideM("d3", "一只手指触屏可以控制魔尺造型的旋转不同角度"));
        list.Add(new GuideM("d4", "两只手指触屏可以控制魔尺造型的位移与远近"));
        list.Add(new GuideM("d5", "选择操作魔尺的节点"));
        list.Add(new GuideM("d6", "返回上一步，可以控制撤销到你搭建的步骤的上一步"));
        list.Add(new GuideM("d7", "控制魔尺造型的向左/向右的旋转"));
        list.Add(new GuideM("d8", "上传模型到后台审核"));
        // Dictionary.Add throws on a repeated key, so each screen ID can be added only once per
        // Start.
        guideMessDic.Add(GuideViewID.GUIDESIGH, list);

        // Each screen needs a fresh list. Reusing the previous one would also put the next
        // screen's entries under the key just added.
        list = new List<GuideM>();
        list.Add(new GuideM("e1", "还原模型初始视角"));
        list.Add(new GuideM("e2", "一只手指触屏可以控制魔尺造型的旋转不同角度"));
        list.Add(new GuideM("e3", "两只手指触屏可以控制魔尺造型的位移与远近"));
        list.Add(new GuideM("e4", "自动播放魔尺造型搭建的教程步骤"));
        list.Add(new GuideM("e5", "一步步控制魔尺造型搭建的教程步骤"));
        list.Add(new GuideM("e6", "拖动进度条可以控制魔尺造型至任意搭建教程步骤"));
        guideMessDic.Add(GuideViewID.GUIPLAYER, list);
        list = new List<GuideM>();
        list.Add(new GuideM("f1", "点击支付拼豆查看教程"));
        guideMessDic.Add(GuideViewID.GUIBUYMODEL, list);
    }
}
/// <summary>
/// Matches GuideChinese key for key and screen for screen, so either subclass yields the same
/// dictionary shape.
/// </summary>
public class GuideEnglish : GuideMess
{
    public override void Start()
    {
        guideMessDic = new Dictionary<GuideViewID, List<GuideM>>();
        List<GuideM> list = new List<GuideM>();
        list.Add(new GuideM("d1", "Restore the initial view of the model"));
        list.Add(new GuideM("d2", "Save the new model"));
        list.Add(new GuideM("d3", "One finger touch screen can control the magic ruler shape rotation different angles"));
        list.Add(new GuideM("d4", "Two fingers touch the screen can control the displacement and distance of magic ruler"));
        list.Add(new GuideM("d5", "Select the node that operates the magic ruler"));
        list.Add(new GuideM("d6", "Back to the previous step, you can control undo to the previous step of your setup"));
        list.Add(new GuideM("d7", "Control the left/right rotation of the magic ruler"));
        list.Add(new GuideM("d8", "Upload model to background audit"));
        guideMessDic.Add(GuideViewID.GUIDESIGH, list);

        list = new List<GuideM>();
        list.Add(new GuideM("e1", "Restore the initial view of the model"));
        list.Add(new GuideM("e2", "One finger touch screen can control the magic ruler shape rotation different angles"));
        list.Add(new GuideM("e3", "Two fingers touch the screen can control the displacement and distance of magic ruler"));
        list.Add(new GuideM("e4", "Automatically play the tutorial steps of magic ruler modeling and building"));
        list.Add(new GuideM("e5", "Step by step control magic ruler modeling building tutorial steps"));
        list.Add(new GuideM("e6", "Drag the progress bar to control the magic ruler shape to any building tutorial steps"));
        guideMessDic.Add(GuideViewID.GUIPLAYER, list);
        list = new List<GuideM>();
        list.Add(new GuideM("f1", "Click to pay for the pinto tutorial"));
        guideMessDic.Add(GuideViewID.GUIBUYMODEL, list);
    }
}
