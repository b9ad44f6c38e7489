using UnityEngine;

/// <summary>
/// A road piece that moves the back wall behind itself once passed and destroys itself 150 m after
/// its far edge.
/// </summary>
public class prefab_size : MonoBehaviour {
	public float size; // размер prefab'а
	GameObject car;//игрок

	GameObject backcollider;//стена
	GameObject wrongway; // showing wrong way
    GameObject wrongbg;

	void Start () {
		car = GameObject.Find ("car");
		backcollider = GameObject.Find ("wall"); // looking for wall
		wrongway = GameObject.Find("wrongway");
	    wrongbg = GameObject.Find("wrongbg");
	}

	void FixedUpdate () {
		// The far edge is transform x plus size/2; the distance is taken from that edge.
		if (car.transform.position.x - (transform.position.x + size / 2) > 150) {
			Destroy (gameObject);
		}
		// after player passed prefab -30m, we move back wall behind prefab
		if (car.transform.position.x - (transform.position.x + size / 2) > 30) {
			// The wall only ever moves forward, so pieces passed in any order never pull it back.
			if (transform.position.x + size / 2 > backcollider.transform.position.x) {
				backcollider.transform.position = new Vector3 (transform.position.x + size / 2, 0, 0);
			}
		}
		// show player wrong way overhead
		wrongway.GetComponent<SpriteRenderer>().color =
			new Color(1,1,1,
				1 - Mathf.Clamp(  car.transform.position.x - wrongway.transform.position.x,
					0 ,35)/35);

        wrongbg.GetComponent<SpriteRenderer>().color = 
        new Color(1,0,0,
            0.5f - Mathf.Clamp(  car.transform.position.x - wrongway.transform.position.x,
                0 ,30)/30);
	}
}
