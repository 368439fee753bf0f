/*
 * Restartable pulse: Execute kills any running tween, resets the target's scale to 1, then scales
 * to _endValue and back as two yoyo loops of _duration each.
 */
using DG.Tweening;
using UnityEngine;

public class ScaleMotion : MonoBehaviour
{
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private float _endValue;
    [SerializeField]
    private float _duration;

    private Tweener _tweener;

    public void Execute()
    {
        if (_tweener != null)
        {
            _tweener.Kill();
        }
        _target.localScale = Vector2.one;
        _tweener = _target.DOScale(_endValue, _duration).SetLoops(2, LoopType.Yoyo);
    }
}
