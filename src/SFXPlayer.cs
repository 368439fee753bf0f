/*
 * Lazily creates one sound-effect player from a prefab loaded from Resources and keeps it across
 * scene loads. Play reuses or creates one child AudioSource per sound name, and the mute flag is
 * pushed to every existing source and copied into new ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SFXPlayer : MonoBehaviour {
	private static SFXPlayer _instance = null;
	public static SFXPlayer instance
    {
        get {
            if (_instance == null) {
				// The first access loads and instantiates the prefab. Later accesses return the
				// same object, which survives scene changes.
				_instance = Instantiate(Resources.Load<SFXPlayer>("SFXPlayer"));
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

	[SerializeField] private AudioClip[] _clips;
	private bool _mute;
	private List<AudioSource> _sourceList = new List<AudioSource>();

	public bool mute {
		get { return _mute; }
		set { Mute(value); }
	}

	private void Mute(bool value) {
		_mute = value;

		// Applies to existing sources; sources made later in Play copy _mute.
		foreach (var each in _sourceList) {
			each.mute = value;
		}
	}

	public void Play(string name) {
		// Sources are matched by GameObject name, which is set to the sound name at creation. Each
		// name therefore gets one source, and PlayOneShot lets repeated plays of it overlap.
		var source = _sourceList.Find(x => x.name.Equals(name));
		if (source == null) {
			source = new GameObject().AddComponent<AudioSource>();

			source.name = name;
			source.mute = _mute;
			source.transform.SetParent(transform, false);
			_sourceList.Add(source);
		}

		var clip = Array.Find(_clips, x => x.name.Equals(name));
		source.PlayOneShot(clip);
	}
}
