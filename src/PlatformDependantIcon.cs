/*
 * On Awake, assigns iconGoogle to the required Image and resizes the Image to that sprite's native
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PlatformDependantIcon : MonoBehaviour {
	private Image icon;
	public Sprite iconGoogle;
	public Sprite iconIOS;

	void Awake () {
		icon = GetComponent<Image> ();
		icon.sprite = iconGoogle;
		icon.SetNativeSize ();
	}
}
