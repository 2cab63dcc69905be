using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the scene does, driven as the host drives it.
/// </summary>
public class ScreenTests : SceneTest
{
    [Fact]
    public void SetupMessageSetsTheSettingsAndBuildsTheRuler()
    {
        // An empty guideKey is stored as "000". The other values come from the setup defaults.
        Setup(("guideKey", ""), ("isSelf", "1"), ("is_Bought", "1"), ("isEnglish", "0"));

        Assert.Equal((100, 30, 2, 3, 1, true, false, "000"), (MagruMoving.money, MagruMoving.price, MagruMoving.categoryId, MagruMoving.colorId, MagruMoving.is_Bought, MagruMoving.isSelf, MagruMoving.isEnglish, MagruMoving.guideKey));
        Assert.Equal(new[] { "2A", "7A", "10C", "14C" }, Model.orders);
        // The ruler has 24 segments, each nested under the one before it at "mcP". Colour 3 paints
        // the first segment and leaves the second white.
        Assert.Equal(("Mrc24", 2), (Model.SelectC(24).name, MagruMoving.rulerShape));
        Assert.Same(Model.SelectC(2), Model.SelectC(1).Find("mcP/Mrc2"));
        Assert.Equal(new Color(0.4f, 0.2f, 0, 1), Model.SelectC(1).GetComponentInChildren<MeshRenderer>().materials[0].color);
        Assert.Equal(Color.white, Model.SelectC(2).GetComponentInChildren<MeshRenderer>().materials[0].color);
    }

    [Fact]
    public void ViewOpensByNameOnTheNextFrame()
    {
        Setup();
        // Opening by name waits one frame, so the pattern is still None here.
        manager.SendMessage("OpenNewUIViewStr", "MGBUYMODEL_VIEW");
        Assert.Equal(MagruPat.None, MagruMoving.magruPat);

        StandIn.RunFrames(1);
        Assert.Equal(MagruPat.Select, MagruMoving.magruPat);
    }

    /// <summary>
    /// The buy-screen guide runs only in the row where Buy is shown, and it sets the first guide
    /// digit.
    /// </summary>
    [Theory]
    [InlineData("1", "0", "ButtonStartBuild2 ButtonEditModel", "000")]
    [InlineData("0", "1", "ButtonStartBuild1", "000")]
    [InlineData("0", "0", "ButtonBuy", "100")]
    public void BuyScreenShowsTheButtonsForTheModel(string isSelf, string isBought, string buttons, string guideKey)
    {
        Setup(("isSelf", isSelf), ("is_Bought", isBought), ("guideKey", "000"));
        Open("MGBUYMODEL_VIEW");

        var shown = new[] { "ButtonBuy", "ButtonStartBuild1", "ButtonStartBuild2", "ButtonEditModel" }.Where(b => Shown("MgBuyModel/" + b));
        Assert.Equal(buttons, string.Join(" ", shown));
        Assert.Equal(guideKey, MagruMoving.guideKey);
    }

    [Fact]
    public void BuyingIsSentAndOnlyAPaidPurchaseShowsStart()
    {
        Setup();
        Open("MGBUYMODEL_VIEW");
        Click("MgBuyModel/ButtonBuy");
        Click("TipsView/ButtonTipBuy");

        // The server turns the first purchase down, so the model stays unbought.
        Assert.Contains("/buy userid=u1 id=42", Output);
        Assert.Equal("购买失败！", Ui<Text>("TipsView/TextMessage").text);
        Assert.Equal(0, MagruMoving.is_Bought);

        server.AcceptPurchases();
        Click("MgBuyModel/ButtonBuy");
        Click("TipsView/ButtonTipBuy");
        Assert.Equal(1, MagruMoving.is_Bought);
        Assert.True(Shown("MgBuyModel/ButtonStartBuild1"));
        Assert.False(Shown("MgBuyModel/ButtonBuy"));
    }

    [Fact]
    public void TooFewCoinsLeadToTheRechargeInTheActivity()
    {
        // With 10 coins against the price of 30, confirming goes to recharge and no purchase is
        // sent.
        Setup(("money", "10"));
        Open("MGBUYMODEL_VIEW");
        Click("MgBuyModel/ButtonBuy");
        Assert.Equal("您的拼豆余额不足，请充值！", Ui<Text>("TipsView/TextMessage").text);

        Click("TipsView/ButtonTipBuy");
        StandIn.RunFrames(10);
        Assert.Contains("currentActivity: ClickRechangeBackToAnd", Output);
        Assert.False(Shown("TipsView"));
        Assert.DoesNotContain("/buy", Output);
    }

