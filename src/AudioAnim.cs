/*
 * Plays a named sound effect once, unlooped and at normal pitch.
 */
using UnityEngine;

public class AudioAnim : MonoBehaviour
{
		public void PlaySound(string sfxId)
		{
				SoundEffectsPlayer.Instance.Play (sfxId, false, false, .9f, 1.1f);
		}
}
