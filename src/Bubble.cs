/*
 * Gives a bubble a click callback, grows it to a random size and sets it spinning in an endless
 * loop, and forwards clicks to that callback.
 */
using System;
using UnityEngine;

public class Bubble : MonoBehaviour
{
    public float SpeedX;
    public float SpeedY;
    public float AngelX;
    public float AngelY;
    public Vector3 Impule { get; set; }

    Action onClick;
    public void SetData(Action onClick)
    {
        this.onClick = onClick;

        // The target scale is 5 plus a random offset from the shared RandomProvider, applied
        // equally on all three axes so the bubble stays round.
        float size = 5f + RandomProvider.GetInstance().Next(1, 5);

        TweenScale.Begin(this.gameObject, 1f, new Vector3(size, size, size));

        // The rotation tween runs for a random duration, spinning about Z from 0 to a random angle
        // under 360 degrees, and repeats forever because of the Loop style.
        TweenRotation it = TweenRotation.Begin(this.gameObject, RandomProvider.GetInstance().Next(10, 20), Quaternion.identity);
        it.from = new Vector3(0f, 0f, 0f);
        it.to = new Vector3(0f, 0f, (float)(360 * RandomProvider.GetInstance().NextDouble()));
        it.style = UITweener.Style.Loop;
    }

    public void OnClick()
    {
        if (onClick != null)
        {
            onClick();
        }
    }
}
