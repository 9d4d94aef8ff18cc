/*
 * Shakes the main camera for half a second, once one second after Awake and again on every Shake
 * call.
 */
using DG.Tweening;
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    private Vector3 origPos;

    private void Awake()
    {
        origPos = transform.position;
        Common_Expand.delayCall(this, () => Shake(10), 1f);
    }

    public void Shake(int power = 10)
    {
        transform.DOKill();
        transform.position = origPos;
        Camera.main.DOShakePosition(.5f, power, 18, 90).SetEase(Ease.OutSine);
    }
}
