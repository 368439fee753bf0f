/*
 * Places a UI character and mirrors its image by side: at x < 0 the image is unflipped and offset
 * +8, otherwise it is flipped and offset -8. Move tweens only the x coordinate, then calls
 * SetPosition to snap to the target and re-apply the flip. SetFace picks between the first two
 * sprites.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
    [SerializeField]
    private Image _image;

    [SerializeField]
    private Sprite[] _faces;

    public void SetPosition(Vector2 position)
    {
        transform.position = position;
        if (transform.position.x < 0)
        {
            _image.transform.localScale = new Vector3(1, 1, 1);
            _image.transform.localPosition = new Vector3(8, _image.transform.localPosition.y, _image.transform.localPosition.z);
        }
        else
        {
            _image.transform.localScale = new Vector3(-1, 1, 1);
            _image.transform.localPosition = new Vector3(-8, _image.transform.localPosition.y, _image.transform.localPosition.z);
        }
    }

    public void Move(Vector2 targetPosition)
    {
        // Duration is 0.1 s per unit of distance, so 20 units take 2 s; the distance includes y
        // even though only x is tweened.
        var duration = Vector2.Distance(transform.position, targetPosition) * 0.1f;
        transform.DOMoveX(targetPosition.x, duration).OnComplete(() =>
        {
            // Snapping at the end applies the target y and the flip for the new side.
            SetPosition(targetPosition);
        });
    }

    public void SetFace(bool isNormal)
    {
        if (isNormal)
        {
            _image.sprite = _faces[0];
        }
        else
        {
            _image.sprite = _faces[1];
        }
    }
}
