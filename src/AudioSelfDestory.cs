using UnityEngine;

/// <summary>
/// Destroys its sound object once the clip has played through at the source's pitch, and takes it
/// off GameSoundManager's effect list.
/// </summary>
public class AudioSelfDestory : MonoBehaviour
{
	private AudioSource _source;

	private float _played;

	private bool _isTimeScale;

	private void Awake()
	{
		_source = GetComponent<AudioSource>();
	}

	// From now on the countdown follows the game's time scale instead of real time.
	public void OnEventTimeScale()
	{
		_isTimeScale = true;
	}

	private void Update()
	{
		_played += (_isTimeScale ? Time.deltaTime : Time.unscaledDeltaTime) * _source.pitch;
		if (_played >= _source.clip.length)
		{
			Destroy(gameObject);
		}
	}

	private void OnDestroy()
	{
		GameSoundManager.Instance.RemoveSFX(gameObject);
	}
}
