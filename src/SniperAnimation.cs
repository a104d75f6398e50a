/*
 * Drives a weapon's legacy Animation component through clips named by the public string fields.
 * Awake starts Idle and sets every clip to play once. Fire and the take-in/out methods restart a
 * single clip at a configurable speed. Reloading queues a begin, repeated middle, and end sequence
 * whose speeds are scaled from a requested duration.
 */
using UnityEngine;

public class SniperAnimation : MonoBehaviour
{
    public string Idle = "Idle";
    public string ReloadBegin = "Reload_1_3";
    public string ReloadMiddle = "Reload_2_3";
    public string ReloadEnd = "Reload_3_3";
    public string Shoot = "Fire";
    public string TakeIn = "TakeIn";
    public string TakeOut = "TakeOut";
    string PlayThis;
    public float FireAnimationSpeed = 1;
    public float TakeInOutSpeed = 1;
    public float ReloadMiddleRepeat = 4;
    FPScontroller motor;
    GameObject player;

    void Awake()
    {
        GetComponent<Animation>().Play(Idle);
        // Wrap mode Once stops each clip after a single pass, so no clip loops unless it is played
        // again.
        GetComponent<Animation>()[Idle].wrapMode = WrapMode.Once;
        GetComponent<Animation>()[ReloadBegin].wrapMode = WrapMode.Once;
        GetComponent<Animation>()[ReloadMiddle].wrapMode = WrapMode.Once;
        GetComponent<Animation>()[ReloadEnd].wrapMode = WrapMode.Once;
        GetComponent<Animation>()[Shoot].wrapMode = WrapMode.Once;
        GetComponent<Animation>()[TakeIn].wrapMode = WrapMode.Once;
        GetComponent<Animation>()[TakeOut].wrapMode = WrapMode.Once;
    }

    public void Fire()
    {
        //One animation time is 1 second. For example; You want to play "Shoot" animation 2 times per seconds, so speed become 2 times faster.
        GetComponent<Animation>().Rewind(Shoot);
        GetComponent<Animation>()[Shoot].speed = FireAnimationSpeed;
        GetComponent<Animation>().Play(Shoot);
    }

    public void Reloading(float reloadTime)
    {
        // Total unscaled length. For example, with begin 1 s, middle 0.5 s, repeat 4 and end 1 s,
        // the total is 1 + 2 + 1 = 4 s.
        float animationTime = GetComponent<Animation>()[ReloadBegin].clip.length + GetComponent<Animation>()[ReloadMiddle].clip.length * ReloadMiddleRepeat + GetComponent<Animation>()[ReloadEnd].clip.length;

        // CrossFadeQueued starts the clip once whatever is playing finishes. The returned state is
        // the queued instance, so its speed has to be set on that instance.
        AnimationState ReloadBeginState = GetComponent<Animation>().CrossFadeQueued(ReloadBegin);
        // Continuing the example with reloadTime 2: 4 / 2 / 2 gives speed 1 for the begin clip,
        // and the end clip gets the same.
        ReloadBeginState.speed = animationTime / reloadTime / 2;
        // The count is a float, so the loop runs ceiling(repeat) times; for example, 2.5 queues
        // three middle clips.
        for (int i = 0; i < ReloadMiddleRepeat; i++)
        {
            AnimationState ReloadMiddleState = GetComponent<Animation>().CrossFadeQueued(ReloadMiddle);
            // Middle clips run faster than begin and end. With the example, the speed is 4 / 2 /
            // 1.4, about 1.43.
            ReloadMiddleState.speed = animationTime / reloadTime / 1.4f;
        }
        AnimationState ReloadEndState = GetComponent<Animation>().CrossFadeQueued(ReloadEnd);
        ReloadEndState.speed = animationTime / reloadTime / 2;
    }

    public void takeIn()
    {
        // Rewinding and zeroing time restart the clip at TakeInOutSpeed even while it is mid-play.
        // takeOut follows the same steps for its own clip.
        GetComponent<Animation>().Rewind(TakeIn);
        GetComponent<Animation>()[TakeIn].speed = TakeInOutSpeed;
        GetComponent<Animation>()[TakeIn].time = 0;
        GetComponent<Animation>().Play(TakeIn);
    }

    public void takeOut()
    {
        GetComponent<Animation>().Rewind(TakeOut);
        GetComponent<Animation>()[TakeOut].speed = TakeInOutSpeed;
        GetComponent<Animation>()[TakeOut].time = 0;
        GetComponent<Animation>().Play(TakeOut);
    }
}
