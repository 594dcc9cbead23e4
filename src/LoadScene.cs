/*
 * Loads a scene by name, either asynchronously on start when DoLoad is set or synchronously
 * through Load, which uses its argument rather than the Name field.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour {

    public bool DoLoad;
    public string Name;

	// Use this for initialization
	IEnumerator Start () {
        
        if (DoLoad == true)
        {
            AsyncOperation AsyncLoad = Application.LoadLevelAsync(Name);
            AsyncLoad.allowSceneActivation = true;

            while (!AsyncLoad.isDone)
            {
                yield return 1;
            }
        }
	}

    public void Load(string Name)
    {
        Application.LoadLevel(Name);
    }
}
