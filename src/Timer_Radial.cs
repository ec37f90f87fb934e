using UnityEngine;

public class Timer_Radial : MonoBehaviour {
	public float timer_Duration;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Fills from 0 to 1 over timer_Duration seconds; callers reset fillAmount to 0 before
		// reactivating.
		GetComponent<UITexture>().fillAmount += Time.deltaTime / timer_Duration;
		if (GetComponent<UITexture>().fillAmount >= 1) {
			// Disabling also stops Update, so the fill stops at 1 or just past it.
			gameObject.SetActive(false);
		}
	}
}
