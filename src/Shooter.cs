/*
 * Manages the player's balls: it spawns them, fires them in a stream from the lead ball, and
 * regroups them after each shot. AddBall creates every ball and wires its onReached, onHide and
 * onGetBonus callbacks to the shared _reachedList, _hideList and _leader state. ShootRoutine
 * clears those lists, launches each ball, and waits until the two lists together account for every
 * ball. The first ball to land becomes the new leader. The Character and the three-point aim line
 * follow the leader's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Balls are launched from the leader's position, and the shot guide is drawn from there too.
/// </summary>
public class Shooter : MonoBehaviour
{
    public Action<int> onShoot;
    public Action onGetBonus;
    public Action onGetCoin;

    [SerializeField]
    private Ball _ballOrigin;
    [SerializeField]
    private Character _character;
    [SerializeField]
    private LineRenderer _shootGuide;
    [SerializeField]
    private float _shootGuideLength;

    public bool IsShooting { get; private set; }
    /// <summary>
    /// Ball that the next volley launches from; it is reassigned when a ball lands first.
    /// </summary>
    private Ball _leader;
    private List<Ball> _list = new List<Ball>();
    /// <summary>
    /// Balls that reported onHide during the current shot; they are moved to the new leader at the
    /// end.
    /// </summary>
    private List<Ball> _hideList = new List<Ball>();
    /// <summary>
    /// Balls that have finished landing at the leader during the current shot.
    /// </summary>
    private List<Ball> _reachedList = new List<Ball>();

    public Character character
    {
        get { return _character; }
    }

    /// <summary>
    /// The character stays hidden until AddStartBall places the first ball.
    /// </summary>
    private void Awake()
    {
        _character.gameObject.SetActive(false);
    }

    private IEnumerator ShootRoutine(Vector2 direction)
    {
        IsShooting = true;

        _hideList.Clear();
        _reachedList.Clear();

        {
            Vector3 shootPosition = _leader.transform.position;
            // A separate copy, so that removing launched balls does not shrink _list, which the
            // wait loop below compares against.
            List<Ball> shootBallList = new List<Ball>();
            shootBallList.AddRange(_list);

            while (0 < shootBallList.Count)
            {
                Ball ball = shootBallList[0];
                shootBallList.RemoveAt(0);
                ball.SetPosition(shootPosition);
                ball.Shoot(direction);

                // Passes the number of balls still to launch; with 3 balls it reports 2, 1, then
                // 0.
                onShoot(shootBallList.Count);

                yield return new WaitForSeconds(0.05f);
            }
        }

        // Waits frame by frame until every ball has either hidden or finished landing. A landed
        // ball is counted only after its tween to the leader completes.
        while (_hideList.Count + _reachedList.Count < _list.Count)
        {
            yield return null;
        }

        // If no ball landed, the previous leader is kept.
        if (_reachedList.Count != 0)
        {
            _leader = _reachedList[0];
        }

        foreach (var ball in _hideList)
        {
            ball.Show();
            ball.SetPosition(_leader.transform.position);
        }

        IsShooting = false;
    }

    public float GetCharacterPositionX()
    {
        return _character.transform.position.x;
    }

    public int GetBallCount()
    {
        return _list.Count;
    }

    public Vector2 GetLeaderBallPosition()
    {
        return _leader.transform.position;
    }

    public void AddStartBall(Vector2 position)
    {
        var ball = AddBall();
        // Raises the ball by half its height so that its bottom rests on the given position.
        position.y += ball.size.y * 0.5f;
        ball.transform.position = position;

        _character.gameObject.SetActive(true);
        _character.SetPosition(ball.transform.position);
    }

    public Ball AddBall()
    {
        var ball = Instantiate(_ballOrigin);
        ball.name = "Ball (" + _list.Count + ")";
        ball.transform.SetParent(transform, false);

        // The first ball created becomes the leader; later balls spawn stacked on the leader.
        if (_list.Count == 0)
        {
            _leader = ball;
        }
        else
        {
            ball.SetPosition(_leader.transform.position);
        }

        // Adds event handlers
        ball.onReached = () => 
        {
            // The first ball to land this shot becomes the leader, and the character walks to it.
            if (_reachedList.Count == 0)
            {
                _reachedList.Add(ball);
                _leader = ball;
                _character.Move(_leader.transform.position);
            }
            else
            {
                var distance = Vector2.Distance(_leader.transform.position, ball.transform.position);
                // Later balls slide to the leader, taking 0.1 s per unit of distance. For example,
                // 5 units takes 0.5 s. They count as reached only once the slide completes.
                ball.transform.DOMove(_leader.transform.position, distance * 0.1f).OnComplete(() =>
                {
                    _reachedList.Add(ball);
                });
            }
        };
        ball.onGetBonus = ()   => { if (onGetBonus != null) { onGetBonus(); } };
        ball.onHide = () => { _hideList.Add(ball); };

        _list.Add(ball);

        return ball;
    }

    public void Shoot(Vector2 direction)
    {
        StartCoroutine(ShootRoutine(direction));
    }

    public void SetShootGuideAlpha(float alpha)
    {
        var color = _shootGuide.material.color;
        color.a = alpha;
        _shootGuide.material.color = color;
    }

    public void ShowShootGuide()
    {
        _shootGuide.gameObject.SetActive(true);
    }

    public void HideShootGuide()
    {
        _shootGuide.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds a three-point line from the leader that bounces once off walls at x = ±3.5. For
    /// example, from (0,0) with direction (0.6,0.8) and length 10, the first point is (6,8), which
    /// is past the wall. hitDistance is 10·3.5/6 ≈ 5.83, giving a hit at (3.5, 4.67). The remaining
    /// 4.17 units are drawn with x mirrored, ending at (1, 8).
    /// </summary>
    public void DrawShootGuide(Vector2 direction)
    {
        var position = (Vector2)_leader.transform.position;
        _shootGuide.SetPosition(0, position);

        var firstPoint = position + (direction * _shootGuideLength);

        if (firstPoint.x < -3.5f || 3.5f < firstPoint.x)
        {
            var hitDistance = _shootGuideLength * ((Mathf.Sign(firstPoint.x) * 3.5f - position.x) / (firstPoint.x - position.x));
            var hitPosition = position + (direction * hitDistance);
            _shootGuide.SetPosition(1, hitPosition);

            var remainLength = _shootGuideLength - hitDistance;
            direction.x *= -1f;
            var secondPoint = hitPosition + (direction * remainLength);
            _shootGuide.SetPosition(2, secondPoint);
        }
        else
        {
            // With no wall hit, the last two points coincide, so the line draws straight.
            _shootGuide.SetPosition(1, firstPoint);
            _shootGuide.SetPosition(2, firstPoint);
        }
    }
}
