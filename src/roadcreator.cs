using UnityEngine;

/// <summary>
/// Keeps spawning 50 m road pieces ahead of the car and convoys of traffic every 60 m of spawned
/// road.
/// </summary>
public class roadcreator : MonoBehaviour {
	GameObject car;
	GameObject loading;

	public GameObject road; // prefab of road
	public GameObject botcar; // prefab of bot car
	public GameObject[] botcars; // group of bot cars

	float dist; // дистанция
	public float botXpos = 0; // X position of bot car
	public int traffic = 1; // плотность трафика

	void Start () {
		car = GameObject.Find ("car");
	}

	void FixedUpdate () {
		dist = Vector3.Distance (car.transform.position, transform.position);
        // 25/50 is integer division and gives 0, so the threshold is 201 m, not 301.5.
        if (dist < (1f + 25/50) * 201)
        {
            Newroad ();
        }
        if (traffic > 0)
        {
            Newbotcar(); // при плотности >0 генерируются машины
        }
	}

	void Newroad(){
        //INTANTIATE NEW ROAD AT THE END
        Instantiate(road, new Vector3(transform.position.x+1f*50, 0, 0), Quaternion.Euler(0, 0, 0));//  appear a new road
		transform.position = new Vector3 (transform.position.x+1f*50, 0, 0);
	}

	void Newbotcar(){
        //INTANTIATE NEW BOTCAR FOR TRAFFIC
		if (transform.position.x - botXpos >= 60) {//каждые 60м появляется конвой из машин
            float carspeed = 0f;
			// Four lanes at z -5.25, -1.75, 1.75 and 5.25.
			for (float i = -5.25f; i <= 5.25f; i += 3.5f) {//конвой из 3х машин
				botcar = Instantiate (botcars[Random.Range(0,botcars.Length)], new Vector3 (transform.position.x
				- Random.Range(-3,60), 1, i), // позиция конвоя впереди, по бокам 3 машины
					Quaternion.Euler (0, 90, 0));
				// Random.Range(-1,1) with ints returns only -1 or 0, so speeds are 15 or 17.
				float speed = 17 + (Random.Range(-1,1)*2); // скорость ботов 17
				// Only neighbouring bots are compared, so 15 may follow as 17 becomes 19.
				if (speed == carspeed) { // одной скорости быть не должно
					speed += 2;
				}
				botcar.GetComponent<botcar> ().speed = speed; // устанавливаем скорость бота
				carspeed = speed;
			}
		}
	}
}
