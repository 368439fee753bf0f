/*
 * Spread item brick: each hit pulses the image and re-shoots the hitting ball with a random x
 * between -1 and 1 and y of 1, for example (0.5, 1) times the ball speed. It also marks itself
 * used, so BrickManager drops it on the next move.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemSpreadBrick : BrickBase
{
    public bool IsUsed { get; private set; }

    [SerializeField]
    private Image _hitImage;

    private Tweener _hitTweener;

    public override void Hit(Ball ball)
    {
        if (_isDead)
        {
            return;
        }

        if (_hitTweener != null)
        {
            _hitTweener.Kill();
        }
        _hitImage.transform.localScale = Vector2.one;
        _hitTweener = _hitImage.transform.DOScale(0.8f, 0.25f);

		float randomX = UnityEngine.Random.Range(-1.0f, 1.0f);
        ball.Shoot(new Vector2(randomX, 1f));
        IsUsed = true;
	}
}
