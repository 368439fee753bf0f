/*
 * Wraps PlayerPrefs keys in static properties, so every read and write goes straight to persistent
 * storage. Booleans are stored as the ints 0 and 1, and a missing key reads as 0, which gives
 * false or a zero score.
 */
using System;
using System.Globalization;
using UnityEngine;

public class SaveData {
	private const string soundMuteKey = "sound_mute";
	private const string topScoreKey = "top_score";
	private const string isAdsRemovedKey = "remove_ads";
	private const string isRatedKey = "is_rated";
	private const string guideRenewalStartDateTimeKey = "guide_renewal_start_date_time";

	public static bool soundMute {
		// Convert.ToBoolean turns any nonzero int into true. The setter only ever writes 1 for
		// true and 0 for false.
		get { return Convert.ToBoolean(PlayerPrefs.GetInt(soundMuteKey, 0)); }
		set { PlayerPrefs.SetInt(soundMuteKey, Convert.ToInt32(value)); }
	}

	public static int topScore {
		// A player with no saved score reads 0, so the first game's turn 1 already beats it and
		// becomes the top score.
		get { return PlayerPrefs.GetInt(topScoreKey, 0); }
		set { PlayerPrefs.SetInt(topScoreKey, value); }
	}

	public static bool isAdsRemoved {
		get { return Convert.ToBoolean(PlayerPrefs.GetInt(isAdsRemovedKey, 0)); }
		set { PlayerPrefs.SetInt(isAdsRemovedKey, Convert.ToInt32(value)); }
	}

	public static bool isRated {
		get { return Convert.ToBoolean(PlayerPrefs.GetInt(isRatedKey, 0)); }
		set { PlayerPrefs.SetInt(isRatedKey, Convert.ToInt32(value)); }
	}

	/// <summary>
	/// Stored as invariant-culture text, so it reads back whatever the device's locale; an unset key
	/// yields default(DateTime), which makes any renewal timer read as long expired.
	/// </summary>
	public static DateTime guideRenewalStartDateTime {
		get {
			string dateTimeString = PlayerPrefs.GetString(guideRenewalStartDateTimeKey);
			if (string.IsNullOrEmpty(dateTimeString)) return default(DateTime);
			// Parsing with the invariant culture matches the setter's format. A string written as
			// "01/02/2024 10:00:00" reads back as January 2 on any locale.
			return Convert.ToDateTime(dateTimeString, CultureInfo.InvariantCulture);
		}
		set { PlayerPrefs.SetString(guideRenewalStartDateTimeKey, value.ToString(CultureInfo.InvariantCulture)); }
	}
}
