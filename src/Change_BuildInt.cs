using UnityEngine;

public class Change_BuildInt : MonoBehaviour 
{
	public int button_BuildInt;

	// Swap the build integer to get the according building
	public void Swap_BuildInt()
	{
		// The GameManager must sit on the grandparent of this button; otherwise GetComponent gives
		// null and this throws.
		transform.parent.transform.parent.GetComponent<GameManager>().build_Int = button_BuildInt;
	}

	// Use this for initializing
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
