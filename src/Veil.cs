/*
 * Shows a veil image either until DisableVeil is called or for a set number of seconds counted
 * down in Update. The instance that woke last is reachable through the static field.
 */
using UnityEngine;
using UnityEngine.UI;

public class Veil : MonoBehaviour {

	public static Veil instance;
	public Image veilImage;
	private bool activeTimer;
	private float timer;

	void Awake(){
		instance = this;
	}

	void Update(){
		if(activeTimer){
			timer -= Time.deltaTime;
			if(timer < 0){
				veilImage.enabled = false;
				activeTimer = false;
			}
		}
	}

	public void ActiveVeilWithTimer(float seconds){
		veilImage.enabled = true;
		activeTimer = true;
		timer = seconds;
	}

	public void DisableVeil(){
		veilImage.enabled = false;
		activeTimer = false;
	}
}
