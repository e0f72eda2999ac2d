// Stand-in for the ex2D plug-in's sprite font renderer: it keeps the text it was given to show.
using UnityEngine;

public class exSpriteFontLayout : MonoBehaviour
{
	public string text;

	public void SetText(string text, bool updateLayout)
	{
		this.text = text;
	}
}
