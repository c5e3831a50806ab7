using UnityEngine;

public class ScreenShotScript : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
    public GameObject venom;  
     int  A;
    // Update is called once per frame
    void Update()
    {
        Time.timeScale = 0.02f;
        if (Input.GetKeyDown("f"))
        {   
            // Size multiplier 4 upscales the capture, and A gives each press its own file name.
            ScreenCapture.CaptureScreenshot("image" + A + ".png", 4);
            A++;
        }
      
	}
    void OnMouseDown()
    {

    

    }
}
