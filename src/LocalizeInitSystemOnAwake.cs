/*
 * Sets the attached Text to the localized initializing message on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeInitSystemOnAwake: MonoBehaviour
{
	private void Awake()
	{
		GetComponent<Text>().text = GameTexts.INITIALIZING_SYSTEM;
	}
}
