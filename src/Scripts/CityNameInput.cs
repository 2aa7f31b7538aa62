/*
 * Keeps a city name from an input field, starting at Nyheim, and writes it to PlayerPrefs under
 * CityName each time UpdateCityName runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityNameInput : MonoBehaviour {

	public InputField inputField;
	string cityName{ get; set;}

	void Awake()
	{
		cityName = "Nyheim";
		inputField.text = cityName;
	}

	public void UpdateCityName()
	{
		cityName = inputField.text;

		// An empty field falls back to Nyheim, so a blank name is never saved.
		if (cityName.Length == 0) cityName = "Nyheim";
		PlayerPrefs.SetString("CityName", cityName);
	}
}
