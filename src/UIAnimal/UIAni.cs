/*
 * A small keyframe tweening system for UI. Each AniNum holds a start value and a list of target
 * and duration steps, and adds itself to a shared static list when it is created. Manager calls
 * UIAniPlay every frame, which advances each timer and calls Going. Subclasses read the
 * interpolated num there and apply it to a transform's scale or an image's alpha. Reading num
 * after the last step has elapsed runs actionAtEnd and removes the animation from the list, and
 * that read is what ends it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIAnimal
{
    public static class UIAni
    {
        /// <summary>
        /// Animations join this list through NewAniNum and leave it only when their num getter
        /// finds that all steps have finished.
        /// </summary>
        public static List<AniNum> AniNumlist = new List<AniNum>();
        public static void UIAniPlay()
        {
            // Count is re-read on every pass because a finished animation removes itself from the
            // list inside Going; the next one then moves into index i, so i steps back.
            for (int i = 0; i < AniNumlist.Count; i++)
            {
                var ani = AniNumlist[i];
                ani.timer += Time.deltaTime;

                ani.Going();
                if (!AniNumlist.Contains(ani)) i--;
            }
        }
        /// <summary>
        /// Appends one step and returns the same animation, so steps can be chained right after the
        /// constructor. The step list is read every frame, so steps added later still play.
        /// </summary>
        public static T AddAniP<T>(this T t, float tarVal, float duration) where T : AniNum
        {
            t.AniPList.Add(new AniP(tarVal, duration));
            return t;
        }
        #region
        /// <summary>
        /// Copies local position and rotation from sameTra, plus size when both objects have a
        /// RectTransform. Scale and anchors are left as they are.
        /// </summary>
        public static T BeSame<T>(this T tra, Transform sameTra) where T : Component
        {
            tra.transform.localPosition = sameTra.localPosition;
            tra.transform.localRotation = sameTra.localRotation;
            if (tra.GetComponent<RectTransform>() && sameTra.GetComponent<RectTransform>())
            {
                tra.GetComponent<RectTransform>().sizeDelta = sameTra.GetComponent<RectTransform>().sizeDelta;
            }
            return tra;
        }
        public static Transform BeSame(this Transform tra, Transform sameTra)
        {
            tra.localPosition = sameTra.localPosition;
            tra.localRotation = sameTra.localRotation;
            if (tra.GetComponent<RectTransform>() && sameTra.GetComponent<RectTransform>())
            {
                tra.GetComponent<RectTransform>().sizeDelta = sameTra.GetComponent<RectTransform>().sizeDelta;
            }
            return tra;
        }
        #endregion
    }
}

#region 动画实现类
public sealed class AniP
{
    public float val;
    public float duration;
    public AniP(float val, float duration)
    {
        this.val = val;
        this.duration = duration;
    }
}
public class AniNum
{
    public float timer;
    public float startnum;
    public List<AniP> AniPList;
    public UnityAction actionAtEnd;
    /// <summary>
    /// Adds step durations until the running total passes timer. Step i then interpolates linearly
    /// from the previous step's value, or from startnum for the first step, to its own value. With
    /// start 0 and steps (1.1, 0.325) and (0.9, 0.125), at timer 0.4 the total reaches 0.45 at step
    /// 1, so num = 0.9 + (1.1 - 0.9) * (0.45 - 0.4) / 0.125 = 0.98.
    /// </summary>
    public float num
    {
        get
        {
            float num = 0;
            float curstartnum = startnum;
            float lengthTime = 0;
            int i = 0;
            for (i = 0; i < AniPList.Count; i++)
            {
                lengthTime += AniPList[i].duration;
                // curstartnum is updated before the break test, so when the loop stops at step i
                // it already holds the value that step starts from.
                if (i > 0)
                {
                    curstartnum = AniPList[i - 1].val;
                }

                if (lengthTime > timer)
                {
                    break;
                }
            }
            // Reached when timer is at or past the summed durations. Here the end action runs and
            // the animation removes itself from the list, which UIAniPlay detects so it can adjust
            // its index.
            if (i >= AniPList.Count)
            {
                if (actionAtEnd != null)
                    actionAtEnd();
                UIAnimal.UIAni.AniNumlist.Remove(this);
            }
            if (i < AniPList.Count)
            {
                var curP = AniPList[i];
                num = curP.val + (curstartnum - curP.val) * (lengthTime - timer) / curP.duration;

            }
            else
            {
                // After the end the value holds at the last step's target. With no steps at all it
                // stays at startnum, and the animation ends on its first frame.
                num = AniPList.Count > 0 ? AniPList[AniPList.Count - 1].val : startnum;
            }
            return num;
        }
    }

    public virtual void Going()
    {

    }
    /// <summary>
    /// Resets the timer and the step list and registers the animation, so it starts playing on the
    /// next UIAniPlay pass. Subclass constructors call it.
    /// </summary>
    public void NewAniNum(float startNum)
    {
        timer = 0;

        startnum = startNum;
        AniPList = new List<AniP>();
        UIAnimal.UIAni.AniNumlist.Add(this);
    }
}
public class AniNumTra : AniNum
{
    Transform tra;

    public AniNumTra(Transform tra, float startNum)
    {
        this.tra = tra;
        NewAniNum(startNum);


    }
    public override void Going()
    {
        tra.localScale = Vector3.one * num;
    }
}

public class AniNumImaCol : AniNum
{
    Image ima;
    Color co;

    public AniNumImaCol(Image ima, float startNum)
    {
        // Only the starting color's RGB is kept; Going rewrites only the alpha, from num.
        NewAniNum(startNum);
        this.ima = ima;
        this.co = ima.color;
    }
    public override void Going()
    {
        ima.color = new Color(co.r, co.g, co.b, num);
    }
}
#endregion
