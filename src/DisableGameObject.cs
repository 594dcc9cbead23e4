/*
 * Hides or shows this object, and when SendStat is set, each Show also saves a Parse record naming
 * the object.
 */
using UnityEngine;
using Parse;

public class DisableGameObject : MonoBehaviour {

	public string WindowName;

	public bool SendStat = true;

	// Use this for initialization
	void Start () {
		WindowName = gameObject.name;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);

		if(SendStat)
		{
			var stat = new ParseObject("Show_Window");
			
			stat["WindowName"] = gameObject.name;
			
			stat.SaveAsync();
		}
	}
}
