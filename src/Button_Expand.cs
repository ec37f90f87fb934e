/*
 * Builds a row of build-choice buttons under this object and shows or hides them together. Start
 * walks the node prefab's NodeManager.texture_Build list by index j and keeps the indices that
 * belong to build_Tag. For each kept index it clones the button prefab as a child, gives it the
 * next texture from texture_ButtonList and stores j in its Change_BuildInt. Buttons_EnableDisable
 * later flips the active state of every child at once.
 */
using UnityEngine;

public class Button_Expand : MonoBehaviour 
{
	public GameObject node;

	public string build_Tag;

	public Texture[] texture_ButtonList;
	public GameObject[] ButtonList;
	public GameObject button;

	/// <summary>
	/// Seeded from the prefab's activeSelf, so the first toggle inverts the prefab's starting
	/// state.
	/// </summary>
	private bool bool_Enable;
	private int i, j;

	// Use this for initialization
	void Start ()
	{
		i = 0;
		j = 0;

		bool_Enable = button.activeSelf;
		ButtonList = new GameObject[texture_ButtonList.Length];

		// Index ranges per tag: Power keeps only index 1, Building keeps 2 to 4, and Pipe keeps 5
		// and up. For example, Building yields j = 2, 3, 4 as buttons i = 0, 1, 2.
		foreach(Texture currentTexture in node.GetComponent<NodeManager>().texture_Build)
		{
			if(build_Tag == "Power")
			{
				if(j == 1)
				{
					ButtonList[i] = NGUITools.AddChild(this.gameObject, button);
					// Each button sits one 5%-padded width further right, starting one width out.
					// For example, i = 2 gives x = width * 3.15.
					ButtonList[i].transform.localPosition = new Vector2(button.GetComponent<UITexture>().width *1.05f * (i+1), transform.position.y); 
					ButtonList[i].GetComponent<UITexture>().mainTexture = texture_ButtonList[i];
					ButtonList[i].GetComponent<Change_BuildInt>().button_BuildInt = j;
					i++;
				}
			}
			else if(build_Tag == "Building")
			{
				if(j > 1 && j < 5)
				{
					ButtonList[i] = NGUITools.AddChild(this.gameObject, button);
					ButtonList[i].transform.localPosition = new Vector2(button.GetComponent<UITexture>().width *1.05f * (i+1), transform.position.y); 
					ButtonList[i].GetComponent<UITexture>().mainTexture = texture_ButtonList[i];
					ButtonList[i].GetComponent<Change_BuildInt>().button_BuildInt = j;
					i++;
				}
			}
			else if(build_Tag == "Pipe")
			{
				if(j > 4)
				{
					ButtonList[i] = NGUITools.AddChild(this.gameObject, button);
					ButtonList[i].transform.localPosition = new Vector2(button.GetComponent<UITexture>().width *1.05f * (i+1), transform.position.y); 
					ButtonList[i].GetComponent<UITexture>().mainTexture = texture_ButtonList[i];
					ButtonList[i].GetComponent<Change_BuildInt>().button_BuildInt = j;
					i++;
				}
			}

			j++;
		}
	}
	
	// Buttons appearing and disappearing. (parent of the button that calls this method will get activated and deactivated)
	public void Buttons_EnableDisable()
	{
		bool_Enable = !bool_Enable;

		foreach(Transform child in this.transform)
		{
			child.gameObject.SetActive(bool_Enable);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
