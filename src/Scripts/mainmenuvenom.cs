using UnityEngine;

public class mainmenuvenom : MonoBehaviour
{
    public Animation anim;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {

        // Called every frame, so idle plays again whenever another clip stops it.
        gameObject.GetComponent<Animation>().Play("idle");
    }
}
