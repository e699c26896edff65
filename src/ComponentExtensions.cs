/*
 * Collects the game objects of every Transform under a component, at any depth, leaving out its
 * own transform.
 */
using System.Linq;
using UnityEngine;

public static class ComponentExtensions
{
    public static GameObject[] GetChildren(this Component self, bool includeInactive = false)
    {
        return self.GetComponentsInChildren<Transform>(includeInactive)
            .Where(c => c != self.transform)
            .Select(c => c.gameObject)
            .ToArray();
    }
}
