/*
 * Darkens the screen around the rag frame and, on save, captures the framed region into a texture.
 * Register builds the shade once from the current RectTransform sizes. The capture coroutine waits
 * for rendering to finish and reads the pixels. It then stores the texture in
 * MagruMoving.rulerTexture2D and switches to the save view, which shows and uploads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 魔尺截图界面
/// </summary>
public class MgScreenShotView : UIView
{
    /// <summary>
    /// 魔尺框
    /// </summary>
    public Transform rag;
    /// <summary>
    /// 遮罩背景
    /// </summary>
    public Transform ragBg;
    /// <summary>
    /// 截图框上方标记点
    /// </summary>
    public Transform zuodingIma;
    /// <summary>
    /// 截图框侧边标记点
    /// </summary>
    public Transform xiaIma;
    /// <summary>
    /// 截图纹理
    /// </summary>
    public Texture2D t;

    /// <summary>
    /// 保存屏幕截图 >> 魔尺左上角返回
    /// </summary>
    public Button ButtonCancelShot;

    /// <summary>
    /// 保存屏幕截图 >> 魔尺右上角保存
    /// </summary>
    public Button ButtonShot;
    public override void Register()
    {
        GetUIObj("MgScreenShot");
        Compon<Button>(ref ButtonCancelShot, "Rag/ButtonCancelShot");
        Compon<Button>(ref ButtonShot, "Rag/ButtonShot");
        Compon(ref zuodingIma, "Rag/p1");
        Compon(ref xiaIma, "Rag/p2");
        Compon(ref rag, "Rag");
        Compon(ref ragBg, "RagBg");

        //注册
        ButtonAddListening(ButtonCancelShot, ()=> { CancelShotButton(); });
        // Runs as a coroutine because the capture must yield until the end of the frame before
        // reading the screen.
        ButtonAddListening(ButtonShot, ()=> { StartCorou(ScreenShot()); });

        if (MagruMoving.isEnglish)
        {
            ButtonCancelShot.GetComponentInChildren<Text>().text = "Cancel";
            ButtonShot.GetComponentInChildren<Text>().text = "Save";
        }

        // The shade is built once at registration, so later changes to the frame's size or
        // position are not reflected.
        ShadeBg();
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Starting()
    {
        uiobj.SetActive(true);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public override void Ending()
    {
        uiobj.SetActive(false);
    }

    /// <summary>
    /// 截图 - 魔尺 - 返回
    /// </summary>
    public void CancelShotButton()
    {
        Manager.Ins.magruMoving.isOnShot = false;

        Manager.Ins.CloseOldUIView(ViewID.MGSCREENSHOT_VIEW);
        Manager.Ins.OpenNewUIView(ViewID.MGDESIGN_VIEW, false);
    }
    /// <summary>
    /// 阴霾遮罩
    /// </summary>
    private void ShadeBg()
    {
        Debug.Log(ragBg);
        Vector2 ragBgSize = ragBg.GetComponent<RectTransform>().rect.size;
        Vector2 ragSize = rag.GetComponent<RectTransform>().rect.size;
        Vector2 ragPos = rag.GetComponent<RectTransform>().localPosition;

        Debug.Log(ragBgSize + "  " + ragSize + "  " + ragPos);

        //设置阴影遮罩
        Texture2D yyImg = new Texture2D((int)ragBgSize.x, (int)ragBgSize.y);
        // Pixels within half the frame size plus a 2 pixel margin of the frame centre become
        // clear; the rest become half-transparent black. With background 1000x800 and frame
        // 400x300 at local (0,0), columns 299 to 701 and rows 249 to 551 stay clear. A frame at
        // local x 50 clears columns 349 to 751.
        for (int i = 0; i < ragBgSize.x; i++)
        {
            for (int j = 0; j < ragBgSize.y; j++)
            {
                if (Mathf.Abs((ragBgSize.x / 2) - i + ragPos.x) < (ragSize.x / 2 + 2) && Mathf.Abs((ragBgSize.y / 2) - j + ragPos.y) < (ragSize.y / 2 + 2))
                {
                    yyImg.SetPixel(i, j, Color.clear);
                }
                else
                {
                    yyImg.SetPixel(i, j, new Color(0, 0, 0, 0.5f));
                }
            }
        }
        yyImg.Apply();

        ragBg.GetComponent<RawImage>().texture = yyImg;
        // A white tint leaves the generated texture's colours and alpha unchanged.
        ragBg.GetComponent<RawImage>().color = Color.white;
    }

    /// <summary>
    /// 魔尺截图
    /// </summary>
    /// <returns></returns>
    private IEnumerator ScreenShot()
    {
        int capx = 0;
        int capy = 0;
        int capwidth = 0;
        int capheight = 0;

        Image im = rag.GetComponent<Image>();
        yield return 0;
        Vector2 gridCa = rag.GetComponent<RectTransform>().rect.size;

        // Width is twice the horizontal gap from the frame centre to p2, height twice the vertical
        // gap to p1. Centre (540, 960), p2 at x 840 and p1 at y 1210 give 600x500, read from (240,
        // 710). Gaps are truncated to int before doubling, so both sizes are even.
        capx = Mathf.Abs((int)(im.gameObject.transform.position.x));

        capy = Mathf.Abs((int)(im.gameObject.transform.position.y));

        capwidth = Mathf.Abs((int)(xiaIma.gameObject.transform.position.x - im.gameObject.transform.position.x)) * 2;

        capheight = Mathf.Abs((int)(zuodingIma.gameObject.transform.position.y - im.gameObject.transform.position.y)) * 2;

        Debug.Log(capwidth + " , " + capheight + " , , " + gridCa.x + " , " + gridCa.y);

        // ReadPixels has to run after rendering completes, otherwise it reads an unfinished frame.
        yield return new WaitForEndOfFrame();

        t = new Texture2D(capwidth, capheight, TextureFormat.RGB24, false);

        t.ReadPixels(new Rect(capx - capwidth / 2, capy - capheight / 2, capwidth, capheight), 0, 0, false);

        t.Apply();

        // MgSaveUserCodeView.Starting shows this texture and UploadPNG encodes it.
        MagruMoving.rulerTexture2D = t;

        Manager.Ins.CloseOldUIView(ViewID.MGSCREENSHOT_VIEW);
        Manager.Ins.OpenNewUIView(ViewID.MGSAVEUSERCODE_VIEW, false);
    }
}
