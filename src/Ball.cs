/*
 * Moves a physics-driven ball: Shoot sets its velocity, collisions call the brick's Hit and play
 * sounds, and Bounce replaces near-zero velocity components so the ball does not creep along
 * almost flat or almost straight paths. When the ball touches the object tagged StartLine while
 * moving, it stops, sits on the line and raises onReached. Hide deactivates the ball and returns
 * it to the last position given to SetPosition. _isMoving gates collision handling, so contacts
 * before Shoot or after landing are ignored.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Action onGetBonus;
    public Action onReached;
    public Action onHide;

    [SerializeField]
    private float _speed;
    private Rigidbody2D _rig;
    private Vector2 _size;
    private Vector2 _velocityOnFixedUpdate;
    private bool _isMoving;
    private Vector2 _shootPosition;

    public Vector2 size
    {
        get
        {
            return _size;
        }
    }

    void Awake()
    {
        _rig = GetComponent<Rigidbody2D>();
        // Collider world bounds divided by 32; for example, 16x16 bounds give 0.5x0.5, and half of
        // the height is used to rest the ball on the start line.
        _size = (Vector2)GetComponent<Collider2D>().bounds.size / 32f;
    }

    private void FixedUpdate()
    {
        // Keeps the velocity from the last physics step, from before the contact; inside the
        // collision callback the rigidbody velocity may already include the collision response.
        _velocityOnFixedUpdate = _rig.velocity;
    }

    /// <summary>
    /// Trigger contacts call Hit without changing the ball's path. A laser item plays its sound
    /// only when that hit actually struck a brick (IsShoot); other items play it on every contact.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var brick = collision.GetComponent<BrickBase>();
        if (brick != null)
        {
            brick.Hit(this);
            if (brick.type == BrickType.Bonus)
            {
                SFXPlayer.instance.Play("bonus");
                if (onGetBonus != null)
                {
                    onGetBonus();
                }
            }
            else if (brick.type == BrickType.Item)
            {
                var item = brick.GetComponent<ItemLaserBrick>();
                if (item != null)
                {
                    if (item.IsShoot == true)
                    {
                        SFXPlayer.instance.Play("item");
                    }
                }
                else
                {
                    SFXPlayer.instance.Play("item");
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "StartLine")
        {
            if (_isMoving == false)
            {
                return;
            }

            // Landing clears the velocity and puts the ball's bottom on the line: y is the line's
            // y plus half the ball height.
            _rig.velocity = Vector2.zero;
            float positionX = transform.position.x;
            float positionY = collision.gameObject.transform.position.y + _size.y * 0.5f;
            transform.position = new Vector2(positionX, positionY);
            _isMoving = false;

            if (onReached != null)
            {
                onReached();
            }
        }
        else
        {
            if (_isMoving == false)
            {
                return;
            }

            // Only the first contact point decides the bounce correction.
            Bounce(collision.contacts[0].point);
            var brick = collision.collider.GetComponent<BrickBase>();
            if (brick != null)
            {
                SFXPlayer.instance.Play("hit");
                brick.Hit(this);
            }
        }
    }

    /// <summary>
    /// Keeps the physics-reflected velocity but replaces small components. If |x| &lt; 0.2 and the
    /// contact is off-centre, x becomes ±0.2 pointing away from the contact. If |y| &lt; 0.5, y
    /// becomes -0.5 when the contact is above the centre; otherwise y takes the sign of the
    /// pre-contact velocity. Each component is then clamped to ±_speed. Example: (0.05, 3) with a
    /// contact on the left becomes (0.2, 3).
    /// </summary>
    void Bounce(Vector2 contactPoint)
    {
        Vector2 bounceVelocity = _rig.velocity;

        float targetVelocityX = 0.2f;
        if (contactPoint.x.Equals(transform.position.x) == false)
        {
            if (-targetVelocityX < _rig.velocity.x && _rig.velocity.x < targetVelocityX)
            {
                if (contactPoint.x < transform.position.x)
                {
                    bounceVelocity.x = targetVelocityX;
                }
                else
                {
                    bounceVelocity.x = -targetVelocityX;
                }
            }
        }
        bounceVelocity.x = Mathf.Clamp(bounceVelocity.x, -_speed, _speed);

        float targetVelocityY = 0.5f;
        if (-targetVelocityY < bounceVelocity.y && bounceVelocity.y < targetVelocityY)
        {
            if (transform.position.y < contactPoint.y)
            {
                bounceVelocity.y = -targetVelocityY;
            }
            else
            {
                // When the contact is at or below the centre, a ball that was falling or level
                // keeps going down, and a rising ball keeps rising.
                if (_velocityOnFixedUpdate.y <= 0)
                {
                    bounceVelocity.y = -targetVelocityY;
                }
                else
                {
                    bounceVelocity.y = targetVelocityY;
                }
            }
        }
        bounceVelocity.y = Mathf.Clamp(bounceVelocity.y, -_speed, _speed);
        _rig.velocity = bounceVelocity;
    }

    /// <summary>
    /// Remembers the placement so Hide can return the ball here.
    /// </summary>
    public void SetPosition(Vector2 position)
    {
        transform.position = position;
        _shootPosition = transform.position;
    }

    public void Shoot(Vector2 dir)
    {
        _isMoving = true;
        // dir is scaled but not normalized, and y is raised to at least 0.5 so the shot goes
        // upward; for example, dir (1, 0) with _speed 10 gives (10, 0.5).
        Vector2 velocity = dir * _speed;
        if (velocity.y < 0.5f)
        {
            velocity.y = 0.5f;
        }
        _rig.velocity = velocity;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Position and state are reset before onHide, so listeners see the ball already parked.
        SetPosition(_shootPosition);
        _isMoving = false;

        if (onHide != null)
        {
            onHide();
        }
    }
}
