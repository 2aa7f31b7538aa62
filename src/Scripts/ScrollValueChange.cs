/*
 * Each frame draws a 10-unit yellow debug ray from the main camera through screen point (200,
 * 200); the other methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScrollValueChange : MonoBehaviour 
{
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(200f, 200f, 0));
		Debug.DrawRay(ray.origin, ray.direction*10, Color.yellow);
	}
	public void raycastToCard()
	{
	}
}
