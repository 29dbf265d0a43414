// Stand-in for Prefab Evolution's EvolvePrefab: an editor-side marker component, empty at run time.
namespace PrefabEvolution
{
    public class EvolvePrefab : UnityEngine.Component
    {
    }
}
