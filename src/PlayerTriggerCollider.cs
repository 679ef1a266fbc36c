/*
 * Keeps a list of objects now inside this trigger and passes each enter and exit to every
 * registered Ability. An object enters the list only once, but the abilities are told about every
 * enter, even a repeated one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTriggerCollider : MonoBehaviour
{

    public List<GameObject> collidedObjects;
    public List<Ability> itemCheckers;

    void OnTriggerEnter(Collider col)
    {
        if (collidedObjects.Contains(col.gameObject) == false)
        {
            collidedObjects.Add(col.gameObject);
        }
        for (var i = 0; i < itemCheckers.Count; i++)
        {
            itemCheckers[i].CheckItem(col.gameObject);
        }
    }

    void OnTriggerExit(Collider col)
    {
        collidedObjects.Remove(col.gameObject);
        for (var i = 0; i < itemCheckers.Count; i++)
        {
            itemCheckers[i].UncheckItem(col.gameObject);
        }
    }
}
