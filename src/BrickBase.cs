/*
 * Common base for bricks: a serialized type, the column and move counters set by BrickManager, a
 * switchable collider, and a one-time Dead that raises onDead.
 */
using System;
using UnityEngine;

public abstract class BrickBase : MonoBehaviour
{
    public Action<BrickBase> onDead;
    public int downCount { get; set; }
    public int posX { get; set; }

    [SerializeField]
    private BrickType _type;
    public BrickType type
    {
        get
        {
            return _type;
        }
    }

    [SerializeField]
    private Collider2D _collider;
    protected bool _isDead = false;

    public void SetActivate(bool value)
    {
        _collider.enabled = value;
    }

    public abstract void Hit(Ball ball);

    public void Dead()
    {
        // Repeated calls return here, so onDead fires at most once per brick.
        if (_isDead)
        {
            return;
        }
        _isDead = true;

        if (onDead != null)
        {
            onDead(this);
        }
    }
}
