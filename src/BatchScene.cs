using UnityEngine;

public class BatchScene : MonoBehaviour
{
    public BatchScene()
    {
    }

    private void Start()
    {
        StaticBatchingUtility.Combine(gameObject);
    }

    [ContextMenu("clear")]
    private void ClearPre()
    {
        PrefabEvolution.EvolvePrefab[] componentsInChildren =
            base.transform.GetComponentsInChildren<PrefabEvolution.EvolvePrefab>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            DestroyImmediate(componentsInChildren[i]);
        }
    }
}
