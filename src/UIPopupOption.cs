/*
 * Exposes the option popup's help, sound, home, play and rank controls. The popup has no behaviour
 * of its own; callers attach handlers through these accessors.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupOption : MonoBehaviour
{
    [SerializeField]
    private Button _helpButton;
    [SerializeField]
    private Toggle _soundToggleButton;
    [SerializeField]
    private Button _homeButton;
    [SerializeField]
    private Button _rankButton;
    [SerializeField]
    private Button _playButton;

    public Button helpButton
    {
        get { return _helpButton; }
    }

    public Toggle soundToggleButton
    {
        get { return _soundToggleButton; }
    }

    public Button homeButton
    {
        get { return _homeButton; }
    }
    
    public Button playButton
    {
        get { return _playButton; }
    }
    public Button rankButton
    {
        get { return _rankButton; }
    }
}
