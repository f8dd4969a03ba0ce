/*
 * Contract for objects that register and unregister UI event listeners.
 */
using UnityEngine;

public interface UIEventSource
{
    void AddListener(UIEventListener listener);

    void RemoveListener(UIEventListener listener);
}
