/*
 * Pulses the object by shrinking its scale to about half, then growing it back past its starting
 * size, over and over.
 */
using UnityEngine;

public class IndicatorScaler : MonoBehaviour {

	float scale;
	bool scaleDown;

	void Start () {
		scale = 1;
		scaleDown = true;
	}

	void Update () {
		if(scaleDown){
			if(scale >= .5f){
				// The clamped factor is about 0.983 at 60 fps, and a long frame shrinks by at most
				// 25%.
				transform.localScale = transform.localScale * Mathf.Clamp(1 - Time.deltaTime,.75f,.999f);
				scale = scale * Mathf.Clamp(1 - Time.deltaTime,.75f,.999f);
			}
			else{
				scaleDown = false;
			}
		}
		else{
			if(scale <= 1){
				transform.localScale = transform.localScale * Mathf.Clamp(1 + Time.deltaTime,1.001f,1.5f);
				scale = scale * Mathf.Clamp(1 + Time.deltaTime,1.001f,1.5f);
			}
			else{
				scaleDown = true;
			}
		}
	}
}
