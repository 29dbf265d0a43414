using UnityEngine;
using DG.Tweening;

// A bus passenger: walks the path's points, then is gone (boarded).
public class DancePeople : MonoBehaviour
{
    public float stepDuration = 0.5f;

    public void WalkToTarget(Transform[] path)
    {
        WalkToPoint(path, 0);
    }

    void WalkToPoint(Transform[] path, int index)
    {
        if (index >= path.Length)
        {
            gameObject.SetActive(false);
            return;
        }
        transform.DOMove(path[index].position, stepDuration).SetEase(Ease.Linear).OnComplete(() => WalkToPoint(path, index + 1));
    }
}
