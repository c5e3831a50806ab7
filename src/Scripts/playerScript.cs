/*
 * Runs the player's side of a level: health drains over time, pickups refill it, a punch hits
 * nearby enemies, and either a checkpoint or empty health ends the level. Update measures the
 * distance to each of seven source transforms and drains the health slider. punch starts
 * mainblock, which uses those distances to decide a hit. The static ready flag is set while a
 * punch plays, and joystickmouse reads it. lf latches failure, so the drain stops and failed does
 * its work only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class playerScript : MonoBehaviour
{
    /// <summary>
    /// True from the start of a punch until its clip ends; it blocks a second punch from starting.
    /// </summary>
    public static bool ready;
    /// <summary>
    /// Counts successful hits. It is static, so its value carries over when a scene reloads, and
    /// nothing here resets it.
    /// </summary>
    public static int health = 0;
    public Animation anim;
    public GameObject[] zombie;
    public Slider healthbar;
    bool lf;
    float distance;
    float distance1;
    float distance2;
    float distance3;
    float distance4;
    float distance5;
    float distance6;
    public Transform[] source;
    public GameObject levelcomp, levelfailde;
    public GameObject energy1,energy2,checkpointparticle;

    public AudioSource rain, energy,pun,levelfaildsfx,volcano;

    //Freezing Stuff
    //==============
    public GameObject controls;
    public GameObject runslidr,healthslider,player;
    //==============

    // Use this for initialization
    void Start()
    {


        healthbar.interactable = false;
        rain.Play();
        volcano.Play();

    }


    // Update is called once per frame
    void Update()
    {

        // source must have at least seven elements.
        distance = Vector3.Distance(source[0].position, gameObject.transform.position);
        distance1 = Vector3.Distance(source[1].position, gameObject.transform.position);
        distance2 = Vector3.Distance(source[2].position, gameObject.transform.position);
        distance3 = Vector3.Distance(source[3].position, gameObject.transform.position);
        distance4 = Vector3.Distance(source[4].position, gameObject.transform.position);
        distance5 = Vector3.Distance(source[5].position, gameObject.transform.position);
        distance6 = Vector3.Distance(source[6].position, gameObject.transform.position);

        if (lf == false)
        {
            // Drains 0.035 per second, so going from 1.0 to 0 takes about 28.6 s. The drain stops
            // while timeScale is 0 and after failure.
            healthbar.value = healthbar.value - 0.035f * Time.deltaTime;
        }

        // Update starts failed on every frame while the value is 0, but only the first call gets
        // past the lf check.
        if (healthbar.value == 0)
        {
            StartCoroutine(failed());
        }
    }

    public void punch()
    {
        if (ready == false)
        {
            StartCoroutine(mainblock());

        }
    }

    IEnumerator mainblock()
    {
        ready = true;

        pun.Play ();

        gameObject.GetComponent<Animation>().Play("muka");


        // Any one source within 1.9 units makes all seven zombies play their hit reaction and adds
        // one to health.
        if (distance <= 1.9 || distance1 <= 1.9 || distance2 <= 1.9 || distance3 <= 1.9 || distance4 <= 1.9 || distance4 <= 1.9 || distance5 <= 1.9|| distance6 <= 1.9)
        {
            zombie[0].GetComponent<Animation>().Play("hit reaction");
            zombie[1].GetComponent<Animation>().Play("hit reaction");
            zombie[2].GetComponent<Animation>().Play("hit reaction");
            zombie[3].GetComponent<Animation>().Play("hit reaction");
            zombie[4].GetComponent<Animation>().Play("hit reaction");
            zombie[5].GetComponent<Animation>().Play("hit reaction");
            zombie[6].GetComponent<Animation>().Play("hit reaction");
            health++;

        }
        // ready stays true for the length of the punch clip.
        yield return new WaitForSeconds(gameObject.GetComponent<Animation>()["muka"].length);

        gameObject.GetComponent<Animation>().Play("idle");
        ready = false;

    }
    void OnTriggerEnter(Collider col)
    {

        // Each pickup adds 0.4 and is deactivated so it triggers only once.
        if (col.tag == "energy1")
        {
            healthbar.value = healthbar.value + 0.4f;
            energy1.SetActive(true);
            energy.Play();
            col.gameObject.SetActive (false);
        }

        if (col.tag == "energy2")
        {
            healthbar.value = healthbar.value + 0.4f;
            energy2.SetActive(true);
            energy.Play();
            col.gameObject.SetActive(false);
        }

        if (col.tag == "checkpoint")
        {
            StartCoroutine(wait());


        }
}

    IEnumerator wait()
    {
        checkpointparticle.SetActive(true);
      
        energy.Play ();

        controls.SetActive(false);
        runslidr.SetActive(false);
        healthslider.SetActive(false);
        player.GetComponent<RadarSystem>().enabled=false;

        // WaitForSeconds uses scaled time, so this one-second delay must pass before timeScale is
        // set to 0.
        yield return new WaitForSeconds(1);
        levelcomp.SetActive(true);
        // Freezes the game; mainmenuscript sets timeScale back to 1 when a level is chosen.
        Time.timeScale = 0;
    }

    IEnumerator failed()
    {
        if (lf == false)
        {

            // lf is set before the yield, so later calls from Update return without doing
            // anything.
            lf = true;
            gameObject.GetComponent<Animation>().Play("death");
            yield return new WaitForSeconds(gameObject.GetComponent<Animation>()["death"].length);

            controls.SetActive(false);
            runslidr.SetActive(false);
            healthslider.SetActive(false);
            player.GetComponent<RadarSystem>().enabled = false;
            levelfaildsfx.Play ();
            levelfailde.SetActive(true);

        }

    }

    public void freehealth ()
    {
        // Refills health to 1, the same value the pickups add toward.
        healthbar.value = 1;
    }
}
