/*
 * Logs a click and spins this object one full turn about Y over one second.
 */
using UnityEngine;

public class test : MonoBehaviour {
	
	void OnClick () {
		Debug.Log("CLICKED");
		iTween.RotateBy(gameObject,new Vector3(0 , 1,0),1);
	}
}
