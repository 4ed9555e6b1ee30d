using UnityEngine;

public class OpeningScene : MonoBehaviour {

	// Use this for initialization
	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {

        if ( Input.anyKeyDown )
        {
            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
}