    [Fact]
    public void PlayerStepsTheModel()
    {
        Setup(("is_Bought", "1"));
        Open("MGBUYMODEL_VIEW");
        Click("MgBuyModel/ButtonStartBuild1");
        var slider = Ui<Slider>("MgPlayer/SliderPlay");
        // Five slider steps for four orders: step 1 is the bare model and each further step
        // applies one more order.
        Assert.Equal((1f, 5f), (slider.minValue, slider.maxValue));

        slider.value = 3;
        StandIn.RunFrames(10);
        // Step 3 applies 2A and 7A (+90 each) but not yet 10C.
        Assert.Equal(new[] { 90f, 90f, 0f }, new[] { Angle(2), Angle(7), Angle(10) });

        Click("MgPlayer/ButtonNext");
        StandIn.RunFrames(5);
        // Step 4 applies 10C, which turns its joint to -90.
        Assert.Equal((4f, -90f), (slider.value, Angle(10)));
        Click("MgPlayer/ButtonPrev");
        Assert.Equal(3f, slider.value);

        Click("MgPlayer/ButtonStop");
        Assert.Equal("暂停", Ui<Image>("MgPlayer/ButtonStop").sprite.name);
        // Auto play stops by itself at the last step and puts the play sprite back.
        StandIn.RunFrames(60);
        Assert.Equal((5f, false), (slider.value, Model.isAuto));
        Assert.Equal("播放", Ui<Image>("MgPlayer/ButtonStop").sprite.name);
        Assert.Equal(-90f, Angle(14));
    }

    [Fact]
    public void DesignAddsAndUndoesTurns()
    {
        Setup(("isSelf", "1"));
        Open("MGBUYMODEL_VIEW");
        Click("MgBuyModel/ButtonEditModel");
        // The joint number cannot go below 2.
        Click("MgDesign/TextNum/ButtonNumDown");
        Assert.StartsWith("<color=#ffffff>2<", Ui<Text>("MgDesign/TextNum").text);
        // Thirty presses stop at 24, the last segment.
        Click("MgDesign/TextNum/ButtonNumUp", 30);
        Assert.StartsWith("<color=#ffffff>24<", Ui<Text>("MgDesign/TextNum").text);

        Click("MgDesign/ButtonLeft");
        StandIn.RunFrames(5);
        // Left appends "A" (+90), Right appends "C" and turns the joint back to 0. Back removes
        // only the last order.
        Assert.Equal(("2A7A10C14C24A", 90f), (MagruMoving.orderLong, Angle(24)));
        Click("MgDesign/ButtonRight");
        StandIn.RunFrames(5);
        Assert.Equal(("2A7A10C14C24A24C", 0f), (MagruMoving.orderLong, Angle(24)));
        Click("MgDesign/ButtonBack");
        StandIn.RunFrames(5);
        Assert.Equal(("2A7A10C14C24A", 90f), (MagruMoving.orderLong, Angle(24)));

        // Return discards the edits made in this visit.
        Click("MgDesign/ButtonReturn");
        Assert.Equal("2A7A10C14C", MagruMoving.orderLong);
        Assert.True(Shown("MgBuyModel"));
    }

    [Fact]
    public void ScreenshotCapturesTheModelForTheSaveView()
    {
        Setup(("isSelf", "1"));
        Open("MGDESIGN_VIEW");
        Click("MgDesign/ButtonLeft");
        Click("MgDesign/ButtonSave");
        Assert.False(Shown("MgDesign"));
        Click("MgScreenShot/Rag/ButtonCancelShot");
        // Cancelling the shot returns to the design with the added turn kept.
        Assert.Equal((true, false, "2A7A10C14C2A"), (Shown("MgDesign"), Shown("MgScreenShot"), MagruMoving.orderLong));

        MagruMoving.rulerTexture2D = null;
        Click("MgDesign/ButtonSave");
        Click("MgScreenShot/Rag/ButtonShot");
        Assert.NotNull(MagruMoving.rulerTexture2D);
        Assert.Same(MagruMoving.rulerTexture2D, Ui<RawImage>("MgSaveUserCodeView/RagBg").texture);
        Assert.Equal((false, true), (Shown("MgScreenShot"), Shown("MgSaveUserCodeView")));
    }

