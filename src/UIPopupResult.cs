/*
 * Shows the current and top scores and reports button choices through onResult: rank sends 0 and
 * play sends 1. The listeners are wired in Start, so onResult must be set before a click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupResult : MonoBehaviour
{
    public Action<int> onResult;
    [SerializeField]
    private Text _scoreText;
    [SerializeField]
    private Text _topScoreText;

    [SerializeField]
    private Button _rankButton;
    [SerializeField]
    private Button _playButton;

    private void Start()
    {
        _rankButton.onClick.AddListener(() =>
        {
            onResult(0);
        });

        _playButton.onClick.AddListener(() =>
        {
            onResult(1);
        });
    }

    public void SetScore(int score, int topScore)
    {
        _scoreText.text = score.ToString();
        _topScoreText.text = topScore.ToString();
    }
}
