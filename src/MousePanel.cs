using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Full-screen panel that turns the model with one finger, and moves it and brings it nearer or
/// farther with two. Ins stays null until Start runs.
/// </summary>
public class MousePanel : MonoBehaviour, IDragHandler
{
    static MousePanel ins;

    public static MousePanel Ins
    {
        get
        {
            return ins;
        }
    }
    /// <summary>
    /// Degrees the model turns per unit of one finger's drag.
    /// </summary>
    const float turnPerDrag = 0.5f;
    /// <summary>
    /// Units the model moves per unit of two fingers' mean move.
    /// </summary>
    const float movePerDrag = 0.01f;
    /// <summary>
    /// Per second, on the way back to the initial view: degrees, units of position, and scale.
    /// </summary>
    const float turnBackSpeed = 360;
    const float moveBackSpeed = 10;
    const float scaleBackSpeed = 2;

    Transform mrP;
    Quaternion startRotation;
    Vector3 startEuler;
    Vector3 startPosition;
    Vector3 startScale;
    bool isReturning = false;

    void Start()
    {
        mrP = GameObject.Find("Parent/MrP").transform;
        startRotation = mrP.localRotation;
        startEuler = mrP.localEulerAngles;
        startPosition = mrP.localPosition;
        startScale = mrP.localScale;
        ins = this;
    }

    /// <summary>
    /// One finger turns the model by the drag; with a second finger on the screen the model moves
    /// by the fingers' mean move and scales by the change of their distance.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        isReturning = false;
        if (Input.touchCount < 2)
        {
            mrP.localRotation = Quaternion.Euler(eventData.delta.y * turnPerDrag, -eventData.delta.x * turnPerDrag, 0) * mrP.localRotation;
            return;
        }
        Touch touch0 = Input.GetTouch(0);
        Touch touch1 = Input.GetTouch(1);
        Vector2 move = (touch0.deltaPosition + touch1.deltaPosition) / 2;
        float distance = Vector2.Distance(touch0.position, touch1.position);
        float lastDistance = Vector2.Distance(touch0.position - touch0.deltaPosition, touch1.position - touch1.deltaPosition);
        mrP.localPosition = mrP.localPosition + (Vector3)move * movePerDrag;
        if (lastDistance > 0)
        {
            mrP.localScale = mrP.localScale * (distance / lastDistance);
        }
    }

    /// <summary>
    /// Restores the initial view of the model over the next frames.
    /// </summary>
    public void RAnimaStart()
    {
        isReturning = true;
    }

    void Update()
    {
        if (!isReturning) return;
        float time = Time.deltaTime;
        Vector3 position = Follow(mrP.localPosition, startPosition, moveBackSpeed * time, false);
        Vector3 scale = Follow(mrP.localScale, startScale, scaleBackSpeed * time, false);
        Vector3 euler = Follow(mrP.localEulerAngles, startEuler, turnBackSpeed * time, true);
        mrP.localPosition = position;
        mrP.localScale = scale;
        mrP.localEulerAngles = euler;
        if (position == startPosition && scale == startScale && euler == startEuler)
        {
            mrP.localRotation = startRotation;
            isReturning = false;
        }
    }

    /// <summary>
    /// Each part a little nearer its target; angles take the shorter way round.
    /// </summary>
    static Vector3 Follow(Vector3 cur, Vector3 tar, float speed, bool isAngle)
    {
        return new Vector3(Follow(cur.x, tar.x, speed, isAngle), Follow(cur.y, tar.y, speed, isAngle), Follow(cur.z, tar.z, speed, isAngle));
    }

    static float Follow(float cur, float tar, float speed, bool isAngle)
    {
        if (!isAngle) return Helper.TarFollow(cur, tar, speed);
        float difference = ((cur - tar) % 360 + 540) % 360 - 180;
        return tar + Helper.TarFollow(difference, 0, speed);
    }
}