    [Fact]
    public void SavingSendsTheDesignOnlyWithATitle()
    {
        Setup(("isSelf", "1"));
        MagruMoving.rulerTexture2D = null;
        Open("MGSAVEUSERCODE_VIEW");
        Click("MgSaveUserCodeView/Rag/ButtonSave");
        Assert.Equal("模型截图不能为空！", Ui<Text>("MgSaveUserCodeView/InputMgName/lblErrorMsg").text);
        Click("MgSaveUserCodeView/Rag/ButtonCancel");

        Open("MGDESIGN_VIEW");
        Click("MgDesign/ButtonLeft");
        Click("MgDesign/ButtonRight");
        Click("MgDesign/ButtonSave");
        Click("MgScreenShot/Rag/ButtonShot");
        Assert.Equal("Swan", Ui<InputField>("MgSaveUserCodeView/InputMgName").text);

        // The title check runs only once a screenshot exists, and nothing is sent while either
        // check fails.
        Ui<InputField>("MgSaveUserCodeView/InputMgName").text = "";
        Click("MgSaveUserCodeView/Rag/ButtonSave");
        Assert.Equal("模型标题不能为空！", Ui<Text>("MgSaveUserCodeView/InputMgName/lblErrorMsg").text);
        Assert.DoesNotContain("/save", Output);

        Ui<InputField>("MgSaveUserCodeView/InputMgName").text = "New swan";
        Click("MgSaveUserCodeView/Rag/ButtonSave");
        // main_code is the simplified order list, so the cancelling "2A2C" pair is left out while
        // orderLong keeps it.
        Assert.Matches("/save color_id=3 category=2 main_code=2A7A10C14C title=New swan type=2 userid=u1 image=[1-9][0-9]* bytes id=42", Output);
        Assert.Equal("保存成功！", Ui<Text>("TipsView/TextMessage").text);
        Assert.Contains("currentActivity: SaveSuccessBackToAnd", Output);
        Assert.Equal((true, false, "2A7A10C14C2A2C"), (Shown("MgDesign"), Shown("MgSaveUserCodeView"), MagruMoving.orderLong));
    }

    [Fact]
    public void ServerRefusalShowsItsMessageInTheSaveView()
    {
        // With an empty userid the server refuses, and its text lands in the save view's error
        // label instead of a success tip.
        Setup(("isSelf", "1"), ("userid", ""));
        Open("MGDESIGN_VIEW");
        Click("MgDesign/ButtonSave");
        Click("MgScreenShot/Rag/ButtonShot");
        Click("MgSaveUserCodeView/Rag/ButtonSave");

        Assert.Equal("missing userid", Ui<Text>("MgSaveUserCodeView/InputMgName/lblErrorMsg").text);
        Assert.True(Shown("MgSaveUserCodeView"));
        Assert.DoesNotContain("SaveSuccessBackToAnd", Output);
    }

    [Fact]
    public void GuideOpensOncePerScreenAndWalksItsMessages()
    {
        Setup(("guideKey", ""));
        Open("MGBUYMODEL_VIEW");
        Assert.Equal(("点击支付拼豆查看教程", "guide知道了"), (Ui<Text>("MgGuide/RagBg/TextP").text, Ui<Image>("MgGuide/RagBg/ButtonNext").sprite.name));
        // The guide tells the host its new key "100" as soon as it opens.
        Assert.Contains("currentActivity: GuideKeyBackToAnd 100", Output);
        Click("MgGuide/RagBg/ButtonNext");
        Assert.False(Shown("MgGuide"));
        // A screen whose guide digit is set does not show its guide again.
        Manager.Ins.CloseOldUIView(ViewID.MGBUYMODEL_VIEW);
        StandIn.RunFrames(1);
        Open("MGBUYMODEL_VIEW");
        Assert.False(Shown("MgGuide"));

        MagruMoving.isEnglish = true;
        Open("MGPLAYER_VIEW");
        Assert.Equal("101", MagruMoving.guideKey);
        Assert.Equal("Restore the initial view of the model", Ui<Text>("MgGuide/RagBg/TextP").text);
        Texture2D shade = Ui<RawImage>("MgGuide/RagBg").texture;
        Click("MgGuide/RagBg/ButtonNext", 5);
        // Walking past the first message destroys the shade texture, which Unity's bool conversion
        // then reports as false.
        Assert.False((bool)shade);
        Assert.StartsWith("Drag the progress bar", Ui<Text>("MgGuide/RagBg/TextP").text);
        // The last message switches the button to the dismiss sprite.
        Assert.Equal("guide知道了", Ui<Image>("MgGuide/RagBg/ButtonNext").sprite.name);
        Click("MgGuide/RagBg/ButtonNext");
        Assert.False(Shown("MgGuide"));
    }

