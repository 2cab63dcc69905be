/*
 * Plays the build steps one at a time, by hand or automatically. Auto mode lives in isOnAuto,
 * which swaps the play/pause image and mirrors into mM.isAuto. The slider goes from 1 to
 * orders.Length + 1, its range recomputed whenever mM.stepMax changes. Slider moves call
 * AstrictPlayerShow, unless SliderEventExecute is false for the frame during a step change made in
 * code. Broadcasts "autoStop" and "slider" on Manager.Ins.actionS stop auto mode and move the
 * slider.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MgPlayerView : UIView {
	private MagruMoving mM;
	private bool isOnAuto_;
	public Button ButtonReturn;
	public Button ButtonReset;
	public Button ButtonStop;
	public Button ButtonNext;
	public Button ButtonPrev;
	public Slider SliderPlay;
	private bool isOnAuto { 
		get { 
			return isOnAuto_;
		} 
		set { 
			isOnAuto_ = value;
			// The image shows the pause icon while auto is on and the play icon while it is off.
			ImageChange(ref ButtonStop, "Prefab/" + (MagruMoving.isEnglish ? "UIEng" : "UI") + "/" + (value ? "暂停" : "播放"));
			if(mM != null) mM.isAuto = value;
		}
	}
	#region 必须实现的4个方法
	public override void Register() {
		GetUIObj("MgPlayer");
		Compon(ref ButtonReturn, "ButtonReturn");
		Compon(ref ButtonReset, "ButtonReset"); 
		Compon(ref ButtonStop, "ButtonStop"); 
		Compon(ref ButtonNext, "ButtonNext"); 
		Compon(ref ButtonPrev, "ButtonPrev"); 
		Compon(ref SliderPlay, "SliderPlay"); 
		ButtonAddListening(ButtonReturn, () => {
			Manager.Ins.ReturnBack();
			OnReturnButton(); 
		});
		ButtonAddListening(ButtonReset, () => {  
			MousePanel.Ins.RAnimaStart();
		});
		ButtonAddListening(ButtonStop, () => { 
			OnAutoButton();
		});
		ButtonAddListening(ButtonNext, () => { 
			OnNextButton();
		});
		ButtonAddListening(ButtonPrev, () => { 
			OnPrevButton();
		});
		SliderPlay.onValueChanged.AddListener(OnPlayerSlider);
		if (MagruMoving.isEnglish) {
			ImageChange(ref ButtonReturn, "Prefab/UIEng/返回");
			ImageChange(ref ButtonReset, "Prefab/UIEng/复位");
			ImageChange(ref ButtonNext, "Prefab/UIEng/下一步");
			ImageChange(ref ButtonPrev, "Prefab/UIEng/上一步");
		}
		mM = Manager.Ins.magruMoving;
		Manager.Ins.actionS += (autoStop, n) => {
			if (autoStop == "autoStop") 
				isOnAuto = false;
		};
		Manager.Ins.actionS += (slider, n) => {
			if (slider == "slider") {
				// Turns slider handling off for one frame before the value is set from the
				// broadcast.
				StartCorou(SliderEventExecuteToTrue());
				SliderPlay.value = (int)n;
			}
		};
		Manager.Ins.OpenGuideView(GuideViewID.GUIPLAYER);
	}
	public override void Starting() {
		MagruMoving.magruPat = MagruPat.Play;
		uiobj.SetActive(true);
		// Starting shows step 1 and turns auto off.
		OnPlayerSlider(1);
		SliderPlay.value = 0;
	}
	public override void Updating() {
		#region 更新时做的事
		SliderMaxChange();
		#endregion
	}
	public override void Ending() {
		uiobj.SetActive(false);
	}
	#endregion

	bool SliderEventExecute = true;
	/// <summary>
	/// Last stepMax the slider range was built for.
	/// </summary>
	private int stepMaxSlider = 1;
	void ReSetSlider() {
		// With 10 orders the range is 1 to 11.
		SliderPlay.maxValue = mM.orders.Length + 1;
		SliderPlay.minValue = 1;
	}
	void SliderMaxChange() {
		if (stepMaxSlider != mM.stepMax) {
			stepMaxSlider = mM.stepMax;
			ReSetSlider();
		}
	}
	IEnumerator SliderEventExecuteToTrue() {
		SliderEventExecute = false;
		yield return 0;
		SliderEventExecute = true;
	}
	private void OnPlayerSlider(float num) {
		// While SliderEventExecute is false, slider changes do not move the model or touch auto
		// mode.
		if (SliderEventExecute) {
			isOnAuto = false;
			mM.AstrictPlayerShow((int)num);
		}
	}
	private void OnAutoButton() {
		// At the last step, pressing play rewinds to step 1 first.
		if (mM.step >= mM.stepMax) {
			OnPlayerSlider(1);
			SliderPlay.value = 0;
		}
		isOnAuto = !isOnAuto;
	}
	public void OnNextButton() {
		isOnAuto = false;
		// Slider handling is off for one frame around the step change made by mM.
		StartCorou(SliderEventExecuteToTrue());
		mM.OnNextStep();
	}
	public void OnPrevButton() {
		isOnAuto = false;
		StartCorou(SliderEventExecuteToTrue());
		mM.OnPrevStep();
	}
	void OnReturnButton() {
		isOnAuto = false;
		if (MousePanel.Ins != null) {
			MousePanel.Ins.RAnimaStart();
		}
		Manager.Ins.CloseOldUIView(ViewID.MGPLAYER_VIEW);
		Manager.Ins.OpenNewUIView(ViewID.MGBUYMODEL_VIEW);
	}
}
