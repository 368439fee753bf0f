/*
 * Turns the cancel and apply button clicks into onResult(0) and onResult(1). The listeners are
 * attached in Start, so onResult must be assigned before either button is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupContinue : MonoBehaviour
{
    public Action<int> onResult;
    [SerializeField]
    private Button _cancelButton;
    [SerializeField]
    private Button _applyButton;

    private void Start()
    {
        _cancelButton.onClick.AddListener(() =>
        {
            onResult(0);
        });

        _applyButton.onClick.AddListener(() =>
        {
            onResult(1); 
        });
    }
}
