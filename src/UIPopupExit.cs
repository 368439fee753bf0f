/*
 * Exposes the apply and cancel buttons of an exit popup so that the caller can attach their
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupExit : MonoBehaviour
{
    [SerializeField]
    private Button _applyButton;
    [SerializeField]
    private Button _cancelButton;
    public Button applyButton
    {
        get { return _applyButton; }
    }
    public Button cancelButton
    {
        get { return _cancelButton; }
    }
}
