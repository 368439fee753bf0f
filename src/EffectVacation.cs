/*
 * Frame-by-frame flipbook: each object in _images is shown alone for 1/_fps seconds, in order,
 * then hidden, and IsPlaying is true while the run lasts. Play restarts the sequence and first
 * hides every frame if a run was started earlier. BrickManager pools instances by checking
 * IsPlaying.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectVacation : MonoBehaviour
{
    [SerializeField]
    GameObject[] _images;

    [SerializeField]
    float _fps;

    private Coroutine _routine;

    public bool IsPlaying { get; private set; }

    void Awake()
    {
        for (int imageIndex = 0, imageCount = _images.Length; imageIndex < imageCount; imageIndex++)
        {
            _images[imageIndex].SetActive(false);
        }
    }

    IEnumerator PlayRoutine()
    {
        IsPlaying = true;
        int index = 0;
        // For example, _fps 20 gives 0.05 s per frame.
        float waitTime = 1f / _fps;
        while (index < _images.Length)
        {
            _images[index].SetActive(true);
            yield return new WaitForSeconds(waitTime);
            _images[index].SetActive(false);

            index += 1;
        }
        IsPlaying = false;
    }

    public void Play()
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
            for (int imageIndex = 0, imageCount = _images.Length; imageIndex < imageCount; imageIndex++)
            {
                _images[imageIndex].SetActive(false);
            }
        }
        _routine = StartCoroutine(PlayRoutine());
    }
}
