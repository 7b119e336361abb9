/*
 * Forwards a pointer click on this object to the act subscribers, if any.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ImageClick: MonoBehaviour, IPointerClickHandler
{
	public event System.Action act = null;

	public void OnPointerClick(PointerEventData eventData)
	{
		if(act != null)
		{
			act();
		}
    }
}
