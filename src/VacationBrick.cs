/*
 * Brick with a life count that clears its row and column when it reaches zero. Every NormalBrick
 * sharing its downCount or posX is killed, and any other VacationBrick in that row or column
 * explodes too, so the effect chains. IsExploding is set first, so a brick already exploding is
 * skipped and the chain cannot return to it. Hits flash the image white and fade it to
 * transparent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class VacationBrick : BrickBase
{
    private int _life;

    [SerializeField]
    private Text _lifeText;

    [SerializeField]
    private Image _hitImage;

    private Tweener _hitTweener;

    public bool IsExploding { get; private set; }

    public override void Hit(Ball ball)
    {
        if (_isDead)
        {
            return;
        }

        _hitImage.color = Color.white;
        if (_hitTweener != null)
        {
            _hitTweener.Kill();
        }
        var endColor = new Color(1, 1, 1, 0);
        _hitTweener = _hitImage.DOColor(endColor, 0.5f);

        SetLife(_life - 1);
    }

    public void SetLife(int life)
    {
        _life = life;
        // Exactly zero triggers the explosion; BrickManager starts these bricks at twice the
        // level.
        _lifeText.text = _life.ToString();

        if (_life == 0)
        {
            Explosion();
        }
    }

    public void Explosion()
    {
        IsExploding = true;

        // Rows match on downCount and columns on posX, the same counters ItemLaserBrick uses.
        var normalBricks = FindObjectsOfType<NormalBrick>();
        foreach (var normalBrick in normalBricks)
        {
            if (normalBrick != null)
            {
                if (normalBrick.gameObject != null)
                {
                    if (normalBrick.downCount == downCount || normalBrick.posX == posX)
                    {
                        // Dead raises onDead, so the manager removes and destroys each brick while
                        // this loop works through its own array.
                        normalBrick.Dead();
                    }
                }
            }
        }

        var vacationBricks = FindObjectsOfType<VacationBrick>();
        foreach (var vacationBrick in vacationBricks)
        {
            if (vacationBrick != null)
            {
                if (vacationBrick.gameObject != null)
                {
                    if (vacationBrick.gameObject != gameObject)
                    {
                        if (vacationBrick.IsExploding == false)
                        {
                            if (vacationBrick.downCount == downCount || vacationBrick.posX == posX)
                            {
                                vacationBrick.Explosion();
                            }
                        }
                    }
                }
            }
        }

        // This brick's own Dead comes last, after the chain has run.
        Dead();
    }
}
