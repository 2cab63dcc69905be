/*
 * Shows the save dialog for a designed ruler. On show it fills the name from MagruMoving.title and
 * displays the screenshot that MgScreenShotView stored in MagruMoving.rulerTexture2D. On save it
 * validates the step string, category, name and screenshot, then posts them through
 * Manager.Ins.DoWebRequest. A reply whose success field is not "0" shows a tip, calls
 * SaveSuccessBack and returns to the design view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 魔尺保存界面
/// </summary>
public class MgSaveUserCodeView : UIView
{
    /// <summary>
    /// 取消 >> 魔尺设计界面
    /// </summary>
    public Button ButtonCancel;

    /// <summary>
    /// 保存 >> 上传魔尺
    /// </summary>
    public Button ButtonSave;

    /// <summary>
    /// 魔尺标题输入框
    /// </summary>
    public InputField inputMgName;

    /// <summary>
    /// 魔尺截图背景
    /// </summary>
    public RawImage RagBg;

    /// <summary>
    /// 错误说明
    /// </summary>
    public Text lblErrorMsg;

    /// <summary>
    /// 魔尺名称文本
    /// </summary>
    public Text lblMgName;

    /// <summary>
    /// 魔尺输入框提示文本
    /// </summary>
    public Text Placeholder;
    public override void Register()
    {
        GetUIObj("MgSaveUserCodeView");
        Compon<Button>(ref ButtonCancel, "Rag/ButtonCancel");
        Compon<Button>(ref ButtonSave, "Rag/ButtonSave");
        Compon<InputField>(ref inputMgName, "InputMgName");
        Compon<RawImage>(ref RagBg, "RagBg");
        Compon<Text>(ref lblErrorMsg, "InputMgName/lblErrorMsg");

        //注册
        ButtonAddListening(ButtonCancel, ()=> { CancelButton(); });
        ButtonAddListening(ButtonSave, ()=> { UploadPNG(); });

        // The name label and placeholder are looked up only in English mode, so lblMgName and
        // Placeholder stay unassigned otherwise.
        if (MagruMoving.isEnglish)
        {
            ButtonCancel.GetComponentInChildren<Text>().text = "Cancel";
            ButtonSave.GetComponentInChildren<Text>().text = "Confirm";

            Compon<Text>(ref lblMgName, "lblMgName");
            Compon<Text>(ref Placeholder, "InputMgName/Placeholder");

            lblMgName.GetComponentInChildren<Text>().text = "Name";
            Placeholder.GetComponentInChildren<Text>().text = "Please enter a name";
        }
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Starting()
    {
        uiobj.SetActive(true);

        // Refills the name and clears any old error on every show; the background is replaced only
        // when a texture exists, so otherwise it keeps the previous one.
        CloseWindow();

        //玩家保存魔尺截图
        if (MagruMoving.rulerTexture2D != null)
        {
            RagBg.texture = MagruMoving.rulerTexture2D;
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public override void Ending()
    {
        inputMgName.text = string.Empty;
        lblErrorMsg.text = string.Empty;
        uiobj.SetActive(false);
    }

    /// <summary>
    /// 魔尺标题
    /// </summary>
    private void CloseWindow()
    {
        inputMgName.text = MagruMoving.title;
        lblErrorMsg.text = string.Empty;
    }

    /// <summary>
    /// 取消 >> 魔尺设计界面
    /// </summary>
    public void CancelButton()
    {
        // Resets the shot flag on the shared MagruMoving before swapping views; the
        // successful-save callback also ends here.
        Manager.Ins.magruMoving.isOnShot = false;
        Manager.Ins.CloseOldUIView(ViewID.MGSAVEUSERCODE_VIEW);
        Manager.Ins.OpenNewUIView(ViewID.MGDESIGN_VIEW, false);
    }


    /// <summary>
    /// png上传 参数
    /// </summary>
    private void UploadPNG()
    {
        // Clearing first lets the emptiness test after the checks tell whether any check in this
        // call failed.
        lblErrorMsg.text = string.Empty;

        string key = Manager.Ins.magruMoving.orderLongSim;
        string url = MagruMoving.saveUrl;
        string userid = MagruMoving.userid;
        string mgId = MagruMoving.id;
        int colorId = MagruMoving.colorId;
        int category = MagruMoving.categoryId;
        int modelType = MagruMoving.rulerShape;

        // Without a screenshot the bytes stay null, and the check below shows the message.
        byte[] bt = MagruMoving.rulerTexture2D != null ? MagruMoving.rulerTexture2D.EncodeToPNG() : null;

        Debug.Log(key);

        // Each failing check overwrites the label, so only the last failing one shows: an empty
        // name and no screenshot shows only the screenshot message. Any non-empty label returns
        // before the form is built, which keeps a null bt away from Convert.ToBase64String.
        if (MagruMoving.isEnglish)
        {
            if (string.IsNullOrEmpty(key))
            {
                lblErrorMsg.text = "Steps must not be empty！";
            }

            if (category == 0)
            {
                lblErrorMsg.text = "Classification should not be empty！";
            }

            if (string.IsNullOrEmpty(inputMgName.text))
            {
                lblErrorMsg.text = "The title should not be empty！";
            }

            if (bt == null)
            {
                lblErrorMsg.text = "Screenshots must not be empty！";
            }

            if (!string.IsNullOrEmpty(lblErrorMsg.text)) return;
        }
        else {
            if (string.IsNullOrEmpty(key))
            {
                lblErrorMsg.text = "用户步骤不能为空！";
            }

            if (category == 0)
            {
                lblErrorMsg.text = "魔尺分类不能为空！";
            }

            if (string.IsNullOrEmpty(inputMgName.text))
            {
                lblErrorMsg.text = "模型标题不能为空！";
            }

            if (bt == null)
            {
                lblErrorMsg.text = "模型截图不能为空！";
            }

            if (!string.IsNullOrEmpty(lblErrorMsg.text)) return;
        }


        // The screenshot is sent as Base64 text of the PNG bytes in an ordinary form field.
        WWWForm form = new WWWForm();
        form.AddField("color_id", colorId);
        form.AddField("category", category);
        form.AddField("main_code", key);
        form.AddField("title", inputMgName.text);
        form.AddField("type", modelType);
        form.AddField("userid", userid);
        form.AddField("image", System.Convert.ToBase64String(bt));
        // The id field is sent only when MagruMoving.id is neither null nor empty; otherwise the
        // form has no id.
        if (mgId != string.Empty && mgId != null) { form.AddField("id", mgId); }

        System.Action<string> act = (json) =>
        {
            NodeJson _NodeJson = JsonUtility.FromJson<NodeJson>(json);
            // Any success value other than the string "0" counts as saved; on "0" the server's
            // error_msg is shown and the dialog stays open.
            if (_NodeJson.success != "0")
            {
                if (MagruMoving.isEnglish)
                { Manager.Ins.OpenTips("Tips", "Save successful！", "Confirm"); }
                else { Manager.Ins.OpenTips("提示", "保存成功！", "确定"); }

                Manager.Ins.SaveSuccessBack();
                CancelButton();
            }
            else {
                lblErrorMsg.text = _NodeJson.error_msg;
            }
        };

        Manager.Ins.DoWebRequest(url, form, act);
    }

    /// <summary>
    /// 定时器
    /// </summary>
    /// <param name="time"></param>
    /// <param name="act"></param>
    /// <returns></returns>
    public IEnumerator Timer(float time, System.Action act)
    {
        // Counts down in whole seconds: with time 3 it shows 3, 2 and 1 a second apart, then
        // invokes act. The message is Chinese regardless of language.
        while (time > 0)
        {
            yield return new WaitForSeconds(1);
            lblErrorMsg.text = "保存成功，" + time + "秒后关闭！";
            Debug.Log("当前秒数---" + time);
            time--;
        }

        if (act != null)
            act();
    }
}
