using UnityEngine;
using System;
using System.Collections.Generic;

public class GameManager : MonoBehaviour 
{
	public GameObject node;
	
	public int grid_Width, grid_Height;
	public float offset_Percent;
	private float texture_Width, texture_Height;
	
	public int int_Money, int_MoneyGain;
	public GameObject label_Money, label_Timer;
	public float float_TimerResource, float_TimerResourceDuration;
	
	public GameObject frog;
	public int spawnChance;
	public float float_TimerFrog, float_TimerFrogDuration;
	
	public int build_Int;
	public bool build_Bool;
	
	public GameObject[,] array_Node; 
	
	public int win_con;
	
	public List<GameObject> list_PowerCheck = new List<GameObject>();
	public List<GameObject> list_DepowerCheck = new List<GameObject>();
	
	// Create the grid, assigning Widths, Heights
	void Awake()
	{
		// Setting the width and height of the grid 
		// (PlaceHolder:: Setting it for a 5x5 grid
		grid_Width = grid_Height = 5;
		array_Node = new GameObject[grid_Width,grid_Height];
		
		// Turns a percent gap into a multiplier, e.g. 10 becomes 1.1.
		offset_Percent = (offset_Percent + 100)/ 100;
		texture_Width = node.GetComponent<UITexture>().width * offset_Percent;
		texture_Height = node.GetComponent<UITexture>().height * offset_Percent;
		
		// Creating the node, assigning the parent, and assigning collumn / row IDs
		for(int j = 0; j < grid_Height; j++)
		{
			for(int i = 0; i < grid_Width; i++)
			{
				array_Node[i,j] = NGUITools.AddChild(this.gameObject, node);
				array_Node[i,j].GetComponent<NodeManager>().idW = i;
				array_Node[i,j].GetComponent<NodeManager>().idH = j;
				// Centres the grid on this object. With 5 columns 110 wide, x runs from -220 to
				// 220.
				array_Node[i,j].transform.localPosition = new Vector2(-((grid_Width - 1)* texture_Width/2) + (texture_Width * i), -((grid_Height -1) * texture_Height/2) + (texture_Height * j));
				array_Node[i,j].transform.parent = this.gameObject.transform;
				array_Node[i,j].name = "Node [" + i + ", " + j + "]";
			}
		}
		
		float_TimerResource = float_TimerResourceDuration;
		float_TimerFrog = float_TimerFrogDuration;
		label_Money.GetComponent<UILabel>().text = "$ " + int_Money;
		
		// Overrides any inspector value, so spawning always starts at 100.
		spawnChance = 100;
	}
	
	// Spawn a frog on a random node if that node is not a node with a building on it or a pipe, and giving a small chance for the frog to not spawn
	void Spawn_Frog()
	{
		// Reset before the roll, so a failed attempt still waits a full period.
		float_TimerFrog = float_TimerFrogDuration;
		
		// Range(0,100) gives 0 to 99, so at 100 every roll passes.
		if(UnityEngine.Random.Range(0,100) <= spawnChance)
		{
			Debug.Log("Attempting to spawn frog");
			int randW = UnityEngine.Random.Range(0, grid_Width);
			int randH = UnityEngine.Random.Range(0, grid_Height);
			
			// Only one tile is tried; landing on a Node or Pipe tag spawns nothing and keeps the
			// chance.
			if(array_Node[randW, randH].tag != "Node" && array_Node[randW, randH].tag != "Pipe")
			{
				Debug.Log("Frog Success " + array_Node[randW,randH].tag);
				array_Node[randW, randH].GetComponent<NodeManager>().Frog_Spawn();
				// After ten spawns the chance reaches 0.
				spawnChance -= 10;
			}
		}
	}
	
	// Money ticker and checks when to spawn a frog
	void Update()
	{
		float_TimerResource -= Time.deltaTime;
		label_Timer.GetComponent<UILabel>().text = float_TimerResource.ToString("F0") + "s";
		
		if(float_TimerResource <= 0)
		{
			Debug.Log("Money Up");
			// Overshoot past zero is dropped, not carried into the next period.
			float_TimerResource = float_TimerResourceDuration;
			int_Money += int_MoneyGain;
			label_Money.GetComponent<UILabel>().text = "$ " + int_Money;
		}
		
		// At 0 the frog timer freezes, so no further spawn attempts happen.
		if(spawnChance > 0)
		{
			float_TimerFrog -= Time.deltaTime;
		}
		
		if(float_TimerFrog <= 0)
		{
			Spawn_Frog();
		}
	}
}
