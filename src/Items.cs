/*
 * Keeps an item on its idle animation and, every two seconds of frame time, enables a drop
 * animation on a higher layer. It also logs the item's local height whenever that height exceeds
 * the highest value seen so far.
 */
using UnityEngine;

public class Items : MonoBehaviour
{
    private Animation animation;
    private float maxY;
    private AnimationState Drop1;
    private float time = 2f;

    // Use this for initialization
    void Start()
    {
        animation = GetComponent<Animation>();
        Drop1 = animation["ItemDrop 1"];
        Drop1.layer = 10;
        Drop1.wrapMode = WrapMode.ClampForever;
        Drop1.enabled = false;
        Drop1.weight = 1;
        animation.Play("ItemIdle");
        Drop1.normalizedTime = -1;

    }

    // Update is called once per frame
    void Update()
    {
        if (transform.localPosition.y > maxY)
        {
            maxY = transform.localPosition.y;
            Debug.Log(maxY);
        }

        time -= Time.deltaTime;

        // Once the countdown passes zero, the drop state is enabled and the timer restarts at
        // exactly 2, so any overshoot is discarded.
        if (time < 0)
        {
            Drop1.enabled = true;
            time = 2;
        }
    }
}
