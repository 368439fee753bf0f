/*
 * Exposes the play popup's close and apply buttons. SetReason shows a message in upper case, for
 * example "no balls" becomes "NO BALLS".
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupPlay : MonoBehaviour
{
    [SerializeField]
    private Button _closeButton;
    [SerializeField]
    private Button _applyButton;
    [SerializeField]
    private Text _reasonText;

    public Button closeButton
    {
        get { return _closeButton; }
    }
    public Button applyButton
    {
        get { return _applyButton; }
    }

    public void SetReason(string reason)
    {
        _reasonText.text = reason.ToUpper();
    }
}
