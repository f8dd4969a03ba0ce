/*
 * Pooled effect that returns itself to the scene pool once the frame time it has summed since
 * activation passes delay.
 */
using UnityEngine;

public class AutoRemoveEffect : Effect
{
    public float delay;
    protected float timer;

    private void OnEnable()
    {
        timer = 0f;
    }

    private void FixedUpdate()
    {
        if ((timer += Time.deltaTime) > delay)
        {
            Remove();
        }
    }
}
