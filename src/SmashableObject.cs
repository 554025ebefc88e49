/*
 * Breaks into brokenObject when a collision's relative speed exceeds breakSpeed. Otherwise it
 * tints red above 5 and green above 1.
 */
using UnityEngine;

public class SmashableObject : MonoBehaviour {

	public GameObject brokenObject;

	public float breakSpeed;
	public float highSpeed;

	void OnCollisionEnter(Collision collision) {
	    if (collision.relativeVelocity.magnitude > breakSpeed) {
	    	brokenObject.SetActive(true);
	    	// Detached so the broken version survives the Destroy below.
	    	brokenObject.transform.parent = null;
	        Destroy(gameObject);
	      
	     } else if (collision.relativeVelocity.magnitude > 5f) {
	      renderer.material.color = Color.red;
	     } else if (collision.relativeVelocity.magnitude > 1f) {
	      renderer.material.color = Color.green;
	     }
	}
}
