/*
 * Pools GameObjects by name. Push files an object in a queue under its name, and Pop hands back
 * the oldest queued object with that name after moving it to the requested pose, or makes a fresh
 * copy when none is queued. All the static calls share the dictionary of one SceneResources found
 * in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Кэшер объектов. Имя игрового объекта считается ключом.
/// </summary>
public class SceneResources : MonoBehaviour {

    private static SceneResources sceneResourcesReference;
    private Dictionary<string, Queue<GameObject>> resources = new Dictionary<string, Queue<GameObject>>();
    private static SceneResources current{
        get{
            if(sceneResourcesReference == null){
                // The reference is looked up lazily and looked up again once Unity reports the
                // cached component as destroyed; the static calls need such a component in the
                // scene.
                sceneResourcesReference = (SceneResources)FindObjectOfType(typeof(SceneResources));
            }
            return sceneResourcesReference;
        }
    }

    /// <summary>
    /// Получить элемент по образцу с заданной позицией и поворотом.
    /// </summary>
    public static GameObject Pop (GameObject item, Vector3 position, Quaternion rotation) {
        var key = item.name;
        var resources = current.resources;
        if (resources.ContainsKey(key)) {
            var queue = resources[key];
            if (queue.Count > 0) {
                // Queue order means the object pushed earliest is reused first.
                var o = queue.Dequeue();
                var t = o.transform;
                t.position = position;
                t.rotation = rotation;
                return o;
            }
        }
        return InstantiateItem(item, position, rotation);
    }
    /// Поместить в кэш
    public static void Push (GameObject item) {
        var key = item.name;
        var resources = current.resources;
        if (resources.ContainsKey(key)) {
            var queue = resources[key];
            queue.Enqueue(item);
        } else {
            var queue = new Queue<GameObject>();
            queue.Enqueue(item);
            resources.Add(key, queue);
        }
    }

    /// Инстанцировать объект без использования кэша
    public static GameObject InstantiateItem (GameObject item, Vector3 position, Quaternion rotation) {
        var o = (GameObject)Instantiate(item, position, rotation);
        // Unity names clones with a "(Clone)" suffix, so the name is reset to keep pushed copies
        // under the prototype's key.
        o.name = item.name;
        return o;
    }
}
