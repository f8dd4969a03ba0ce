/*
 * Draws a path as a trail of small dot sprites and then shrinks the trail over time. SetPath
 * copies the points and spreads dots evenly along the polyline. Animate turns the path length and
 * speed into a countdown, and FixedUpdate keeps visible only the share of dots that matches the
 * time left. When the countdown reaches zero the cursor hides itself. Dots are parked in a queue
 * and reused by later paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cursor : Sprite
{
    /// <summary>
    /// Atlas cell used by the cursor's own quad; trail dots always use cell 2.
    /// </summary>
    public int defaultFrame = 3;
    public int segments;
    public float segmentSize = 0.5f;
    public float cursorSize = 1.0f;

    public float timeShift = 0.25f;

    private float time = 0.0f;
    private float timer = 0.0f;

    /// <summary>
    /// Setting visibility also sets it on every dot, so hiding the cursor hides the whole trail.
    /// </summary>
    public override bool visible
    {
        get
        {
            return base.visible;
        }
        set
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                sprites[i].visible = value;
            }

            base.visible = value;
        }
    }

    private Queue<Sprite> pool = new Queue<Sprite>();
    private List<Sprite> sprites = new List<Sprite>();
    private List<Vector3> points = new List<Vector3>();

    private void Start()
    {
        visible = false;
        SetSize(cursorSize);
        SetFrame(defaultFrame);
    }

    private void FixedUpdate()
    {
        // timer is positive only after Animate. Clamp01 turns a final step below zero into 0, and
        // SetPathProgress hides the cursor at 0.
        if (timer > 0.0f)
        {
            timer -= Time.deltaTime;
            SetPathProgress(Mathf.Clamp01(timer / time));
        }
    }

    public void SetPosition(Vector3 point, Vector3 direction)
    {
        position = point;
        rotation = Quaternion.LookRotation(direction, Vector3.up);
    }

    public void SetPath(List<Vector3> path, float height = 0)
    {
        if (path.Count > 0)
        {
            // Stops any countdown still running for the previous path.
            timer = 0;

            position = path[0] + Vector3.up * height;
            visible = true;

            points.Clear();
            points.AddRange(path);

            // Example: 3 points with segments 4 give 8 segments; the loop places 7 dots at
            // fractions 1/8 to 7/8 and leaves out both ends.
            int allSegments = (points.Count - 1) * segments;

            // Previous dots go back to the pool before new ones are taken.
            ReleaseElements();

            for (int i = 1; i < allSegments; i++)
            {
                Sprite sprite = GetSpriteFromPool();
                sprite.visible = true;

                sprite.position = Lerp((float)i / allSegments) + Vector3.up * height;
                sprite.rotation = Quaternion.identity;
                sprite.SetFrame(2);
                
                sprites.Add(sprite);
            }
        }
    }    

    public void Animate(float speed)
    {   
        float distance = 0.0f;

        for (int i = 0; i < points.Count - 1; i++)
        {
            distance += Vector3.Distance(points[i], points[i + 1]);
        }

        if (distance > 0.0f)
        {
            // Example: length 6, speed 2 and timeShift 0.25 give 2.75 s. When length/speed is no
            // more than timeShift, timer starts at zero or below and no countdown runs.
            time = distance / speed - timeShift;
            timer = time;
        }
        else
        {
            // A path of zero length, such as a single point, is hidden at once.
            visible = false;
        }
    }

    public void Hide()
    {
        timer = 0.0f;
        visible = false;
    }

    private void SetPathProgress(float value)
    {
        // Example: 7 dots at value 0.5 give index 3, so the first three dots stay visible and the
        // later ones hide first.
        int index = (int)(sprites.Count * value);

        for (int i = 0; i < sprites.Count; i++)
        {
            sprites[i].visible = i < index;
        }

        if (value == 0.0f)
        {
            visible = false;
        }
    }

    /// <summary>
    /// Maps a fraction in [0,1) across the polyline, giving each segment an equal share whatever
    /// its length. Example: 3 points at 0.6 give count 2, index 1 and amount 0.2, so 20% of the way
    /// from points[1] to points[2]. The value must stay below 1, which SetPath keeps because it
    /// passes i/allSegments with i &lt; allSegments.
    /// </summary>
    private Vector3 Lerp(float value)
    {
        int count = points.Count - 1;
        int index = (int)(value * count);

        float segment = 1.0f / count;
        float amount = (value - index * segment) / segment;

        return Vector3.Lerp(points[index], points[index + 1], amount); 
    }

    private Sprite GetSpriteFromPool()
    {
        if (pool.Count > 0)
        {
            return pool.Dequeue();
        }

        // New dots are made under this cursor's transform and share its material.
        Sprite sprite = Sprite.Instatiate(goTransform, segmentSize);
        sprite.material = material;

        return sprite;
    }

    private void ReleaseElements()
    {
        // Hides every dot and queues it, leaving sprites empty.
        while (sprites.Count > 0)
        {
            Sprite element = sprites[0];
            element.visible = false;

            pool.Enqueue(element);
            sprites.RemoveAt(0);
        }
    }
}
