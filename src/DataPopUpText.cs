/*
 * Four public strings for a pop-up, set by the constructor in the order naslov, pitanje, buttonNo,
 * buttonYes.
 */
using UnityEngine;

public class DataPopUpText
{
	 public string naslov;
	 public string pitanje;
	 public string buttonNo;
	 public string buttonYes;

	public DataPopUpText( string naslov_C,string pitanje_C, string buttonNo_C, string buttonYes_C)
	{
		naslov = naslov_C;
		pitanje = pitanje_C;
		buttonNo = buttonNo_C;
		buttonYes = buttonYes_C;
	}
}
