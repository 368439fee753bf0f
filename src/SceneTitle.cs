/*
 * Sets up the title menu: sound mute, version label, start and rank buttons, service login, banner
 * ads and an Escape exit popup. GMAdsRoutine waits for the store to initialize and treats any
 * product with a receipt as having removed ads. Otherwise it offers a purchase, plus a restore on
 * iPhone, and each success hides the banner and reloads Title. Listeners are added once per scene
 * load, and the popups are reused rather than recreated.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTitle : MonoBehaviour {
	[SerializeField] private Button _uiStartButton;
	[SerializeField] private Button _uiRankButton;
	[SerializeField] private Button _uiRemoveAdsButton;
	[SerializeField] private Button _uiRestoreButton;
	[SerializeField] private Text _uiVersionText;
	[SerializeField] private UIPopupPlay _uiPlayPopup;
	[SerializeField] private UIPopupExit _uiExitPopup;
	[SerializeField] private AudioSource _bgm;

	private void Awake() {
		_uiRemoveAdsButton.gameObject.SetActive(false);
		_uiRestoreButton.gameObject.SetActive(false);
		_uiPlayPopup.gameObject.SetActive(false);
		_uiExitPopup.gameObject.SetActive(false);
	}

	private void Start() {
		SFXPlayer.instance.mute = SaveData.soundMute;
		_bgm.mute = SaveData.soundMute;

		SetMenu();
		SetVersion();

		UnitedGameService.LogIn();
		StartCoroutine(GMAdsRoutine());
		StartCoroutine(ExitRoutine());
	}

	private void SetMenu() {
		// Random.Range with ints excludes the maximum, so the key suffix is 0 to 5. The choice is
		// made once per scene load and falls back to key 0 when the translation is empty.
		string reason = I2.Loc.LocalizationManager.GetTranslation("play popup_reason_" + UnityEngine.Random.Range(0, 6));
		var tweener = _uiStartButton.transform.DOScale(1.1f, 1f).SetLoops(-1, LoopType.Yoyo);

		// The popup's listeners are added once, not on every Start click.
		_uiPlayPopup.closeButton.onClick.AddListener(() => {
			_uiPlayPopup.gameObject.SetActive(false);
			tweener.Restart();
		});
		_uiPlayPopup.applyButton.onClick.AddListener(() => {
			// Clears the rank button's upload callback so it cannot open the leaderboard after the
			// game scene loads.
			UnitedGameService.onSaveScoreResult = null;
			SceneManager.LoadScene("GamePlay");
		});

		_uiStartButton.onClick.AddListener(() => {
			// 1. reset
			_uiStartButton.transform.localScale = Vector2.one;
			// The scale pulse pauses while the popup is open, and closing the popup restarts it.
			tweener.Pause();
			_uiPlayPopup.gameObject.SetActive(true);

			if (string.IsNullOrEmpty(reason)) reason = I2.Loc.LocalizationManager.GetTranslation("play popup_reason_0");
			_uiPlayPopup.SetReason(reason);
		});

		_uiRankButton.onClick.AddListener(() => {
			// The best score is uploaded before the leaderboard opens, so the ranking includes it.
			// The button does nothing when not logged in.
			if (UnitedGameService.isLoggedIn) {
				UnitedGameService.SaveScore(SaveData.topScore);
				UnitedGameService.onSaveScoreResult = result => {
					UnitedGameService.ShowRank();
				};
			}
		});
	}

	private void SetVersion() {
		_uiVersionText.text = "v" + Application.version;
	}

	private IEnumerator GMAdsRoutine() {
		if (SaveData.isAdsRemoved) {
			GMAds.HideBanner();
			yield break;
		}

		GMAds.ShowBanner("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");

		while (!UIAP.instance.inited) yield return null;

		// A receipt on any product, not just remove-ads, counts as ads removed. The result is
		// stored so later loads skip the store check.
		if (Array.Find<Product>(UIAP.instance.products, x => x.hasReceipt) != null) {
			SaveData.isAdsRemoved = true;
			GMAds.HideBanner();
		}
        else {
			_uiRemoveAdsButton.gameObject.SetActive(true);
			_uiRemoveAdsButton.onClick.AddListener(() => {
				if (UIAP.instance.inited) { 
					UIAP.instance.onPurchased = products => {
						SaveData.isAdsRemoved = true;
						GMAds.HideBanner();
						SceneManager.LoadScene("Title");
					};

					UIAP.instance.onPurchaseFailed = (product, reason) => {

					};

					// The product ID differs per platform, and on other platforms the click does
					// nothing.
					if (Application.platform == RuntimePlatform.Android) {
						UIAP.instance.Purchase("remove_ads");
					}
					else if (Application.platform == RuntimePlatform.IPhonePlayer) {
						UIAP.instance.Purchase("remove_ad");
					}
				}
			});

			if (Application.platform == RuntimePlatform.IPhonePlayer) { // restore
				_uiRestoreButton.gameObject.SetActive(true);
				_uiRestoreButton.onClick.AddListener(() => {
					UIAP.instance.onRestoreCompleted = () => {
						SaveData.isAdsRemoved = true;
						GMAds.HideBanner();
						SceneManager.LoadScene("Title");
					};

					UIAP.instance.RestorePurchases();
				});
			}
		}
	}

	/// <summary>
	/// Both listeners are added once, and isCancel is reset each time the popup opens, so the same
	/// popup is shown and hidden repeatedly.
	/// </summary>
	private IEnumerator ExitRoutine() {
		bool isCancel = false;
		_uiExitPopup.applyButton.onClick.AddListener(() => Application.Quit());
		_uiExitPopup.cancelButton.onClick.AddListener(() => isCancel = true);

		while (true) {
			while (!Input.GetKeyUp(KeyCode.Escape)) yield return null;

			_uiExitPopup.gameObject.SetActive(true);
			isCancel = false;

			while (!isCancel) yield return null;
			_uiExitPopup.gameObject.SetActive(false);
		}
	}
}
