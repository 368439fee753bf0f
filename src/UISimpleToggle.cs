/*
 * Pairs a Toggle with an "off" image that is shown whenever the toggle is off, and plays the
 * "button" sound on each change. Setting isOn from code updates both.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISimpleToggle : MonoBehaviour
{
    [SerializeField]
    private Toggle _toggle;
    [SerializeField]
    private GameObject _offImage;

    public bool isOn
    {
        get { return _toggle.isOn; }
        set { IsOn(value); }
    }

    private void Start()
    {
        _offImage.gameObject.SetActive(!_toggle.isOn);

        _toggle.onValueChanged.AddListener((isOn) =>
        {
            SFXPlayer.instance.Play("button");
            _offImage.gameObject.SetActive(!isOn);
        });
    }

    /// <summary>
    /// Once Start has run, setting a different value also fires onValueChanged, which plays the
    /// sound.
    /// </summary>
    private void IsOn(bool value)
    {
        _toggle.isOn = value;
        _offImage.gameObject.SetActive(!value);
    }
}
