/*
 * Laser item brick that, when hit, strikes every Normal-type brick in its column (vertical) or its
 * row (horizontal), matching on posX or downCount. Each hit plays a shrink tween on _hitImage. The
 * laser image starts transparent and flashes back to its stored colour, then fades, whenever a
 * target is found. IsShoot tells whether the latest hit struck anything and IsUsed whether any hit
 * did; Ball reads IsShoot for the sound, and BrickManager reads IsUsed to drop the brick on the
 * next move.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemLaserBrick : BrickBase
{
    [SerializeField]
    private bool _vertical;

    public bool IsUsed { get; private set; }
    public bool IsShoot { get; private set; }

    [SerializeField]
    private Image _hitImage;

    [SerializeField]
    private Image _laserImage;

    private Tweener _hitTweener;
    private Tweener _laserTweener;

    private Color _laserColor;

    void Awake()
    {
        if (_laserImage != null)
        {
            // The serialized colour is kept as the flash colour, and the image stays fully
            // transparent until the laser fires.
            _laserColor = _laserImage.color;
            _laserImage.color = new Color(0, 0, 0, 0);
        }
    }

    public override void Hit(Ball ball)
    {
        if (_isDead)
        {
            return;
        }
        IsShoot = false;

        if (_hitTweener != null)
        {
            _hitTweener.Kill();
        }
        _hitImage.transform.localScale = Vector2.one;
        _hitTweener = _hitImage.transform.DOScale(0.8f, 0.25f);

        // Searches every BrickBase in the scene rather than the manager's list, so row and column
        // membership comes only from posX and downCount.
        var bricks = FindObjectsOfType<BrickBase>();
        foreach (var brick in bricks)
        {
            if (brick != null)
            {
                if (brick.type == BrickType.Normal)
                {
                    bool isFind = false;
                    // Rows compare downCount because bricks from the same AddLine have been moved
                    // down the same number of times.
                    if (_vertical == true && brick.posX == posX)
                    {
                        isFind = true;
                    }
                    else if (_vertical == false && brick.downCount == downCount)
                    {
                        isFind = true;
                    }

                    if (isFind == true)
                    {
                        _laserImage.color = _laserColor;

                        if (_laserTweener != null)
                        {
                            _laserTweener.Kill();
                        }
                        var endColor = _laserColor;
                        endColor.a = 0;
                        _laserTweener = _laserImage.DOColor(endColor, 0.5f);
                        brick.Hit(ball);
                        IsShoot = true;
                        IsUsed = true;
                    }
                }
            }
        }
    }
}
