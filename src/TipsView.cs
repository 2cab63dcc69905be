/*
 * Shows a modal tip with a title, a message and either one closing button or a cancel/confirm
 * pair. Callers assign a TipsData to the data property, which registers the view on first use and
 * copies the texts. It also picks the button layout by whether a Recharge callback was given.
 * Showing and hiding go through Manager's view and mask animations.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 提示窗口
/// </summary>
public class TipsView : UIView
{
    /// <summary>
    /// 提示文档 >> 提示内容
    /// </summary>
    public Text TextMessage;

    /// <summary>
    /// 提示文档 >> 文本标题
    /// </summary>
    public Text TextTip;

    /// <summary>
    /// 单按钮模式 >> 确认按钮
    /// </summary>
    public Button ButtonTipCancel1;

    /// <summary>
    /// 双按钮模式 >> 取消按钮
    /// </summary>
    public Button ButtonTipCancel2;

    /// <summary>
    /// 双按钮模式 >> 确认按钮
    /// </summary>
    public Button ButtonTipBuy;

    /// <summary>
    /// 确认按钮回调
    /// </summary>
    private UnityAction Recharge;

    public override void Register()
    {
        GetUIObj("TipsView");
        Compon<Text>(ref TextTip, "TextTip");
        Compon<Text>(ref TextMessage, "TextMessage");
        Compon<Button>(ref ButtonTipCancel1, "ButtonTipCancel1");
        Compon<Button>(ref ButtonTipCancel2, "ButtonTipCancel2");
        Compon<Button>(ref ButtonTipBuy, "ButtonTipBuy");

        //注册
        ButtonAddListening(ButtonTipCancel1, CloseTipsDia);
        ButtonAddListening(ButtonTipCancel2, CloseTipsDia);
        // Calls the callback from the most recent data whose Recharge was non-null.
        ButtonAddListening(ButtonTipBuy, () => { Recharge(); });
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Starting()
    {
        Manager.Ins.AniOpenView(uiobj.transform);
        Manager.Ins.AniOpenMask(uiobj.transform);

        uiobj.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public override void Ending()
    {
        // The object is deactivated only in the close animation's callback, so it stays visible
        // while animating out.
        Manager.Ins.AniCloseView(uiobj.transform, () =>
        {
            uiobj.SetActive(false);
        });
        Manager.Ins.AniCloseMask();
    }

    /// <summary>
    /// 取消按钮
    /// </summary>
    public void CloseTipsDia()
    {
        Manager.Ins.CloseOldUIView(ViewID.TIPS_VIEW);
    }


    public TipsData data
    {
        set
        {
            // Data may be set before the view is shown, so it registers first to make sure the
            // buttons and texts are looked up.
            if (!isRegistered) { Register(); }
            isRegistered = true;

            // Empty names keep the current captions; button1Name sets both the single-mode and the
            // paired cancel captions. A null title or message likewise keeps the previous text.
            if (value.button1Name != string.Empty)
            {
                ButtonTipCancel1.GetComponentInChildren<Text>().text = value.button1Name;
                ButtonTipCancel2.GetComponentInChildren<Text>().text = value.button1Name;
            }
            if (value.button2Name != string.Empty)
            {
                ButtonTipBuy.GetComponentInChildren<Text>().text = value.button2Name;
            }
            if (value.tipStr != null)
            {
                TextTip.text = value.tipStr;
            }
            if (value.messageStr != null)
            {
                TextMessage.text = value.messageStr;
            }

            // With a callback the pair shows and the single button hides; without one only the
            // single button shows, and the earlier Recharge is kept but its button stays hidden.
            bool isR = value.Recharge != null;
            if (isR) { Recharge = value.Recharge; }

            ButtonTipCancel1.gameObject.SetActive(!isR);
            ButtonTipCancel2.gameObject.SetActive(isR);
            ButtonTipBuy.gameObject.SetActive(isR);
        }
    }
}

public class TipsData
{
    public string tipStr;
    public string messageStr;
    public string button1Name = string.Empty;
    public string button2Name = string.Empty;
    public UnityAction Recharge;
}
