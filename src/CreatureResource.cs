/*
 * Scene-wide list of creature prefabs whose list position serves as the creature type number that
 * troops store. The component is found once with FindObjectOfType and then kept in a static field,
 * so every static helper goes through Find.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatureResource : MonoBehaviour
{
    private static CreatureResource creatureResourceReference = null;

    public List<Creature> creatures;

    public static CreatureResource Find()
    {
        if (creatureResourceReference == null)
        {
            creatureResourceReference = (CreatureResource)FindObjectOfType(typeof(CreatureResource));
        }

        return creatureResourceReference;
    }

    public Creature Instantiate(int index, Vector3 position, Quaternion rotation)
    {
        // The prefab's name is copied onto the new instance.
        Creature creature = creatures[index].Instantiate<Creature>(position, rotation);
        creature.name = creatures[index].name;

        return creature;
    }

    public static Creature GetCreatureByIndex(int index)
    {
        CreatureResource resource = Find();
        // Returns null when the scene has no resource; the index is not range-checked.
        return resource != null ? resource.creatures[index] : null;
    }

    public static int GetCreatureType(Creature creature)
    {
        CreatureResource resource = Find();
        // Returns 0 when the scene has no resource and -1 for a creature that is not one of the
        // listed entries.
        return resource != null ? resource.creatures.IndexOf(creature) : 0;
    }

    public int GetCreatureIndex(Creature creature)
    {
        return creatures.IndexOf(creature);
    }
}
