/*
 * Contract for UI elements that have an order, a ray hit test and a touch handler.
 */
using UnityEngine;

public interface UIEventListener
{
    int order { get; }

    bool Contains(Ray ray);

    bool SetEvent(UITouch touch);
}
