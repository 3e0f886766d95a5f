/*
 * Deactivates this object when OnOkClick is invoked, for example by a button.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

	public void OnOkClick(){
		gameObject.SetActive(false);
	}
}
