/*
 * Base for pooled scene objects. Instantiate takes a copy of this GameObject from SceneResources
 * at the given pose and activates it. Remove deactivates the object and pushes it back, so
 * instances are reused rather than destroyed.
 */
using UnityEngine;

public class Effect : AObject
{
    public Effect Instantiate(Vector3 position, Quaternion rotation)
    {
        GameObject created = SceneResources.Pop(gameObject, position, rotation);
        created.gameObject.SetActiveRecursively(true);

        return created.GetComponent<Effect>();
    }

    public T Instantiate<T>(Vector3 position, Quaternion rotation) where T : Effect
    {
        GameObject created = SceneResources.Pop(gameObject, position, rotation);
        created.gameObject.SetActiveRecursively(true);

        // Returns null when the pooled object has no component of type T.
        return created.GetComponent<T>();
    }

    public void Remove()
    {
        gameObject.SetActiveRecursively(false);
        SceneResources.Push(gameObject);
    }
}
