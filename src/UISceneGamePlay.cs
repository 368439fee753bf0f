/*
 * Drives the gameplay HUD: score, top score and ball-count texts, the option button, the game-over
 * overlay, and popups. Popups are instantiated from the _popupOrigins prefabs under _popupLayout
 * and destroyed to hide them. GetShootDirection turns the mouse position into a unit aim vector
 * that always points upward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UISceneGamePlay : MonoBehaviour
{
    public Action onOptionButtonClick;
    [SerializeField]
    private Text _scoreText;
    [SerializeField]
    private Text _topScoreText;
    [SerializeField]
    private Text _ballText;
    [SerializeField]
    private Button _optionButton;
    [SerializeField]
    private UIShootButton _shootButton;
    [SerializeField]
    private UIGuideRenewal _guideRenewal;
    [SerializeField]
    private GameObject _gameOverObj;
    [SerializeField]
    private GameObject[] _popupOrigins;
    [SerializeField]
    private Transform _popupLayout;

    public UIShootButton shootButton
    {
        get { return _shootButton; }
    }
    public UIGuideRenewal guideRenewal
    {
        get { return _guideRenewal; }
    }

    private float _shootDirectionStartX;
    
    private void Awake()
    {
        ShowGameOver(false);
    }

    private void Start()
    {
        _optionButton.onClick.AddListener(() =>
        {
            onOptionButtonClick();
        });
    }

    /// <summary>
    /// Keeps the ball-count label on screen. Beyond x = ±3.1 its pivot moves to the near edge, so
    /// the text grows inward.
    /// </summary>
    private void Update()
    {
        if (_ballText.rectTransform.position.x < -3.1f)
        {
            _ballText.rectTransform.pivot = new Vector2(0f, 0.5f);
        }
        else if (3.1f < _ballText.rectTransform.position.x)
        {
            _ballText.rectTransform.pivot = new Vector2(1f, 0.5f);
        }
        else
        {
            _ballText.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        }
    }

    public Vector2 GetShootDirection(Vector2 startPosition)
    {
        var mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        var direction = mousePosition - startPosition;
        // Taking the absolute angle mirrors downward aims upward, so (1,-1) becomes 45° up.
        // Clamping to 0.14–3 rad keeps shots off the horizontal: (1,0) becomes about (0.990,
        // 0.139). The result always has length 1.
        float angle = Mathf.Abs(Mathf.Atan2(direction.y, direction.x));
        angle = Mathf.Clamp(angle, 0.14f, 3f);
        var hypotenuse = 1f;
        var directionVector = Vector2.zero;

        directionVector.x = hypotenuse * Mathf.Cos(angle);
        directionVector.y = hypotenuse * Mathf.Sin(angle);

        return directionVector;
    }

    public void SetScore(int current, int top)
    {
        _scoreText.text = current.ToString();
        _topScoreText.text = top.ToString();
    }

    public void SetBall(int ball)
    {
        // A count of zero shows no text rather than "0".
        if (ball == 0)
        {
            _ballText.text = string.Empty;
        }
        else
        {
            _ballText.text = ball.ToString();
        }
    }

    public T ShowPopup<T>()
        where T : MonoBehaviour
    {
        // Uses the first prefab that carries a T component; each call creates a new instance.
        var originPopup = System.Array.Find(_popupOrigins, x => x.GetComponent<T>());
        var popup = Instantiate(originPopup);
        popup.transform.SetParent(_popupLayout, false);

        return popup.GetComponent<T>();
    }

    public void HidePopup<T>()
        where T : MonoBehaviour
    {
        // Destroys the first active T found on the layout or its children.
        var popup = _popupLayout.GetComponentInChildren<T>().gameObject;
        Destroy(popup);
    }

    public void HidePopup(MonoBehaviour popup)
    {
        Destroy(popup.gameObject);
    }

    public void ShowGameOver(bool visible)
    {
        _gameOverObj.SetActive(visible);
    }

    public void SetOptionButtonInteractable(bool activity)
    {
        _optionButton.interactable = activity;
    }
}
