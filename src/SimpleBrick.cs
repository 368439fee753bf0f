/*
 * Brick that dies on its first hit and ignores hits after death.
 */
using UnityEngine;

public class SimpleBrick : BrickBase
{
    public override void Hit(Ball ball)
    {
        if (_isDead)
        {
            return;
        }

        Dead();
    }
}
