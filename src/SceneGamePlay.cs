/*
 * Runs one game session as a chain of coroutines. Start loops once per turn: it bumps the score,
 * syncs the local and online top score, adds a brick line and waits on BreakRoutine while the
 * player aims and shoots. It then moves the bricks down and branches into GameOverRoutine, or into
 * VictoryRoutine once the score reaches the victory value. ShootGuideRoutine runs beside each aim
 * phase and fades the aiming guide after a score threshold, unless a rewarded ad restarts a
 * renewal timer. The score, bonus count and one-time continue flag are fields shared by these
 * routines.
 */
using System;
using System.Collections;
using Com.ValvaNex.Plugin.Android;
using I2.Loc;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneGamePlay : MonoBehaviour {
	[SerializeField] private bool test;
	private int _victoryScore = 1000;
	private int _hideGuideStartScore = 70;
	private float _hideGuideScoreLength = 10f;
	private TimeSpan _guideRenewalTime = new TimeSpan(0, 10, 0);
	[SerializeField] private BrickManager _brickManager;
	[SerializeField] private Shooter _shooter;
	[SerializeField] private Transform _startLine;
	[SerializeField] private UISceneGamePlay _ui;
	[SerializeField] private AudioSource _endingBGM;

	/// <summary>
	/// Static, so it keeps counting across reloads of the GamePlay scene within one run. The rating
	/// prompt uses it to appear only from the third play on.
	/// </summary>
	private static int playCount = 0;
	private int _score;
	private int _bonus;
	private bool _canContinue;
	private Coroutine _shootGuideRoutine;

	private void Awake() {
		if (Debug.isDebugBuild && test) {
			_victoryScore = 200;
			_hideGuideStartScore = 5;
			_hideGuideScoreLength = 5f;
			_guideRenewalTime = new TimeSpan(0, 0, 30);
		}
	}

	private IEnumerator Start() {
		playCount++;

		StartCoroutine(ExitRoutine());
		SFXPlayer.instance.mute = SaveData.soundMute;
		_endingBGM.mute = SaveData.soundMute;
		_canContinue = true;
		_score = 0;
		_ui.SetScore(_score, SaveData.topScore);

		if (UnitedGameService.isLoggedIn) {
			UnitedGameService.LoadScore();
			// If the online score is higher it replaces the local best. Otherwise the local best
			// is uploaded, so both end up equal.
			UnitedGameService.onLoadScore = score => {
				if (SaveData.topScore < score) {
					SaveData.topScore = score;
					_ui.SetScore(_score, SaveData.topScore);
				}
                else {
					UnitedGameService.SaveScore(SaveData.topScore);
				}
			};
		}

		// Bonuses picked up during a shot are only counted here. BreakRoutine converts them into
		// balls after every ball has landed.
		_shooter.onGetBonus = () => _bonus ++;
		_shooter.AddStartBall(_startLine.position);

		while (true) {
			// The score counts turns, so the first pass shows 1 and each brick line added
			// corresponds to one point.
			_score ++;

			#region Score
			int topScore = SaveData.topScore;
			if (_score <= topScore) {
				_ui.SetScore(_score, topScore);
			}
			else {
				// Once the run passes the stored best, the best is rewritten and uploaded on every
				// following turn.
				SaveData.topScore = _score;
				_ui.SetScore(_score, _score);
				
				if (UnitedGameService.isLoggedIn) {
					UnitedGameService.SaveScore(SaveData.topScore);
				}
			}

			// With the default 1000, turns 1 through 999 add a line and turn 1000 goes to
			// VictoryRoutine. That routine never returns, which ends this loop.
			if (_score < _victoryScore) {
				_brickManager.AddLine(_score);
				yield return StartCoroutine(BreakRoutine());
				// If the shot cleared every brick, moving down and the game-over check are skipped
				// for this turn.
				if (0 < _brickManager.GetBrickCount()) {
					_brickManager.MoveDown();
					yield return new WaitForSeconds(_brickManager.moveDownDuration);
					_shooter.character.SetFace(!_brickManager.Alert);
					if (_brickManager.isEnd) {
						// This returns only once the brick manager no longer reports an end, for
						// example after a continue clears the bricks. Otherwise a popup eventually
						// loads another scene.
						yield return StartCoroutine(GameOverRoutine());
					}
				}
			}
            else {
				yield return StartCoroutine(VictoryRoutine());
			}
			#endregion
		}
	}

	/// <summary>
	/// Each Escape press shows a new exit popup, and cancel destroys it, so its listeners never pile
	/// up.
	/// </summary>
	private IEnumerator ExitRoutine() {
		while (true) {
			while (!Input.GetKeyUp(KeyCode.Escape)) yield return null;

			bool isCancel = false;
			var exitPopup = _ui.ShowPopup<UIPopupExit>();
			exitPopup.cancelButton.onClick.AddListener(() => {
				isCancel = true;
				_ui.HidePopup<UIPopupExit>();
			});
			exitPopup.applyButton.onClick.AddListener(() => Application.Quit());

			while (!isCancel) yield return null;
		}
	}

	private void SetOption() {
		// option
		var optionPopup = _ui.ShowPopup<UIPopupOption>();
		optionPopup.helpButton.onClick.AddListener(() => {
			// help
			var helpPopup = _ui.ShowPopup<UIPopupHelp>();
			helpPopup.closeButton.onClick.AddListener(()=> {
				_ui.HidePopup(helpPopup);
			});
		});

		#region Sound
		optionPopup.soundToggleButton.isOn = !SaveData.soundMute;
		optionPopup.soundToggleButton.onValueChanged.AddListener(isOn => {
			SaveData.soundMute = !isOn;
			SFXPlayer.instance.mute = SaveData.soundMute;
			_endingBGM.mute = SaveData.soundMute;
		});
		#endregion

		optionPopup.homeButton.onClick.AddListener(() => {
			SceneManager.LoadScene("Title");
		});

		optionPopup.rankButton.onClick.AddListener(() => {
			UnitedGameService.ShowRank();
		});

		optionPopup.playButton.onClick.AddListener(() => {
			_ui.HidePopup(optionPopup);
		});
	}

	/// <summary>
	/// Each pass of the loop is one aim attempt. The attempt can end in a shot, which breaks out,
	/// or in leaving the shoot button, which restarts the wait. The options button works only until
	/// the shoot button becomes ready.
	/// </summary>
	private IEnumerator BreakRoutine() {
		while (true) {
			if (_shootGuideRoutine != null) StopCoroutine(_shootGuideRoutine);
			// Restarted on every attempt so only one guide routine runs at a time, and its
			// threshold check sees the current score.
			_shootGuideRoutine = StartCoroutine(ShootGuideRoutine());

			_ui.SetOptionButtonInteractable(true);
			_ui.onOptionButtonClick = SetOption;

			#region Ready Shoot
			bool isShootReady = false;
			_ui.shootButton.onReady = () => {
				isShootReady = true;
			};

			while (!isShootReady) yield return null;
			#endregion

			_ui.SetOptionButtonInteractable(false);
			_ui.onOptionButtonClick = null;

			#region Show Shoot Guide
			_shooter.ShowShootGuide();
			// 0 means still aiming, 1 means shot and 2 means aim cancelled.
			int shootResult = 0;
			_ui.shootButton.onShoot = () => {
				shootResult = 1;
			};
			_ui.shootButton.onExit = () => {
				shootResult = 2;
			};

			while (shootResult == 0) {
				// The guide is redrawn every frame from the leader ball's current position.
				_shooter.DrawShootGuide(_ui.GetShootDirection(_shooter.GetLeaderBallPosition()));
				yield return null;
			}

			if (shootResult == 1) break;
			if (shootResult == 2) _shooter.HideShootGuide();
			#endregion
		}

		_shooter.HideShootGuide();

		#region Shoot
		_shooter.onShoot = num => _ui.SetBall(num);
		_shooter.Shoot(_ui.GetShootDirection(_shooter.GetLeaderBallPosition()));
		while (_shooter.IsShooting) yield return null;
		_shooter.onShoot = null;

		// Bonus balls join only after the volley ends. The counter is then reset so they are not
		// added twice.
		for (int i = 0; i < _bonus; i ++) {
			_shooter.AddBall();
		}

		_bonus = 0;
		_ui.SetBall(_shooter.GetBallCount());
		#endregion
	}

	private IEnumerator ShootGuideRoutine() {
		// At or below the threshold the guide stays fully visible and the routine ends at once.
		// Above it, the routine loops every frame until BreakRoutine stops it.
		if (_score <= _hideGuideStartScore) {
			_shooter.SetShootGuideAlpha(1f);
			_ui.guideRenewal.ShowRemainText(false);
			_ui.guideRenewal.ShowRenewalButton(false);
		}
        else if (_hideGuideStartScore < _score) {
			while (true) {
				// Remaining time is the renewal length minus the time since the saved start. With
				// 10 minutes and a start 4 minutes ago, 6 minutes show. An unset start gives
				// default(DateTime), so the result is negative.
				var remainTimeSpan = _guideRenewalTime - (DateTime.Now - SaveData.guideRenewalStartDateTime);

				if (0d < remainTimeSpan.TotalSeconds) {
					_shooter.SetShootGuideAlpha(1f);
					_ui.guideRenewal.ShowRenewalButton(false);
					_ui.guideRenewal.ShowRemainText(true);
					_ui.guideRenewal.SetTime(remainTimeSpan);
				}
				else {
					// With threshold 70 and length 10, score 75 gives 1 - 5/10 = 0.5. Score 80 and
					// above clamps to 0, hiding the guide.
					float alpha = Mathf.Clamp(1f - (_score - _hideGuideStartScore) / _hideGuideScoreLength, 0f, 1f);
					_shooter.SetShootGuideAlpha(alpha);
					_ui.guideRenewal.ShowRemainText(false);
					_ui.guideRenewal.ShowRenewalButton(true);

					// This block runs every frame, so clearing first keeps exactly one click
					// listener on the button.
					_ui.guideRenewal.renewalButton.onClick.RemoveAllListeners();
					_ui.guideRenewal.renewalButton.onClick.AddListener(() => {
						UAds.instance.onResult = result => {
							if (result == ShowResult.Finished) {
								// Saving now as the new start makes later frames take the
								// countdown branch for the full renewal length.
								SaveData.guideRenewalStartDateTime = DateTime.Now;
								_shooter.SetShootGuideAlpha(1f);
								_ui.guideRenewal.ShowRemainText(true);
								_ui.guideRenewal.SetTime(_guideRenewalTime);
								_ui.guideRenewal.ShowRenewalButton(false);
							}
							else {
								Debug.Log(result.ToString());
								Toast.Show(result.ToString());
							}
						};

						UAds.instance.ShowRewardedAd();
					});
				}

				// The renewal UI is placed according to which side of x = 0 the character stands
				// on.
				_ui.guideRenewal.Align(0f < _shooter.GetCharacterPositionX());
				_ui.guideRenewal.renewalButton.interactable = !_shooter.IsShooting;

				yield return null;
			}
		}
	}

	private IEnumerator GameOverRoutine() {
		SFXPlayer.instance.Play("game_over");
		_ui.ShowGameOver(true);
		yield return new WaitForSeconds(2f);
		_ui.ShowGameOver(false);

		// -1 means awaiting a choice, 0 means end the game and 1 means continue. A continue is
		// offered only once per session, and only when ads are initialized.
		int continueResult = -1;
		if (_canContinue) {
			if (UAds.instance.inited) {
				var continuePopup = _ui.ShowPopup<UIPopupContinue>();
				continuePopup.onResult = result => continueResult = result;

				while (continueResult == -1) yield return null;
				
				_ui.HidePopup(continuePopup);
			}
            else {
				continueResult = 0;
			}
		}
        else {
			continueResult =  0;
		}

		// On the result popup, 0 opens the ranking and 1 replays. The replay shows the rating
		// prompt first if the game is unrated and this is at least the third play.
		Action SetResultPopup = () => {
			var resultPopup = _ui.ShowPopup<UIPopupResult>();
			resultPopup.SetScore(_score, SaveData.topScore);
			resultPopup.onResult = result => {
				if (result == 0) {
					UnitedGameService.ShowRank();
				}
                else if (result == 1) {
					if (!SaveData.isRated && 3 <= playCount) {
						var ratePopup = _ui.ShowPopup<UIPopupRate>();

						ratePopup.closeButton.onClick.AddListener(() => {
							SaveData.isRated = true;
							SceneManager.LoadScene("GamePlay");
						});

						ratePopup.rateButton.onClick.AddListener(() => {
							if (Application.platform == RuntimePlatform.Android) {
								Application.OpenURL("market://details?id=com.example.app");
							}
							else if (Application.platform == RuntimePlatform.IPhonePlayer) {
								Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
							}
							SaveData.isRated = true;
							SceneManager.LoadScene("GamePlay");
						});
					}
					else {
						SceneManager.LoadScene("GamePlay");
					}
				}
			};
		};

		if (continueResult == 0) {
			SetResultPopup();
		}
		else if (continueResult == 1) { // continue!
			// Cleared before the ad runs, so a later game over in this session goes straight to
			// the result popup.
			_canContinue = false;
			UAds.instance.ShowRewardedAd();
			UAds.instance.onResult = result => {
				if (result == ShowResult.Skipped || result == ShowResult.Failed) {
					SetResultPopup();
				}
				else if (result == ShowResult.Finished) {
					_brickManager.ClearBricks();
				}
			};
		}
		
		while (_brickManager.isEnd) yield return null;
	}

	private IEnumerator VictoryRoutine() {
		// Waits for the brick victory animation's returned length plus two seconds before the
		// ending. The final loop never exits, so the popup's button is the way out.
		float duration = _brickManager.Victory();
		yield return new WaitForSeconds(duration + 2f);

		#region Ending
		SFXPlayer.instance.Play("victory");
		_endingBGM.Play();

		var popup = _ui.ShowPopup<UIPopupVictory>();
		popup.playButton.onClick.AddListener(() => {
			SceneManager.LoadScene("Title");
		});
		#endregion

		while (true) yield return null;
	}
}
