/*
 * Runs a timed victory reveal as soon as the object starts. Awake makes the background and a white
 * fade overlay transparent, hides the play button, and shrinks the dialogue to zero. Start then
 * fades the overlay in, switches the background fully on underneath it, and fades the overlay out.
 * After that it bounces the dialogue to full size and finally shows the play button.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupVictory : MonoBehaviour
{
    [SerializeField]
    private Image _backgroundImage;
    [SerializeField]
    private Image _fadeImage;

    [SerializeField]
    private Button _playButton;
    [SerializeField]
    private GameObject _dialogue;

    public Button playButton
    {
        get { return _playButton; }
    }

    private void Awake()
    {
        _backgroundImage.color = new Color(1f, 1f, 1f, 0f);
        _fadeImage.color = new Color(1f, 1f, 1f, 0f);
        _playButton.gameObject.SetActive(false);

        _dialogue.transform.localScale = Vector2.zero;
    }

    private IEnumerator Start()
    {

        var alpha = 0f;

        while (alpha < 1f)
        {
            // Waits about one frame per step, adding elapsed time to alpha, so each fade lasts
            // roughly one second. Alpha can overshoot 1, and the fade-out starts from that value.
            yield return new WaitForSeconds(Time.deltaTime);
            alpha += Time.deltaTime;
            _fadeImage.color = new Color(1f, 1f, 1f, alpha);
        }

        _backgroundImage.color = Color.white;

        while (0f < alpha)
        {
            yield return new WaitForSeconds(Time.deltaTime);
            alpha -= Time.deltaTime;
            _fadeImage.color = new Color(1f, 1f, 1f, alpha);
        }

        _fadeImage.gameObject.SetActive(false);

        yield return new WaitForSeconds(1f);

        
        // Grows the dialogue from zero to full size over 1 s with a bounce ease; the button
        // appears 2 s after this starts.
        _dialogue.transform.DOScale(1f, 1f).SetEase(Ease.OutBounce);

        yield return new WaitForSeconds(2f);

        _playButton.gameObject.SetActive(true);
    }
}
