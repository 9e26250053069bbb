using UnityEngine;

public class ScreenMaker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Left Alt saves a screenshot at double resolution. The random suffix can repeat, and then
		// it overwrites an earlier file.
		if(Input.GetKeyDown(KeyCode.LeftAlt)) {
			int rand = Random.Range(100, 100000);
			Application.CaptureScreenshot("D:\\ZSRScreenshots\\screen" + rand + ".png", 2);
			Debug.Log("OK");
		}
	}
}
