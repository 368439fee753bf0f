/*
 * Exposes the rate popup's close and rate buttons to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupRate : MonoBehaviour
{
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private Button _rateButton;
    public Button closeButton
    {
        get { return _closeButton; }
    }
    public Button rateButton
    {
        get { return _rateButton; }
    }
}
