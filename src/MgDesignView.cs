/*
 * Runs the design screen, where the user edits the model's order one step at a time. On first
 * entry to design mode, Starting saves MagruMoving.orderLong and resets the step cursor. Ending
 * writes the saved copy back unless mM.isOnShot is set, so edits are kept only by going through
 * Save to the screenshot view. The step counter tempNum is kept between 2 and tempNumMax and is
 * copied into mM before each rotate or step change. Register also listens for "TempNumAdd" and
 * "TempNumSub" broadcasts on Manager.Ins.actionS, and sends "d5da" so the guide can place its
 * highlight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MgDesignView : UIView {
	private MagruMoving mM;
	private bool isOnAuto_;
	Button ButtonReturn;
	Button ButtonReset;
	Button ButtonSave;
	Button ButtonHome;
	Button ButtonLeft;
	Button ButtonRight;
	Button ButtonBack;
	Button ButtonNumUp;
	Button ButtonNumDown;
	Text TextIndex;
	Text TextNum;
	Transform numTextBg;
	/// <summary>
	/// Step counter shown to the user, kept within 2..tempNumMax.
	/// </summary>
	int tempNum = 2;
	int tempNumMax = 24;
	/// <summary>
	/// Copy of MagruMoving.orderLong taken when design mode is entered; Ending restores it.
	/// </summary>
	string orderLongTemp = string.Empty;
	/// <summary>
	/// The setter also writes mM.isAuto once mM is set in Register.
	/// </summary>
	private bool isOnAuto { 
		get { 
			return isOnAuto_;
		}
		set { 
			isOnAuto_ = value;
			if(mM != null) mM.isAuto = value;
		}
	}
	#region 必须实现的4个方法
	public override void Register() {
		GetUIObj("MgDesign");
		Compon(ref ButtonReturn, "ButtonReturn");
		Compon(ref ButtonReset, "ButtonReset");
		Compon(ref ButtonSave, "ButtonSave");
		Compon(ref ButtonHome, "ButtonHome");
		Compon(ref ButtonLeft, "ButtonLeft");
		Compon(ref ButtonRight, "ButtonRight");
		Compon(ref ButtonBack, "ButtonBack");
		Compon(ref ButtonNumUp, "TextNum/ButtonNumUp");
		Compon(ref ButtonNumDown, "TextNum/ButtonNumDown");
		Compon(ref TextIndex, "TextIndex");
		Compon(ref TextNum, "TextNum");
		Compon(ref numTextBg, "TextNumBg");
		ButtonAddListening(ButtonReturn, ()=> { 
			OnReturnButton(); 
		});
		ButtonAddListening(ButtonReset, () => { 
			MousePanel.Ins.RAnimaStart();
		});
		ButtonAddListening(ButtonSave, () => { 
			OnSaveButton(); 
		});
		ButtonAddListening(ButtonHome, () => { 
			OnHomeButton();
		});
		ButtonAddListening(ButtonLeft, ()=> { 
			OnLeftButton(); 
		});
		ButtonAddListening(ButtonRight, () => {
			OnRightButton(); 
		});
		ButtonAddListening(ButtonBack, () => { 
			OnBackButton();
		});
		ButtonAddListening(ButtonNumUp, () => { 
			OnNumUpButton();
		});
		ButtonAddListening(ButtonNumDown, () => { 
			OnNumDownButton();
		});
		if (MagruMoving.isEnglish) {
			ImageChange(ref ButtonReturn, "Prefab/UIEng/返回");
			ImageChange(ref ButtonReset, "Prefab/UIEng/复位");
			ImageChange(ref ButtonSave, "Prefab/UIEng/保存");
			ImageChange(ref ButtonLeft, "Prefab/UIEng/左转");
			ImageChange(ref ButtonRight, "Prefab/UIEng/右转");
			ImageChange(ref ButtonBack, "Prefab/UIEng/撤销");
			ImageChange(ref ButtonNumUp, "Prefab/UIEng/下一步");
			ImageChange(ref ButtonNumDown, "Prefab/UIEng/上一步");
        }
		mM = Manager.Ins.magruMoving;
		// Both handlers run for every broadcast and each reacts only to its own tag; the payload
		// is cast to int.
		Manager.Ins.actionS += (t, n) => {
			if (t == "TempNumAdd") TempNumAdd((int)n);
		};
		Manager.Ins.actionS += (t, n) => {
			if (t == "TempNumSub") TempNumAdd(-(int)n);
		};
		Manager.Ins.OpenGuideView(GuideViewID.GUIDESIGH);
		// delayD5da waits two frames before it reads TextNum's rect.
		StartCorou (delayD5da());
	}
	public override void Starting() {
		uiobj.SetActive(true);
		// The reset runs only when coming from another mode, so returning from the screenshot view
		// keeps the current step and the saved order.
		if (MagruMoving.magruPat != MagruPat.Design) {
			MagruMoving.magruPat = MagruPat.Design;
			orderLongTemp = MagruMoving.orderLong;
			tempNum = mM.tempNum = 2;
			Debug.Log(mM.tempNumMax + " " + mM.stepMax);
			tempNumMax = mM.tempNumMax;
			// The design view starts with all steps shown.
			mM.step = mM.stepMax;
			mM.startOrderCount = 0;
		}
	}
	IEnumerator delayD5da() {
		yield return 0;
		yield return 0;
		// Sends TextNum's RectTransform; MgGuideView sizes its "d5/da" highlight from it.
		Manager.Ins.actionS("d5da", TextNum.GetComponent<RectTransform>());
	}
	public override void Updating() {
		#region 更新时做的事
		TextShow();
		#endregion
	}
	public override void Ending() {
		// isOnShot is true only after Save, so leaving any other way discards the edits.
		if (!mM.isOnShot) {
			MagruMoving.orderLong = orderLongTemp;
			mM.OrderRefresh();
		}
		uiobj.SetActive(false);
	}
	#endregion
	private void TextShow() {
		TextNum.text = "<color=#ffffff>" + tempNum + "</color><color=#DFEFFD> / " + tempNumMax + "</color>";
		// The background keeps its height; its width becomes -rect.x, the distance from TextNum's
		// left edge to its pivot.
		numTextBg.GetComponent<RectTransform>().sizeDelta = new Vector2(-TextNum.GetComponent<RectTransform>().rect.x,numTextBg.GetComponent<RectTransform>().sizeDelta.y);
    }
	public void OnHomeButton() {
		Manager.Ins.HomeBack();
	}
	public void OnBackButton() {
		mM.OnBackButton();
	}
	public void OnLeftButton() {
		// Manual rotation turns auto mode off and sends the current step so mM turns the right
		// piece.
		isOnAuto = false;
		mM.tempNum = tempNum;
		mM.OnLeftButton();
	}
	public void OnRightButton() {
		isOnAuto = false;
		mM.tempNum = tempNum;
		mM.OnRightButton();
	}
	public void OnNumUpButton() {
		TempNumAdd(1);
	}
	public void OnNumDownButton() {
		TempNumAdd(-1);
	}
	void OnSaveButton() {
		// Setting isOnShot before closing keeps Ending from restoring the old order.
		mM.isOnShot = true;
		Manager.Ins.CloseOldUIView(ViewID.MGDESIGN_VIEW);
		Manager.Ins.OpenNewUIView(ViewID.MGSCREENSHOT_VIEW);
	}
	void OnReturnButton() {
		Manager.Ins.ReturnBack();
		Manager.Ins.CloseOldUIView(ViewID.MGDESIGN_VIEW);
		Manager.Ins.OpenNewUIView(ViewID.MGBUYMODEL_VIEW);
	}

	public void NumUpDown(ref int num,int min,int max,int add) {
		// Example with max 24: 24 plus 1 stays 24, and 2 minus 1 stays 2.
		num = Mathf.Clamp(num + add, min, max);
	}
	public void TempNumAdd(int add) {
		NumUpDown(ref tempNum,2,tempNumMax,add);
		mM.tempNum = tempNum;
		// After clamping, the step is sent to mM and the view follows the piece SelectC returns
		// for it.
		mM.Pour_Follow(mM.SelectC(tempNum));
	}
	public void TempNumSub(int add) {
		NumUpDown(ref tempNum, 2, tempNumMax, -add);
		mM.tempNum = tempNum;
		mM.Pour_Follow(mM.SelectC(tempNum));
	}
}
