using UnityEngine;

/// <summary>
/// Volume of a music or sound object: the stored music volume (or sound volume for "fx" objects)
/// times customPercentVolume. New music rises to it; a faded-out object is removed once silent.
/// </summary>
public class AudioOnGameObject : MonoBehaviour
{
	internal float customPercentVolume = 1f;

	private bool m_FadeOut;

	private void Start()
	{
		if (gameObject.tag == "audio")
		{
			StartCoroutine(World.VolumenUp(gameObject));
		}
	}

	private void Update()
	{
		if (m_FadeOut)
		{
			audio.volume -= Time.deltaTime * customPercentVolume;
			if (audio.volume <= 0f)
			{
				Destroy(gameObject);
			}
		}
	}

	internal void SetCustomVolume(float percent)
	{
		customPercentVolume = percent;
	}

	internal void UpdateVolume()
	{
		float stored = gameObject.tag == "fx" ? World.GetFxVolume() : World.GetMusicVolume();
		audio.volume = stored / 100f * customPercentVolume;
	}

	internal AudioSource PlayAgain()
	{
		audio.Stop();
		audio.time = 0f;
		audio.Play();
		return audio;
	}

	internal void StartFadeOut()
	{
		m_FadeOut = true;
	}
}
