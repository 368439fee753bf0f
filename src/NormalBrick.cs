/*
 * Brick with a life count. SetLife stores and displays the count and calls Dead when it reaches
 * exactly zero. Each Hit flashes the image white, fades it back to its original colour over 0.5 s,
 * and subtracts one. Rotating variants pick one of four 90° orientations in Awake and move the
 * life label to the matching corner.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NormalBrick : BrickBase
{
    [SerializeField]
    private bool _isSuper;

    [SerializeField]
    private bool _isRotate;

    private int _life;

    [SerializeField]
    private Text _lifeText;

    [SerializeField]
    private Image _hitImage;

    private Tweener _hitTweener;
    private Color _hitColor;

    void Awake()
    {
        // The starting colour is saved so the hit fade can return to it.
        if (_hitImage != null)
        {
            _hitColor = _hitImage.color;
        }

        if (_isRotate == true)
        {
            // Integer Range(0, 4) yields 0 to 3. Each value rotates the image by 90° times that
            // value and anchors the label in a different corner; for example, 2 gives 180° with
            // pivot (0, 1) and offset (4, -2).
            var random = UnityEngine.Random.Range(0, 4);
            _hitImage.transform.localRotation = Quaternion.Euler(0, 0, 90.0f * random);
            if (random == 0)
            {
                _lifeText.rectTransform.pivot = new Vector2(1, 0);
                _lifeText.rectTransform.anchoredPosition = new Vector2(-4, 2.0f);
            }
            else if (random == 1)
            {
                _lifeText.rectTransform.pivot = new Vector2(1, 1);
                _lifeText.rectTransform.anchoredPosition = new Vector2(-4, -2.0f);
            }
            else if (random == 2)
            {
                _lifeText.rectTransform.pivot = new Vector2(0, 1);
				_lifeText.rectTransform.anchoredPosition = new Vector2(4, -2.0f);
			}
            else if (random == 3)
            {
                _lifeText.rectTransform.pivot = new Vector2(0, 0);
                _lifeText.rectTransform.anchoredPosition = new Vector2(4, 2.0f);
			}
		}
    }

    void DisplayLife(int life)
    {
        _lifeText.text = life.ToString();
    }

    public void SetLife(int life)
    {
        _life = life;
        _lifeText.text = life.ToString();
        // Only exactly zero triggers Dead, so a brick given zero life dies at once, and the
        // _isDead guard in Hit stops further decrements.
        if (_life == 0)
        {
            Dead();
        }
    }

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
        _hitTweener = _hitImage.DOColor(_hitColor, 0.5f);

        // One point per hit, whether from a ball or passed on through a laser item's Hit.
        SetLife(_life - 1);
    }
}
