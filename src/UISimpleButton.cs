/*
 * Plays the "button" sound through SFXPlayer on every click of the assigned button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISimpleButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    private void Start()
    {
        _button.onClick.AddListener(() => 
        {
            SFXPlayer.instance.Play("button");
        });
    }
}
