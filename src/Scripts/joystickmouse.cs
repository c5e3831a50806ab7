/*
 * Maps an on-screen stick to character movement in Update, using the mouse on desktop and touches
 * on iOS or Android. On mobile it rescans every touch each frame, claims the first one over the
 * GUITexture and stores its position. On desktop, pressing on the GUITexture starts a drag and
 * releasing recentres the stick. While the stick is held, moveJoyStick turns the pointer into a
 * clamped offset and a speed, and movePlayerWithRotation turns and moves player[a]'s
 * CharacterController. It reads playerScript.ready so that releasing the stick does not cut a
 * punch short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class joystickmouse : MonoBehaviour
{
    public Transform[] player;
    /// <summary>
    /// Static, so one index is shared by all instances; Start resets it to 0.
    /// </summary>
    public static int a;
    public GameObject[] pl;

    public bool isMovingBackWard;

    Vector3 joystickOrigionalpos;
    Vector3 joyDelta;
    Transform joyTrans;
    public bool isJoyStickTouched;
    float distanceSpeed;
    public string[] AnimationClipsIdle;
    public string[] AnimationClipsWalk;

    Vector3 TouchPosition;

    CharacterController controller;

    float speed = 1;
    int fingerId;
    public float playerSpeed = 1.5f;
    public float maxJoyDelta = 0.05f;
    public int animIndex = 1;

    // Use this for initialization
    void Start()
    {
        a = 0;

        joyTrans = transform;
        joystickOrigionalpos = transform.position;
        controller = player[a].gameObject.GetComponent<CharacterController>();
        AnimationClipsIdle = new string[] { "idle", "idle", "idle", "idle" };
        // runWalkAnim plays only index 1, which is "walk".
        AnimationClipsWalk = new string[] { "walk", "walk", "walk", "run" };

        controller = player[a].GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // The flag is cleared and rebuilt from the current touches every frame. It is true
            // only while some touch is over the GUITexture, and TouchPosition holds the first such
            // touch.
            isJoyStickTouched = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (this.GetComponent<GUITexture>() != null)
                {
                    if (this.GetComponent<GUITexture>().HitTest(Input.GetTouch(i).position) && !isJoyStickTouched)
                    {
                        TouchPosition = Input.GetTouch(i).position;
                        isJoyStickTouched = true;
                        fingerId = Input.GetTouch(i).fingerId;
                    }
                }
                // When the claimed finger ends its touch, the stick recentres. fingerId becomes -1
                // so no later ended touch matches it.
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    if (Input.GetTouch(i).fingerId == fingerId)
                    {
                        isJoyStickTouched = false;
                        joyTrans.position = joystickOrigionalpos;
                        fingerId = -1;
                        runIdleAnim();

                        print("JoystickTouch");
                    }
                }
            }
        }
        else
        {
            // On desktop the held state persists from button down to button up instead of being
            // recomputed each frame.
            if (Input.GetMouseButtonDown(0))
            {
                if (this.GetComponent<GUITexture>() != null)
                {
                    if (this.GetComponent<GUITexture>().HitTest(Input.mousePosition))
                    {
                        isJoyStickTouched = true;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isJoyStickTouched = false;
                joyTrans.position = joystickOrigionalpos;
                // playerScript.ready is true during a punch, so the idle clip is skipped rather
                // than interrupting it.
                if (playerScript.ready == false)
                {
                    runIdleAnim();
                }
            }
        }

        if (isJoyStickTouched == true)
        {
            if (Input.mousePosition.x < Screen.width)
            {	//Did not cross screen width
                joyTrans.position = moveJoyStick();
                movePlayerWithRotation();
            }
            else
            {
                isJoyStickTouched = false;
                joyTrans.position = joystickOrigionalpos;
                runIdleAnim();
            }
        }
    }

    Vector3 moveJoyStick()
    {
        float cx;
        float cy;
        cx = Input.mousePosition.x / Screen.width;
        cy = Input.mousePosition.y / Screen.height;

        // On mobile the stored TouchPosition replaces mousePosition.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            cx = TouchPosition.x / Screen.width;
            cy = TouchPosition.y / Screen.height;
        }

        // Example: origin (0.10, 0.15) and pointer (0.20, 0.15) clamp to an offset of 0.05, which
        // puts the stick at (0.15, 0.15).
        Vector3 touchedPosition = Vector3.ClampMagnitude(new Vector3(cx - joystickOrigionalpos.x, cy - joystickOrigionalpos.y, 0), maxJoyDelta) + joystickOrigionalpos;

        joyDelta = new Vector3(-1 * (touchedPosition.y - joystickOrigionalpos.y), 0, touchedPosition.x - joystickOrigionalpos.x);

        distanceSpeed = Vector3.Distance(touchedPosition, joystickOrigionalpos);
        // This reads the stick position from the previous frame, because the new one is assigned
        // after this method returns.
        if (joyTrans.position.y < .27)
        {
            isMovingBackWard = true;
        }
        else
        {
            isMovingBackWard = false;
        }


        // The net result is speed -0.5 when the deflection is under 0.03 or the stick is low, and
        // 1 otherwise. A forward deflection of 0.035 reaches the third branch and gets speed 1.
        if (distanceSpeed < 0.03 || (isMovingBackWard == true))
        {
            speed = -0.5f;
            runWalkAnim(1);
        }
        else if (distanceSpeed >= .04 && distanceSpeed <= .07)
        {
            speed = 1;
            runWalkAnim(1);
        }

        else if (isMovingBackWard == false)
        {
            speed = 1;
            runWalkAnim(1);
        }
        else if (distanceSpeed > .07)
        {
            speed = 1;
            runWalkAnim(1);
        }
        return touchedPosition;
    }

    public void runIdleAnim()
    {
        // Cycles animIndex through 1, 2, 3.
        player[a].GetComponent<Animation>().Play(AnimationClipsIdle[animIndex]);
        animIndex++;
        if (animIndex > 3)
        {
            animIndex = 1;
        }
    }

    public void JumpButtonClickListener()
    {
        // Speed stays 5 until the next moveJoyStick call sets it.
        speed = 5f;
        player[a].GetComponent<Animation>().Stop();//stop the jumping anim first so that it can play from the start
        player[a].GetComponent<Animation>().Play("Jump");
        StartCoroutine(OnJumpAnimEnd_coRoutine());
    }

    IEnumerator OnJumpAnimEnd_coRoutine()
    {
        yield return new WaitForSeconds(player[a].GetComponent<Animation>()["Jump"].length);
        // player[a] needs a CharacterMotorC component, whose jump input is cleared once the Jump
        // clip's length has passed.
        player[a].transform.GetComponent<CharacterMotorC>().inputJump = false;
        yield return null;
    }

    public void runWalkAnim(int animIndexX)
    {
        if (animIndexX == 1)
        {
            player[a].GetComponent<Animation>().Play(AnimationClipsWalk[animIndexX]);
        }
    }

    public void movePlayerWithRotation()
    {

        // Turns by joyDelta.z × 30 degrees each frame, then moves along forward with the sign
        // taken from speed.
        player[a].Rotate(player[a].up * (joyDelta.z * 30));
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
