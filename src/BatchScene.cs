/*
 * Statically batches the meshes under this object at start, and has an editor context-menu action
 * that removes EvolvePrefab components from its children.
 */
using UnityEngine;

public class BatchScene : MonoBehaviour
{
    private void Start()
    {
        StaticBatchingUtility.Combine(gameObject);
    }

    [ContextMenu("clear")]
    private void ClearPre()
    {
        PrefabEvolution.EvolvePrefab[] componentsInChildren =
            transform.GetComponentsInChildren<PrefabEvolution.EvolvePrefab>();
        // DestroyImmediate is used because Destroy is not allowed in edit mode.
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            DestroyImmediate(componentsInChildren[i]);
        }
    }
}
