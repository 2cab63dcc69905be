/*
 * Shows a model's purchase screen and picks which actions the current user gets. Register binds
 * the buttons once; Starting switches to select mode, shows the panel and sets button visibility
 * from the shared MagruMoving flags isSelf and is_Bought. Buying runs through a confirm dialog in
 * the chosen language, then a web request whose success callback sets is_Bought to 1 and
 * recomputes the buttons. The start and edit buttons open the player or design view and then close
 * this one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Every button field is filled by Compon in Register, so none is usable before Register runs.
/// </summary>
public class MgBuyModelView : UIView {
	public Image objIma;
	public Button ButtonReturn;
	public Button ButtonReset;
	public Button ButtonBuy;
	public Button ButtonStartBuild1;
	public Button ButtonStartBuild2;
	public Button ButtonEditModel;
	#region 必须实现的4个方法
	public override void Register() {
		GetUIObj("MgBuyModel");
		Compon(ref ButtonReturn, "ButtonReturn");
		Compon(ref ButtonReset, "ButtonReset");
		Compon(ref ButtonBuy, "ButtonBuy");
		Compon(ref ButtonStartBuild1, "ButtonStartBuild1");
		Compon(ref ButtonStartBuild2, "ButtonStartBuild2");
		Compon(ref ButtonEditModel, "ButtonEditModel");
		ButtonAddListening(ButtonReturn, ()=> {
			Manager.Ins.ReturnBack(); 
		});
		ButtonAddListening(ButtonReset, ()=> {
			MousePanel.Ins.RAnimaStart();
		}); 
		// The language flag is read on each click, so the dialog text follows its value at click
		// time.
		ButtonAddListening(ButtonBuy, ()=> {
			if(MagruMoving.isEnglish)IsBuyModelEnglish();
			else IsBuyModel();
		});
		ButtonAddListening(ButtonStartBuild1, ()=> {
			Manager.Ins.OpenNewUIView(ViewID.MGPLAYER_VIEW);
			CloseThisView();
		});
		ButtonAddListening(ButtonStartBuild2, ()=> {
			Manager.Ins.OpenNewUIView(ViewID.MGPLAYER_VIEW);
			CloseThisView();
		});
		ButtonAddListening(ButtonEditModel, ()=> {
			Manager.Ins.OpenNewUIView(ViewID.MGDESIGN_VIEW);
			CloseThisView();
		});
		// Only the return and reset images have English versions here; the other buttons get
		// English text in ButtonShowState.
		if (MagruMoving.isEnglish) {
			ImageChange(ref ButtonReturn, "Prefab/UIEng/返回");
			ImageChange(ref ButtonReset, "Prefab/UIEng/复位");
        }
    }
    public override void Starting() {
		MagruMoving.magruPat = MagruPat.Select;
		uiobj.SetActive(true);
		ButtonShowState();
		// The preview is set to step 1 before OnPlayerShowIE is started.
		Manager.Ins.magruMoving.AstrictPlayerShow(1);
		Manager.Ins.magruMoving.OnPlayerShowIE();
	}
	public override void Ending() {
		uiobj.SetActive(false);
	}
	#endregion
	/// <summary>
	/// Visibility rules: isSelf shows StartBuild2 and Edit; otherwise is_Bought 1 shows StartBuild1
	/// and is_Bought 0 shows Buy. Any other is_Bought value for a non-owner shows none of the
	/// three.
	/// </summary>
	private void ButtonShowState() {
		ButtonStartBuild1.gameObject.SetActive(!MagruMoving.isSelf && MagruMoving.is_Bought == 1);
		ButtonStartBuild2.gameObject.SetActive(MagruMoving.isSelf);
		ButtonEditModel.gameObject.SetActive(MagruMoving.isSelf);
		ButtonBuy.gameObject.SetActive(!MagruMoving.isSelf && MagruMoving.is_Bought == 0);
		// The price is put into the label each time, so a price change is picked up on the next
		// call.
		ButtonBuy.GetComponentInChildren<Text>().text = MagruMoving.isEnglish ? "Pay"+ MagruMoving.price + "gold coins to view the tutorial" : "支付" + MagruMoving.price + "拼豆查看教程";
		if (MagruMoving.isEnglish) {
            ButtonStartBuild1.GetComponentInChildren<Text>().text = "Start";
            ButtonStartBuild2.GetComponentInChildren<Text>().text = "Start";
            ButtonEditModel.GetComponentInChildren<Text>().text = "Edit";
        }
		// The buy guide opens only in the Buy case, so it does not reappear after a successful
		// purchase.
		if (MagruMoving.is_Bought == 0 && !MagruMoving.isSelf) {
			Manager.Ins.OpenGuideView(GuideViewID.GUIBUYMODEL);
		}
	}
	private void IsBuyModel() {
		// Equal amounts pass: money 50 with price 50 opens the confirm dialog, and BuyModel runs
		// only if the user confirms.
		if (MagruMoving.money >= MagruMoving.price) {
			Manager.Ins.OpenTips("模型购买", "是否花"+ MagruMoving.price + "拼豆购买模型“"+ MagruMoving.title+"”", "取消", "确定", delegate() {
				BuyModel();
			});
		} else {
			int tipsControl = 2;
			// The shortfall is price minus money: money 30 and price 50 gives 20.
			string tipsText = "您的拼豆数量为"+MagruMoving.money+"，还需"+(MagruMoving.price - MagruMoving.money)+"拼豆 才能购买该教程";
			if (tipsControl == 0) {
				Manager.Ins.OpenTips("提示", tipsText, "取消"); 
			} else {
				Manager.Ins.OpenTips("拼豆不足", "您的拼豆余额不足，请充值！", "下次再说", "去充值", OnRechangeButton);
			}
		}
	}
	private void IsBuyModelEnglish() {
		if (MagruMoving.money >= MagruMoving.price) {
			Manager.Ins.OpenTips("Model purchase", "Whether the cost" + MagruMoving.price + "gold coins to purchase “" + MagruMoving.title + "”", "Cancel", "Confirm", delegate () {
				BuyModel();
			});
		} else {
			int tipsControl = 2;
			string tipsText = "Your gold coins is" + MagruMoving.money + ",still need to" + (MagruMoving.price - MagruMoving.money) + "gold coins to purchase it";
			if (tipsControl == 0) {
				Manager.Ins.OpenTips("Tips", tipsText, "Cancel");
			} else {
				Manager.Ins.OpenTips("Lack of gold coins", "Your gold coins is not enough, please recharge it！", "Not now", "Recharge", OnRechangeButton);
			}
		}
	}
	/// <summary>
	/// Sends userid and id as form fields to buyUrl. Nothing here changes money; on success only
	/// is_Bought and the buttons are updated.
	/// </summary>
	private void BuyModel() {
		System.Action<NodeJson> buyError = (NodeJson entity) => {
			if (MagruMoving.isEnglish) Manager.Ins.OpenTips("Tips", "Purchase failed！", "Cancel");
			else Manager.Ins.OpenTips("提示", "购买失败！", "取消");
		};
		System.Action<NodeJson> buySuccess = (NodeJson entity) => {
			if (MagruMoving.isEnglish) Manager.Ins.OpenTips("Purchase successful", MagruMoving.title == null ? "Model purchase success！" : "“Model " + MagruMoving.title + "”purchase success！", "Confirm");
			else Manager.Ins.OpenTips("购买成功", MagruMoving.title == null ? "模型购买成功！" : "模型“" + MagruMoving.title + "”购买成功！", "确定");
			MagruMoving.is_Bought = 1;
			ButtonShowState();
		};
		WWWForm buywWWForm = new WWWForm();
		buywWWForm.AddField("userid", MagruMoving.userid);
		buywWWForm.AddField("id", MagruMoving.id);
		Manager.Ins.DoWebRequest(MagruMoving.buyUrl, buywWWForm, buySuccess, buyError);
	}
	public void OnRechangeButton() {
		Manager.Ins.RechangeBack();
		Manager.Ins.CloseOldUIView(ViewID.TIPS_VIEW);
	}
	public void CloseThisView() {
		Manager.Ins.CloseOldUIView(ViewID.MGBUYMODEL_VIEW);
	}
}

/// <summary>
/// Holds a pair of colors.
/// </summary>
public class Colors {
	public Color co1;
	public Color co2;
	public Colors(Color co1, Color co2) {
		this.co1 = co1;
		this.co2 = co2;
	}
}
