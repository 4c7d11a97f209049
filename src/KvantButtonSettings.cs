/*
 * Sizes this layout element to screen fractions on start; a 1920-pixel width gives about 457.
 */
using UnityEngine;
using UnityEngine.UI;

public class KvantButtonSettings : MonoBehaviour 
{
	private LayoutElement lElem;
	void Start () 
	{
		lElem = GetComponent<LayoutElement> ();
		lElem.preferredWidth = lElem.minWidth = Screen.width / 4.2f;
		lElem.preferredHeight = lElem.minHeight = Screen.height / 23.25f;	
	}	
}
