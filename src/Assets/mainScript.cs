/*
 * Handles the in-game UI buttons for pausing, the map, the objective screen and leaving the level.
 * Pause and map hide the same HUD objects and disable the player's RadarSystem, and resumeFun, ok
 * and mapclose undo that. Resume and the three exit calls first show a Unity ad if one is ready,
 * otherwise they ask the Admob object for one.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class mainScript : MonoBehaviour {

	public GameObject pauseScreen;
	public GameObject PauseBut;
	public GameObject controls;
	public GameObject attackbutton;
	public GameObject runbutton;
	public GameObject runslidr;
	public GameObject healthslider;
	public GameObject player;
	public GameObject mapgo;
	public GameObject mapbtn;
	public GameObject mapclosebtn;
	public GameObject objscreen;

	public AudioSource btnsound;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Setting timeScale to 0 halts physics and anything driven by scaled time until resumeFun or
	/// ok sets it back to 1.
	/// </summary>
	public void pauseFun(){
		btnsound.Play();
		Time.timeScale = 0;
		mapbtn.SetActive(false);
		PauseBut.SetActive (false);
		pauseScreen.SetActive(true);
		controls.SetActive(false);
		attackbutton.SetActive(false);
		runbutton.SetActive(false);
		runslidr.SetActive(false);
		healthslider.SetActive (false);
		player.GetComponent<RadarSystem> ().enabled = false;
	}

	public void resumeFun(){
		// The fallback needs a scene object named exactly Admob that carries
		// GoogleMobileAdsDemoScript; otherwise Find returns null and the call throws.
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		} else {
			GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().Starst ();
		}

		btnsound.Play();
		Time.timeScale = 1;
		PauseBut.SetActive(true);
		mapbtn.SetActive(true);
		pauseScreen.SetActive(false);
		controls.SetActive(true);
		attackbutton.SetActive(true);
		runbutton.SetActive(true);
		runslidr.SetActive(true);
		healthslider.SetActive (true);
		player.GetComponent<RadarSystem> ().enabled = true;
	}

	public void restart(){
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		} else {
			GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().Starst ();
		}

		btnsound.Play();
		// timeScale is global and survives LoadLevel, so it is restored first in case restart is
		// called while paused.
		Time.timeScale = 1f;
		// These playerScript fields are static and outlive the scene reload, so they are reset
		// here for the reloaded player.
		playerScript.ready = false;
		playerScript.health = 0;
		Application.LoadLevel(Application.loadedLevel);
	}

	public void home(){
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		} else {
			GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().Starst ();
		}

		btnsound.Play();
		Time.timeScale = 1f;
		playerScript.ready = false;
		playerScript.health = 0;
		Application.LoadLevel(0);
	}

	public void next(){ 
		btnsound.Play();
		Time.timeScale = 1;
		if (Advertisement.IsReady ()) {
			Advertisement.Show ();
		} else {
			GameObject.Find("Admob").GetComponent<GoogleMobileAdsDemoScript>().Starst ();
		}
		playerScript.ready = false;
		playerScript.health = 0;
		// Only ever raises the stored level: leaving scene 3 with 2 saved stores 4, while a saved
		// 5 stays 5.
		if (PlayerPrefs.GetInt ("selectedlevel") < Application.loadedLevel +1) {
			PlayerPrefs.SetInt ("selectedlevel", Application.loadedLevel + 1);
		}
		Application.LoadLevel(Application.loadedLevel + 1);

	}

	/// <summary>
	/// Unlike pauseFun, this leaves timeScale untouched, so the game keeps running behind the map.
	/// </summary>
	public void map(){
		mapgo.SetActive (true);
		mapclosebtn.SetActive (true);
		mapbtn.SetActive (false);
		PauseBut.SetActive (false);
		controls.SetActive (false);
		attackbutton.SetActive (false);
		runbutton.SetActive (false);
		runslidr.SetActive (false);
		healthslider.SetActive (false);
		player.GetComponent<RadarSystem> ().enabled = false;
	}

	public void mapclose(){
		mapgo.SetActive (false);
		mapclosebtn.SetActive (false);
		mapbtn.SetActive (true);
		PauseBut.SetActive (true);
		controls.SetActive (true);
		attackbutton.SetActive (true);
		runbutton.SetActive (true);
		runslidr.SetActive (true);
		healthslider.SetActive (true);
		player.GetComponent<RadarSystem> ().enabled = true;
	}

	/// <summary>
	/// Does the same restore as resumeFun but shows no ad, and it also hides objscreen.
	/// </summary>
	public void ok(){
		btnsound.Play();
		Time.timeScale = 1;
		PauseBut.SetActive(true);
		mapbtn.SetActive(true);
		pauseScreen.SetActive(false);
		controls.SetActive(true);
		attackbutton.SetActive(true);
		runbutton.SetActive(true);
		runslidr.SetActive(true);
		healthslider.SetActive (true);
		player.GetComponent<RadarSystem> ().enabled = true;
		objscreen.SetActive (false);

	}
}
