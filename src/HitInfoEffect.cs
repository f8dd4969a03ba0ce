/*
 * Floating text effect taken from the pool with a string. It drifts by force per second while its
 * alpha fades from 1 to 0 over lifeTime, then returns to the pool.
 */
using UnityEngine;

public class HitInfoEffect : Effect
{
    public UIText label;

    public Vector3 force;
    public float lifeTime;

    private float timer;

    public string text { set { label.text = value; } }

    private void OnEnable()
    {
        // Reset in OnEnable so a reused instance starts its life again.
        timer = lifeTime;
    }

    public HitInfoEffect Instantiate(Vector3 position, Quaternion rotation, string text)
    {
        HitInfoEffect effect = Instantiate<HitInfoEffect>(position, rotation);
        effect.text = text;

        return effect;
    }

    private void Update()
    {
        if (timer > 0)
        {
            float deltaTime = Time.deltaTime;

            timer -= deltaTime;

            // Example: lifeTime 2 with timer 0.5 gives alpha 0.25.
            label.alpha = Mathf.Lerp(0.0f, 1.0f, timer / lifeTime);
            position += force * deltaTime;
        }
        else
        {
            Remove();
        }
    }
}
