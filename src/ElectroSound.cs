/*
 * Each frame reads speed and maxspeed from the car controller on the same object and drives two
 * sources. The motor is silent up to speed 10, then rises in pitch from 0.8 and in volume up to
 * 0.6 at maxspeed. The wind pitch follows speed, and its volume starts above 20.
 */
using UnityEngine;

public class ElectroSound : MonoBehaviour {
	public GameObject electro; // звук работы электромотора
	public GameObject wind; // ветер

	float speed = 0;
	float maxspeed = 0;

	AudioSource electros;
	AudioSource winds;

	void Start () {
		electros = electro.GetComponent<AudioSource>();
		winds = wind.GetComponent<AudioSource>();
	}

	void Update () {
		speed = GetComponent<RCC_CarControllerV3>().speed;
		maxspeed = GetComponent<RCC_CarControllerV3> ().maxspeed;
		if (electro && speed > 10) { // если звук проигрывается
			electros.pitch = 0.8f + (0.4f * Mathf.Abs ((speed*1.1f) / maxspeed)); // звук имеет индивудально громкости
			electros.volume = Mathf.Abs ((speed/maxspeed)) * 0.6f;
		} else {
			electros.volume = 0;
		}


		if (wind) {
			winds.pitch = 0.9f + (0.8f * ((speed*1.1f) / maxspeed));
			if (speed > 20) {
				winds.volume = ((speed*1.1f) - 20)/(maxspeed-20) ;
			} else {
				winds.volume = 0 ;
			}
		}
	}
}