    [Fact]
    public void TipsShowOneOrTwoButtonsAndHideAfterClosing()
    {
        Setup();
        Manager.Ins.OpenTips("T", "M", "OK");
        StandIn.RunFrames(1);
        Assert.Equal((true, false, false), (Shown("TipsView/ButtonTipCancel1"), Shown("TipsView/ButtonTipCancel2"), Shown("TipsView/ButtonTipBuy")));
        Assert.Equal("OK", Ui<Text>("TipsView/ButtonTipCancel1").text);

        bool called = false;
        // Passing a callback shows the confirm and second cancel buttons in place of the single
        // cancel.
        Manager.Ins.OpenTips("T2", "M2", "", "", () => called = true);
        StandIn.RunFrames(1);
        Assert.Equal((false, true, true), (Shown("TipsView/ButtonTipCancel1"), Shown("TipsView/ButtonTipCancel2"), Shown("TipsView/ButtonTipBuy")));
        Assert.Equal(("T2", "OK"), (Ui<Text>("TipsView/TextTip").text, Ui<Text>("TipsView/ButtonTipCancel2").text));
        Click("TipsView/ButtonTipBuy");
        Assert.True(called);

        Ui<Button>("TipsView/ButtonTipCancel2").onClick.Invoke();
        // Closing animates: the tips view is still shown after 2 frames and gone by 10.
        StandIn.RunFrames(2);
        Assert.True(Shown("TipsView"));
        StandIn.RunFrames(8);
        Assert.False(Shown("TipsView"));
    }

    [Fact]
    public void HostCallsReachTheActivityOnAndroidOnly()
    {
        Setup(("isSelf", "1"), ("guideKey", "000"));
        Open("MGDESIGN_VIEW");
        Click("MgDesign/ButtonHome");
        Click("MgDesign/ButtonReturn");
        // Opening the design screen sets the second guide digit.
        Assert.Contains("currentActivity: GuideKeyBackToAnd 010", Output);
        Assert.Contains("currentActivity: ClickHomeBackToAnd", Output);
        Assert.Contains("currentActivity: ClickBackToAnd", Output);

        // Off Android, host calls are not sent.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Manager.Ins.SaveSuccessBack();
        Assert.DoesNotContain("currentActivity: SaveSuccessBackToAnd", Output);
    }

    [Fact]
    public void TouchTurnsMovesAndScalesTheModelAndResetBringsItBack()
    {
        Setup(("is_Bought", "1"));
        Open("MGBUYMODEL_VIEW");
        Transform model = GameObject.Find("Parent/MrP").transform;
        IDragHandler panel = MousePanel.Ins;
        // One finger rotates by half the delta, with horizontal movement reversed. (40, 20) gives
        // x = 10 and y = -20, shown as 340.
        Input.touches = new[] { new Touch { position = new Vector2(500, 500), deltaPosition = new Vector2(40, 20) } };
        panel.OnDrag(new PointerEventData { delta = new Vector2(40, 20) });
        Assert.Equal(new Vector3(10, 340, 0).ToString(), model.localEulerAngles.ToString());

        // The fingers start 100 apart (440 to 540) and end 200 apart, so the scale is 2. Their
        // mean delta (10, 10) moves the model by 0.1.
        Input.touches = new[] { new Touch { position = new Vector2(400, 500), deltaPosition = new Vector2(-40, 10) }, new Touch { position = new Vector2(600, 500), deltaPosition = new Vector2(60, 10) } };
        panel.OnDrag(new PointerEventData { delta = new Vector2(-40, 10) });
        Assert.Equal("(2.00, 2.00, 2.00) (0.10, 0.10, 0.00)", model.localScale + " " + model.localPosition);

        Click("MgBuyModel/ButtonReset");
        // Reset eases back over frames rather than jumping.
        Assert.NotEqual(Vector3.one, model.localScale);
        StandIn.RunFrames(40);
        Assert.Equal((Vector3.one, Vector3.zero, Vector3.zero), (model.localScale, model.localPosition, model.localEulerAngles));
    }

    [Fact]
    public void RequestThatCannotConnectShowsTheErrorAndCallsNothingBack()
    {
        // Nothing listens on this port, so the connection is refused.
        Setup(("buyUrl", "http://127.0.0.1:" + FreePort() + "/buy"));
        Open("MGBUYMODEL_VIEW");
        Click("MgBuyModel/ButtonBuy");
        Click("TipsView/ButtonTipBuy");

        Assert.Contains("refused", Ui<Text>("TipsView/TextMessage").text);
        Assert.DoesNotContain("wwwReceive", Output);
        // After a failed request the tip keeps only its close button and no callback is reached.
        Assert.False(Shown("TipsView/ButtonTipBuy"));
    }
}
