/*
 * Drives one character from an on-screen stick, a stamina slider and UI buttons. FixedUpdate
 * claims a touch that lands on the attached GUITexture and remembers its fingerId. On each later
 * step, moveJoyStick turns that touch into a clamped stick offset and picks a speed, an animation
 * and a sound, and movePlayerWithRotation then turns and moves player[a]'s CharacterController.
 * Update drains the slider while running (z key or the run/runup buttons) and refills it
 * otherwise. Start must run first so the controllers are fetched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class joystick : MonoBehaviour
{
	public Slider slider;
    public Transform[] player;
    /// <summary>
    /// Static index into player and pl, so one value is shared by all instances; Start resets it to
    /// 0.
    /// </summary>
    public static int a=0;
    public GameObject cam;
    public GameObject[] pl;

    public bool isMovingBackWard;
    public bool isrunning;
    public bool reduce;

    public AudioSource walkSound, runSound;

    Vector3 joystickOrigionalpos;
    Vector3 joyDelta;
    bool attack1;
    Transform joyTrans;
    public static bool isJoyStickTouched;
    float distanceSpeed;
    public string[] AnimationClipsIdle;
    public string[] AnimationClipsWalk;
    /// <summary>
    /// Index into the current touch list for the claimed finger, or -1 when that finger is absent
    /// this step. Touch indices shift as other fingers lift, so it is looked up again by fingerId
    /// on every step.
    /// </summary>
    int touchToWatch = -1;

    Vector3 TouchPosition;

    CharacterController controller;
    CharacterController controller1;

    float speed = 1;
    int fingerId;
    public float playerSpeed = 1.5f;
    /// <summary>
    /// Radius, in screen fractions, that the stick offset is clamped to: 0.05 is 5% of the screen
    /// width or height.
    /// </summary>
    public float maxJoyDelta = 0.05f;
    public int animIndex = 1;

	// Use this for initialization
	void Start ()
	{
		a = 0;

		slider.interactable = false;
		joyTrans = transform;
		joystickOrigionalpos = transform.position;
		controller1 = player[a].transform.GetComponent<CharacterController>();
		controller = player [a].gameObject.GetComponent<CharacterController> ();
		// Walk indices map to 0 walk, 1 run, 2 walk (used for backward), 3 Jump and 4 attack. The
		// idle entries are all the same clip.
		AnimationClipsIdle = new string[] { "idle" , "idle", "idle", "idle" };
		AnimationClipsWalk = new string[] { "walk" ,"run" , "walk", "Jump","attack" };

		controller = player [a].GetComponent<CharacterController> ();
    }

    void Update()
    {
        // The empty check runs before the drain, so running stops at zero and refilling starts in
        // the same frame. Each frame moves the value by 0.003, so 1.0 drops to 0.7 after 100
        // frames.
        if (slider.value <= 0)
        {
            isrunning = false;
            reduce = false;
        }


        if (reduce == true)
        {
            isrunning = true;
            slider.value -= 0.003f;
        }
        if (reduce == false)
        {
            isrunning = false;
            slider.value += 0.003f;
        }

        // The z key does the same as the run and runup buttons: holding it sets reduce, so the
        // next Update drains stamina.
        if (Input.GetKeyDown("z"))
        {
            isrunning = true;
            reduce = true;
        }

        if (Input.GetKeyUp("z"))
        {
            isrunning = false;
            reduce = false;
        }
    }

	void FixedUpdate ()
	{
		// Find the claimed finger again by its fingerId. If it has lifted, touchToWatch stays -1
		// and the release branch below recentres the stick.
		if (isJoyStickTouched) {
			touchToWatch = -1;
			for (int i = 0; i < Input.touchCount; i++) {
				if (Input.GetTouch (i).fingerId == fingerId) {
					touchToWatch = i;
				}
			}
		}
		// A new touch is claimed only while none is held, and the first touch over the GUITexture
		// wins. Without a GUITexture nothing is ever claimed.
		if (Input.touchCount > 0 && !isJoyStickTouched) {
			for (int i = 0; i < Input.touchCount; i++) {
				if (this.GetComponent<GUITexture> () != null) {
					if (this.GetComponent<GUITexture> ().HitTest (Input.GetTouch (i).position)) {
						isJoyStickTouched = true;
						touchToWatch = i;
						fingerId = Input.GetTouch (i).fingerId;
						break;
					}
				}
			}
		} else if (touchToWatch == -1 && isJoyStickTouched) {
				isJoyStickTouched = false;
				joyTrans.position = joystickOrigionalpos;
				touchToWatch = -1;
				runIdleAnim ();

				print ("JoystickTouch");
		}
		if (isJoyStickTouched && Input.touchCount > 0) {
			if (Input.GetTouch (0).position.x < Screen.width) {
				joyTrans.position = moveJoyStick ();
				movePlayerWithRotation ();
			} else {
				isJoyStickTouched = false;
				joyTrans.position = joystickOrigionalpos;
				runIdleAnim ();
			}
		}
	}

	Vector3 moveJoyStick ()
	{
		// Dividing by the screen size gives 0..1 fractions, the same units the stick's own
		// position is compared in.
		float cx = Input.GetTouch (touchToWatch).position.x / Screen.width;
		float cy = Input.GetTouch (touchToWatch).position.y / Screen.height;
		// Example: origin (0.10, 0.15) and touch (0.20, 0.15) give offset (0.10, 0). That is
		// clamped to (0.05, 0), so the stick sits at (0.15, 0.15).
		Vector3 touchedPosition = Vector3.ClampMagnitude (new Vector3 (cx - joystickOrigionalpos.x, cy - joystickOrigionalpos.y, 0), maxJoyDelta) + joystickOrigionalpos;

		// z holds the horizontal offset and drives turning. x holds the negated vertical offset.
		joyDelta = new Vector3 (-1 * (touchedPosition.y - joystickOrigionalpos.y), 0, touchedPosition.x - joystickOrigionalpos.x);

		// After clamping this is at most maxJoyDelta (0.05 by default), so the > .07 branch below
		// fires only if that limit is raised.
		distanceSpeed = Vector3.Distance (touchedPosition, joystickOrigionalpos);
		// joyTrans.position is assigned only after this method returns, so this test reads the
		// stick position from the previous step.
		if (joyTrans.position.y < .27 && isJoyStickTouched == true) {
			isMovingBackWard = true;
		} else {
			isMovingBackWard = false;
		}

		// Branch order decides the result. Attack overrides everything, and a small deflection or
		// a low stick gives speed -0.5. A deflection of 0.035 while not running matches no branch,
		// so speed keeps its previous value.
		if (attack1 == true) {
			// attack1 stays true until attackIE clears it, so this branch is taken on every step
			// until then.
			StartCoroutine (attackIE());
		} else if (distanceSpeed < 0.03 || (isMovingBackWard == true && isJoyStickTouched == true)) {
			speed = -0.5f;
			print ("coming back");
			runWalkAnim (2);
            if (!walkSound.isPlaying) walkSound.Play();
		} else if ((distanceSpeed >= .04 && distanceSpeed <= .07) && isrunning == false && isJoyStickTouched == true) {
			speed = 1;
			runWalkAnim (0);
            if (!walkSound.isPlaying) walkSound.Play();
		} else if (isrunning == true && isMovingBackWard == false && isJoyStickTouched == true) {
			speed = 4f;
			runWalkAnim (1);
            if (!runSound.isPlaying) runSound.Play();
        } else if (distanceSpeed > .07 && isJoyStickTouched == true) {
			speed = 1;
			runWalkAnim (1);
            if (!walkSound.isPlaying) walkSound.Play();
		}
		return touchedPosition;
	}

	public void runIdleAnim ()
	{
		// animIndex cycles 1, 2, 3, 1…, so entry 0 is never played here.
		player [a].GetComponent<Animation> ().Play (AnimationClipsIdle [animIndex]);
		animIndex++;
		if (animIndex > 3) {
			animIndex = 1;
		}
	}

    public void run() {
        reduce = true;
    }

    public void runup() {
        reduce = false;
        runSound.Stop();
        
    }

    public void attack() {
        attack1 = true;
    }

    IEnumerator attackIE ()
	{

		player [a].GetComponent<Animation> ().Play ("attack");
		// The wait is timed by the run clip's length, and after it attack1 is cleared so the
		// movement branches apply again.
		yield return new WaitForSeconds (player [a].GetComponent<Animation> () ["run"].length);
		attack1 = false;
	}

	public void JumpButtonClickListener ()
	{
		speed = 5f;
		// The capsule centre rises to 2 for the jump and is set back to 1 after the Jump clip's
		// length. Speed stays 5 until moveJoyStick picks another value.
		controller1.center = new Vector3 (0, 2, 0);
		player [a].GetComponent<Animation> ().Stop ();//stop the jumping anim first so that it can play from the start
		player [a].GetComponent<Animation> ().Play ("Jump");
		StartCoroutine (OnJumpAnimEnd_coRoutine ());
	}

	IEnumerator OnJumpAnimEnd_coRoutine ()
	{
		yield return new WaitForSeconds (player [a].GetComponent<Animation> () ["Jump"].length);
		controller1.center = new Vector3 (0, 1, 0);

		yield return null;
	}

	public void runWalkAnim (int animIndexX)
	{
        if (animIndexX == 1)
        {
            player[a].GetComponent<Animation>()["run"].speed = 1;
        }
		player [a].GetComponent<Animation> ().Play (AnimationClipsWalk [animIndexX]);
	}

	public void movePlayerWithRotation ()
    {
		
		// Turns by joyDelta.z × 30 degrees each step, so a full right deflection of 0.05 gives
		// 1.5°.
		player [a].Rotate (player [a].up * (joyDelta.z * 30));
        // Movement is along the player's forward axis scaled by speed, so backward motion comes
        // from speed being -0.5. Example: 0.02 s × 1.5 × 4 = 0.12 units per step while running.
        if (isMovingBackWard == true)
        {
            controller.Move(player[a].TransformDirection(Vector3.forward * Time.deltaTime * playerSpeed * speed));

        }
        else
        {
            controller.Move(player[a].TransformDirection(Vector3.forward * Time.deltaTime * playerSpeed * speed));

        }
	}
}
