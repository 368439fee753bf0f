/*
 * Positions and toggles a small UI block holding a renewal button and a remaining-time label.
 * Awake hides both parts. Align pins the block to the bottom-left or bottom-right corner, and
 * SetTime writes the time as minutes and seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGuideRenewal : MonoBehaviour
{
    [SerializeField]
    private Button _renewalButton;
    [SerializeField]
    private Text _remainTimeText;
    public Button renewalButton
    {
        get { return _renewalButton; }
    }

    private RectTransform _rectTransform;
    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        ShowRemainText(false);
        ShowRenewalButton(false);
    }

    /// <summary>
    /// Left pins the anchor and pivot to the bottom-left with a 3-unit inward offset; right mirrors
    /// this to the bottom-right with a -3 offset. Both sit 1 unit up.
    /// </summary>
    public void Align(bool isLeft)
    {
        var posX = 0f;
        var pivotX = 0f;
        var x = 3f;

        if (isLeft == false)
        {
            posX = 1f;
            pivotX = 1f;
            x = -3f;
        }

        _rectTransform.anchorMin = new Vector2(posX, 0f);
        _rectTransform.anchorMax = new Vector2(posX, 0f);
        _rectTransform.pivot = new Vector2(pivotX, 0f);
        _rectTransform.anchoredPosition = new Vector2(x, 1f);
    }
    
    public void SetTime(TimeSpan time)
    {
        // Only the Minutes and Seconds components are used, so hours are dropped: 1:05:09 shows
        // "05:09".
        _remainTimeText.text = time.Minutes.ToString("d2") + ":" + time.Seconds.ToString("d2");
    }
    
    public void ShowRemainText(bool visible)
    {
        // Toggles the text's parent, so any frame around the text hides with it.
        _remainTimeText.transform.parent.gameObject.SetActive(visible);

    }
    
    public void ShowRenewalButton(bool visible)
    {
        _renewalButton.gameObject.SetActive(visible);
    }
}
