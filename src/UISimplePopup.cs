/*
 * Reports which button was clicked as its index in _buttons. If the same button appears twice, the
 * first index is reported. Nothing is sent while onResult is unset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISimplePopup : MonoBehaviour
{
    public Action<int> onResult;
    [SerializeField]
    private Button[] _buttons;

    private void Start()
    {
        foreach (var button in _buttons)
        {
            button.onClick.AddListener(() =>
            {
                int result = Array.IndexOf(_buttons, button);

                if (onResult != null)
                {
                    onResult(result);
                }
            });
        }
    }
}
