/*
 * Handles menu buttons, each of which plays a click sound and swaps panels. Update hides level
 * locks based on the saved "selectedlevel". selectLevel shows the loading panel, resumes time,
 * shows an ad and loads the scene with build index a.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class mainmenuscript : MonoBehaviour
{
    public GameObject levelScreen;
    public GameObject playmode;
    public GameObject levelmodebut;
    public GameObject freemodebut;
    public GameObject levels;
    public GameObject loading;
    public AudioSource button;
    public GameObject[] unlock;

    void Start () {

        GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().ban ();// if admob


    }

    void Update()
    {

        //For level selection unlock
        //===========================
        if (PlayerPrefs.GetInt("selectedlevel") >= 2 && PlayerPrefs.GetInt("selectedlevel") <= 5)
        {


            // A saved selectedlevel of n hides unlock[0] through unlock[n-2]. For example, 4 hides
            // three locks, so unlock needs at least four entries.
            for (int i = 0; i <= (PlayerPrefs.GetInt("selectedlevel")) - 2; i++)
            {
                unlock[i].SetActive(false);
            }

        }
        //====================================================

    }

    public void play ()

    {
        button.Play ();
        levelScreen.SetActive (true);
        playmode.SetActive (false);
    }

    public void levelmode ()
    {
        button.Play ();
        freemodebut.SetActive (false);
        levelmodebut.SetActive (false);
        levels.SetActive (true);

    }

    public void moreapps ()
    {
        button.Play ();
        Application.OpenURL ("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void rateus ()
    {
        button.Play ();
        Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.game");

    }

    public void selectLevel (int a)
    {
		button.Play ();
		// A coroutine runs up to its first yield at once, so the loading panel, the time reset and
		// the ad call all happen before LoadLevel. The 2.5 s wait does not delay the load.
		StartCoroutine (wait ());
		Application.LoadLevel (a);
    }

	IEnumerator wait ()
	{
		loading.SetActive (true);
		levelScreen.SetActive (false);
		// Levels can leave time scaled down (playerScript sets 0, ScreenShotScript sets 0.02), so
		// time is restored before loading.
		Time.timeScale = 1;

		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		} else {
			GameObject.Find ("Admob").GetComponent<GoogleMobileAdsDemoScript> ().Starst ();// if admob

		}

		yield return new WaitForSeconds (2.5f);
	}
}
