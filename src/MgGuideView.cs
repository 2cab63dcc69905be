/*
 * Runs a step-by-step guide overlay: a dark mask with a rounded hole over the element being
 * explained, a text box and close/next buttons. Register builds the mask texture at RagBg's size
 * and listens for "d5da" to size one highlight. Starting reads gmid to pick a GuideM list from the
 * English or Chinese message set, then shows the first entry. Each entry names a child of Detail
 * whose parts set where the shared hole, arrow, text and buttons go; the last entry's next button
 * closes the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MgGuideView : UIView {
	Transform detail;
	Transform ragBg;
	private Texture2D ragBgTex;
	private Texture2D shadeTex;
	Transform daP;
	Image jtP;
	Image CallP;
	Text TextP;
	Button ButtonClose;
	Button ButtonNext;
	Button ButtonCancelShot;
	Button ButtonShot;
	/// <summary>
	/// Chooses which guide list Starting loads.
	/// </summary>
	public GuideViewID gmid = GuideViewID.GUIDESIGH;
	List<GuideM> gmlist;
	/// <summary>
	/// Index into gmlist; -1 before the first entry.
	/// </summary>
	int gmIndex;
	/// <summary>
	/// Size of RagBg's rect; the mask texture is gridWH pixels.
	/// </summary>
	Vector2 gridWH = Vector2.one;
	#region 必须实现的4个方法
	public override void Register() {
		GetUIObj("MgGuide");
		Compon(ref ragBg, "RagBg");
		Compon(ref detail, "Detail");
		Compon(ref daP, "RagBg/daP");
		Compon(ref jtP, "RagBg/jtP");
		Compon(ref CallP, "RagBg/CallP");
		Compon(ref TextP, "RagBg/TextP");
		Compon(ref ButtonClose, "RagBg/ButtonClose");
		Compon(ref ButtonNext, "RagBg/ButtonNext");
		gridWH = ragBg.GetComponent<RectTransform>().rect.size;
		CreateRagBgTexture(ref ragBgTex, new Color(0, 0, 0, 0.5f));
		Manager.Ins.actionS += (d5da, n)=> {
			if (d5da == "d5da") {
				RectTransform rdb=detail.Find("d5/da").GetComponent<RectTransform>();
				// The highlight is the sender's size plus 272 by 52, moved left by half the
				// sender's width.
				rdb.sizeDelta = ((RectTransform)n).sizeDelta + new Vector2(272, 52);
				rdb.localPosition = ((RectTransform)n).localPosition + new Vector3(-((RectTransform)n).sizeDelta.x / 2, 0, 0);
			}
		};
	}
	public override void Starting() {
		uiobj.SetActive(true);
		GuideListToCreateView(MagruMoving.isEnglish, gmid);
	}
	public override void Ending() {
		uiobj.SetActive(false);
	}
	#endregion
	/// <summary>
	/// Clears isOnShot before reopening the design view, so the design view's Ending will later
	/// restore the saved order.
	/// </summary>
	public void CancelShotButton() {
		Manager.Ins.magruMoving.isOnShot = false;
        Manager.Ins.CloseOldUIView(ViewID.MGSCREENSHOT_VIEW);
        Manager.Ins.OpenNewUIView(ViewID.MGDESIGN_VIEW);

    }
	/// <summary>
	/// 创建画布遮盖
	/// </summary>
	private void CreateRagBgTexture(ref Texture2D texture2D,Color color) {
		// gridWH comes from RagBg's rect and is truncated to whole pixels; every pixel gets the
		// given color.
		texture2D = new Texture2D((int)gridWH.x, (int)gridWH.y);
		for (int w = 0; w < gridWH.x; w++) {
			for (int h = 0; h < gridWH.y; h++) {
				texture2D.SetPixel(w, h, color);
			}
		}
		texture2D.Apply();
	}
	/// <summary>
	/// Clears a rounded rectangle the size of Da in a new copy of the mask, and destroys the
	/// previous copy. Corners use radius soft, which is 15 but no more than the smaller half
	/// side. For a 100x40 box, soft is 15.
	/// </summary>
	private void ShadeBg(Transform Da) {
		Vector2 Size = Da.GetComponent<RectTransform>().rect.size;
		Vector2 Pos = Da.GetComponent<RectTransform>().localPosition;

		if (shadeTex != null) Texture2D.Destroy(shadeTex);
		// The copy keeps ragBgTex fully shaded for later calls; destroying the old copy keeps them
		// from building up.
		Texture2D texture2D = shadeTex = Texture2D.Instantiate(ragBgTex);
		float shadeY = 0;
		float extern_radiu = Size.x / 2 + shadeY;
		float extern_radiu_h = Size.y / 2 + shadeY;
		float soft = Mathf.Clamp(15, 0, extern_radiu < extern_radiu_h ? extern_radiu : extern_radiu_h);
		gridWH = ragBg.GetComponent<RectTransform>().rect.size;
		// Turns the center-based local position into texture pixels from the lower left. For a 800
		// wide mask, a 100 wide box at x 50 starts at pixel 400.
		int aPosX = (int)((gridWH.x / 2) - extern_radiu + Pos.x);//human坐标转unity
		int aPosY = (int)((gridWH.y / 2) - extern_radiu_h + Pos.y);
		for (int w = 0; w < (extern_radiu) * 2; w++) {
			for (int h = 0; h < (extern_radiu_h) * 2; h++) {
				// dx and dy are how far past the straight edges the pixel lies; zero or less means
				// it lies on the straight part of that axis.
				float dx = Mathf.Abs(extern_radiu - w) - (extern_radiu - soft);
				float dy = Mathf.Abs(extern_radiu_h - h) - (extern_radiu_h - soft);
				// In a corner, dr is the arc's offset at this dx; with soft 15, dx 15 gives dr 0,
				// so the outermost corner pixel stays shaded.
				float dr = dx < 0 ? 0 : Mathf.Pow(soft * soft - dx * dx, 0.5f);
				if ((dx > 0 && dy > 0 && dr > dy) || (dx <= 0 || dy<=0)) {//边线和四个角显示
					texture2D.SetPixel(aPosX + w, aPosY + h, Color.clear);
				} else {
					continue;
				}

			}
		}
		texture2D.Apply();
		ragBg.GetComponent<RawImage>().texture = texture2D;
		ragBg.GetComponent<RawImage>().color = Color.white;
	}
	/// <summary>
	/// UIAni.BeSame is called with each shared element and its matching child: da, jt, call, tex,
	/// buc, bun.
	/// </summary>
	void CreateNewGuide(Transform DetailChild,string guiText="", bool isFinaly=false,bool isEnglish=false) {
		UIAnimal.UIAni.BeSame(daP, DetailChild.Find("da"));
		UIAnimal.UIAni.BeSame(jtP, DetailChild.Find("jt"));
		UIAnimal.UIAni.BeSame(CallP, DetailChild.Find("call"));
		UIAnimal.UIAni.BeSame(TextP, DetailChild.Find("tex"));
		TextP.text = guiText;
		UIAnimal.UIAni.BeSame(ButtonClose, DetailChild.Find("buc"));
		ButtonClose.onClick.RemoveAllListeners();
		ButtonClose.onClick.AddListener(CloseGuideView);
		UIAnimal.UIAni.BeSame(ButtonNext, DetailChild.Find("bun"));
		// The next button's image comes from the UIEng or UI folder, with a separate image for the
		// last entry.
		ImageChange(ref ButtonNext, "Prefab/"+ (isEnglish==true? "UIEng" : "UI")+"/"+(isFinaly == true ? "guide知道了" : "guide下一步"));
		ButtonNext.onClick.RemoveAllListeners();
		ButtonNext.onClick.AddListener(() => {
			if (isFinaly) CloseGuideView();
			else NextGuideView(isEnglish);
		});
		ragBg.gameObject.SetActive(true);
		// The hole follows daP's rect as it stands after BeSame.
		ShadeBg(daP);
	}
	void NextGuideView(bool isEnglish = false) {
		gmIndex++;
		if (gmIndex < gmlist.Count) {
			// The third argument is true on the last entry: with 3 entries, index 2.
			CreateNewGuide(detail.Find(gmlist[gmIndex].viewString), gmlist[gmIndex].guideText, gmIndex >= (gmlist.Count - 1),isEnglish);
		}
	}
	void GuideListToCreateView(bool isEnglish, GuideViewID gmid) {
		// gmid must be a key in guideMessDic.
		GuideMess gm = isEnglish ? (GuideMess)new GuideEnglish() : new GuideChinese();
		gmlist = gm.guideMessDic[gmid];
		// Starting from -1 lets NextGuideView show entry 0.
		gmIndex = -1;
		NextGuideView(isEnglish);
	}
	void CloseGuideView() {
		ragBg.gameObject.SetActive(false);
		Manager.Ins.CloseOldUIView(ViewID.MGGUIDE_VIEW);
	}
}
