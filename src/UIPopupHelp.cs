/*
 * Exposes the help popup's close button to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupHelp : MonoBehaviour
{
    [SerializeField]
    private Button _closeButton;
    public Button closeButton
    {
        get { return _closeButton; }
    }
}
