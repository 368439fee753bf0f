/*
 * Plays an array of sprites once on a UI Image at a fixed frame rate, then hides the Image.
 * Calling Play again stops the running playback and restarts from the first frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimator : MonoBehaviour
{
    [SerializeField]
    private Image _renderer;
    [SerializeField]
    private Sprite[] _images;
    [SerializeField]
    private float _fps;

    public bool IsPlaying { get; private set; }

    private Coroutine _routine;

    private IEnumerator PlayRoutine()
    {
        IsPlaying = true;

        _renderer.enabled = true;

        var index = 0;
        // Seconds per frame; for example, 20 fps gives 0.05 s. _fps must be positive.
        var waitTime = (1f / _fps);

        while (index < _images.Length)
        {
            _renderer.sprite = _images[index];

            ++index;

            yield return new WaitForSeconds(waitTime);
        }

        _renderer.enabled = false;

        IsPlaying = false;
    }

    public void Play()
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }

        _routine = StartCoroutine(PlayRoutine());
    }
}
