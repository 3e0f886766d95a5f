/*
 * Slides the object left and right each frame at 100 units per second, using movement as a running
 * offset that turns it around after it passes 35 on either side.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowMover : MonoBehaviour {

    float movement;
    bool moveLeft;

	// Use this for initialization
	void Start () {
        movement = 0;
        moveLeft = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(moveLeft == true)
        {
            // The limit is checked before stepping, so the offset overshoots 35 by up to one
            // frame's step before the direction flips.
            if(movement <= 35)
            {
                transform.Translate(Vector3.left * Time.deltaTime * 100);
                movement += Time.deltaTime * 100;
            }
            else moveLeft = false;

        }
        else
        {
            if(movement >= -35)
            {
                transform.Translate(Vector3.right * Time.deltaTime * 100);
                movement -= Time.deltaTime * 100;
            }
            else moveLeft = true;
        }
	}
}
