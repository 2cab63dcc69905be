using UIAnimal;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the screens rest on.
/// </summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void ViewListsStartAViewOnceAndEndOnlyAStartedView()
    {
        Setup(("is_Bought", "1"));
        // Two opens of the tips view in one frame leave two tweens in the list after the next
        // frame.
        Manager.Ins.OpenNewUIView(ViewID.TIPS_VIEW);
        Manager.Ins.OpenNewUIView(ViewID.TIPS_VIEW);
        StandIn.RunFrames(1);
        Assert.Equal(2, UIAni.AniNumlist.Count);

        Open("MGPLAYER_VIEW");
        // Closing and reopening the player must not subscribe to actionS a second time, so the
        // listener count has to match.
        int listeners = Manager.Ins.actionS.GetInvocationList().Length;
        Manager.Ins.CloseOldUIView(ViewID.MGPLAYER_VIEW);
        StandIn.RunFrames(1);
        Assert.False(Shown("MgPlayer"));
        Open("MGPLAYER_VIEW");
        Assert.True(Shown("MgPlayer"));
        Assert.Equal(listeners, Manager.Ins.actionS.GetInvocationList().Length);

        UIView shot = Manager.Ins.OpenNewUIView(ViewID.MGSCREENSHOT_VIEW);
        Manager.Ins.CloseOldUIView(ViewID.MGSCREENSHOT_VIEW);
        StandIn.RunFrames(1);
        // Closing the screenshot view drops its object reference.
        Assert.Null(shot.uiobj);
        Assert.DoesNotContain("Exception", Output);
    }

    [Fact]
    public void TweenRunsThroughItsPointsAndEndsOnce()
    {
        int ended = 0;
        // Each point is a target and a duration, reached linearly. At 0.1 the value is 0.1 / 0.325
        // * 1.1 ≈ 0.338. At 0.4 it is 1.1 - 0.2 * 0.075 / 0.125 = 0.98.
        var tween = new AniNumTra(new GameObject("T").transform, 0).AddAniP(1.1f, 0.325f).AddAniP(0.9f, 0.125f);
        tween.actionAtEnd = () => ended++;
        tween.timer = 0.1f;
        Assert.Equal(0.338f, tween.num, 3);
        tween.timer = 0.4f;
        Assert.Equal(0.98f, tween.num, 3);
        Assert.Equal(0, ended);

        // Past the total 0.45 the value settles on the last target, fires the end action once and
        // leaves the list.
        tween.timer = 0.5f;
        Assert.Equal(0.9f, tween.num);
        Assert.Equal(1, ended);
        Assert.DoesNotContain(tween, UIAni.AniNumlist);
    }

    [Fact]
    public void HelperConvertsColoursFollowsAndRoundTripsVectors()
    {
        // The hash is optional. 0x66 / 255 = 0.4 and 0x33 / 255 = 0.2. An eighth and ninth digit
        // give alpha, and an empty string gives clear.
        Assert.Equal(new Color(0.4f, 0.2f, 0, 1), Helper.ConvertToColor("#663300"));
        Assert.Equal(new Color(0.4f, 0.2f, 0, 1), Helper.ConvertToColor("663300"));
        Assert.Equal(128 / 255f, Helper.ConvertToColor("66330080").a);
        Assert.Equal(Color.clear, Helper.ConvertToColor(""));

        // Steps from 5 toward the target by at most the step, without overshoot.
        Assert.Equal((6f, 3f, 5.5f), (Helper.TarFollow(5, 6, 2), Helper.TarFollow(5, 0, 2), Helper.TarFollow(5, 6, 0.5f)));
        // The round trip keeps whole numbers, so 1.4 comes back as 1.
        Assert.Equal(new Vector3(1, -2, 3), Helper.Str2Vec3(Helper.Vec3Str2(new Vector3(1.4f, -2, 3))));
    }

    [Fact]
    public void SavedOrdersDropTurnsThatTheNextTurnOnTheJointUndoes()
    {
        Setup();
        // "2A2C" on one joint cancels even with another joint between, as in "2A7A2C" leaving
        // "7A". A third turn on the joint survives.
        foreach (var (orders, saved) in new[] { ("2A7A7C", "2A"), ("2A7A2C", "7A"), ("2A2A2C", "2A"), ("2A2C2A", "2A") })
        {
            MagruMoving.orderLong = orders;
            Model.OrderRefresh();
            Assert.Equal(saved, Model.orderLongSim);
        }
    }

    [Fact]
    public void PluginCallSendsWhatArgumentsItIsGiven()
    {
        Andr.PluginCall("First");
        Andr.PluginCall("Second", "1");
        Andr.PluginCall("Third", "1", "2");
        // An empty method argument sends nothing at all.
        Andr.PluginCall("Fourth", "", "2");

        Assert.Contains("currentActivity: First\n", Output.Replace("\r", ""));
        Assert.Contains("currentActivity: Second 1\n", Output.Replace("\r", ""));
        Assert.Contains("currentActivity: Third 1 2\n", Output.Replace("\r", ""));
        Assert.DoesNotContain("Fourth", Output);
    }
}
