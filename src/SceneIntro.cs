/*
 * Starts loading the Title scene in the background with activation held back, then fades the logo
 * in over about a second. It waits until the load reports 0.9, which is where Unity stops while
 * activation is disallowed. It then pauses, fades the logo out, pauses again and lets the scene
 * switch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneIntro : MonoBehaviour {
	[SerializeField] private Image _uiLogo;

	private IEnumerator Start() {
		var ao = SceneManager.LoadSceneAsync("Title", LoadSceneMode.Single);
		ao.allowSceneActivation = false;

		// 1. Fade-in logo image  && Load next scene
		Color color = new Color(1f, 1f, 1f, 0f);
		float count = 0f;
		_uiLogo.color = color;

		while (count <= 1f) {
			count += Time.deltaTime;
			color.a = count;
			_uiLogo.color = color;
			yield return null;
		}

		while (ao.progress < 0.9f) yield return null;

		// 2. Delaying Time
		yield return new WaitForSeconds(1f);

		// 3. Fade-out logo image 
		color = Color.white;
		_uiLogo.color = color;

		// count carries over from the fade-in, ending just above 1, so the fade-out takes about as
		// long.
		while (0f <= count) {
			count -= Time.deltaTime;
			color.a = count;
			_uiLogo.color = color;
			yield return null;
		}

		// 4. Delaying Time
		yield return new WaitForSeconds(1f);
		ao.allowSceneActivation = true;
	}
}
