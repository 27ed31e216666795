/*
 * Types a string into a UI Text one character every 0.055 seconds, playing a typing clip per
 * character and then enabling an OK button; DoTypeLetters picks scaled or unscaled waiting, and
 * Start must have run to cache the AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
public class AnimateText : MonoBehaviour
{
	public Button okBtn;
	AudioSource source;
	public AudioClip letterType;
	// Use this for initialization
	void Start()
	{
		source = GetComponent<AudioSource>();
	}

	public void DoTypeLetters(string text, Text textObject, bool isRealTime)
	{
		if (!isRealTime)
		{
			StartCoroutine(Animate(text, textObject));
		}
		else
		{
			StartCoroutine(AnimateReal(text, textObject));
		}
	}

	IEnumerator Animate(string text, Text textObj)
	{
		string str = string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			yield return new WaitForSeconds(0.055f);
			str += text[i];
			if (letterType)
			{
				PlayTypeSound();
			}

			textObj.text = str;
		}
		if (okBtn)
		{
			okBtn.interactable = true;
		}
	}

	IEnumerator AnimateReal(string text, Text textObj)
	{
		string str = string.Empty;
		for (int i = 0; i < text.Length; i++)
		{
			// Unscaled waits keep typing going while Time.timeScale is 0, where WaitForSeconds
			// would stall.
			yield return new WaitForSecondsRealtime(0.055f);
			str += text[i];
			if (letterType)
			{
				PlayTypeSound();
			}

			textObj.text = str;
		}
		if (okBtn)
		{
			okBtn.interactable = true;
		}
	}

	void PlayTypeSound()
	{
		source.clip = letterType;
		// Skipping Play while the clip sounds keeps fast letters from restarting it.
		if (!source.isPlaying)
		{
			source.Play();
		}
	}
}
