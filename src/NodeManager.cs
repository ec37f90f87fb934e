using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One grid tile: holds what is built on it, its pipe openings and whether power reaches it.
/// </summary>
public class NodeManager : MonoBehaviour {
	/// <summary>
	/// Indexed by build id (0 grass, 1 generator, 2-4 buildings, 5 and up connectors); index 0
	/// doubles as the frog timer icon.
	/// </summary>
	public Texture[] texture_Build = new Texture[14];
	
	
	private GameManager gameManager;
	public int idW;
	public int idH;
	
	public int health;
	
//	0: grass
//	1: generator
//	2-3: building
//	4: tap
//	5: horzlink
//	6: vertlink
//	7: rotatelink1
//	8: rotatelink2
//	9: rotatelink3
//	10: rotatelink4
	public int int_BuildSelected;
	/// <summary>
	/// Indexed by GameManager.build_Int when charging, so it must cover every build id the manager
	/// can select.
	/// </summary>
	public int[] int_BuildCost = new int[14];
	public float float_BuildTime;
	
	public bool bool_ConnectUp;
	public bool bool_ConnectDown;
	public bool bool_ConnectLeft;
	public bool bool_ConnectRight;
	
	public GameObject timer;
	
	public GameObject texture_NotPowered;
	/// <summary>
	/// Only meaningful for non-grass tiles; generators are always forced to true when checked.
	/// </summary>
	public bool bool_Powered;
	
	public GameObject frog;
	public float float_FrogTime;
	
	private Coroutine frogAttack;
	
	
	/// <summary>
	/// Starts a frog attack; if not despawned before float_FrogTime runs out, the tile reverts to
	/// grass.
	/// </summary>
	public void Frog_Spawn () {
		// activate game object frog
		frog.SetActive(true);
		// activate and set the timer to the duration of frog attack
		timer.GetComponent<UITexture>().fillAmount = 0;
		timer.GetComponent<UITexture>().mainTexture = texture_Build[0];
		timer.SetActive(true);
		timer.GetComponent<Timer_Radial>().timer_Duration = float_FrogTime;
		// start coroutine to represent when frog is doing damage to this node
		frogAttack = StartCoroutine(Frog_Active());
	}
	
	/// <summary>
	/// After the wait, the tile loses whatever was built and power is recomputed around it.
	/// </summary>
	private IEnumerator Frog_Active () {
		// display and log: frog is attacking this node
		Debug.Log("Frog Attack");
		// wait for the duration of the frog attack
		yield return new WaitForSeconds (float_FrogTime);
		// set tag back to node from frog
		gameObject.tag = "Node";
		// A tap being destroyed takes back its win count; the tile goes back to build id 0, so a
		// later build here takes none off again.
		if (int_BuildSelected == 4) {
			gameManager.win_con--;
		}
		int_BuildSelected = 0;
		// set texture as a grass node again
		GetComponent<UITexture>().mainTexture = texture_Build[0];
		// set the collider to able to build something new again
		GetComponent<BoxCollider2D>().enabled = true;
		// set all node connections to false
		bool_ConnectUp = bool_ConnectDown = bool_ConnectLeft = bool_ConnectRight = false;
		
		// check if any adjacent nodes have powered nodes and change it to not have power
		Check_Depowered (idW, idH);
		// check all nodes around for powered nodes (starting with generator)
		if (gameManager.list_PowerCheck.Count > 0) {
			// Re-propagates from the first generator that Check_Depowered queued next to the
			// depowered region.
			Check_Powered (gameManager.list_PowerCheck[0].GetComponent<NodeManager>().idW, gameManager.list_PowerCheck[0].GetComponent<NodeManager>().idH);
		}
	}
	
	/// <summary>
	/// Stopping the coroutine before it finishes keeps the tile as built.
	/// </summary>
	public void Frog_Despawn () {
		// stop attacking node
		if (frogAttack != null) {
			StopCoroutine(frogAttack);
			frogAttack = null;
		}
		// disable game object frog
		frog.SetActive(false);
	
		// set and disable timer
		timer.GetComponent<UITexture>().fillAmount = 0;
		timer.SetActive(false);
	}
	
	
	/// <summary>
	/// Only one build may run across the whole grid; build_Bool is the shared lock, released at the
	/// end of Building.
	/// </summary>
	public void Build_Here () {
		// check to see if another node is building already
		if (!gameManager.build_Bool) {
			Debug.Log("Checking If Enough Money");
			
			//Check for enough money
			
			if (gameManager.int_Money >= int_BuildCost[gameManager.build_Int]) {
				
				Debug.Log("Enough Money: " + int_BuildSelected);
				
				// set stop all other build
				gameManager.build_Bool = true;
				// Replacing a tap removes its win point before the new piece is chosen.
				if (int_BuildSelected == 4) {
					gameManager.win_con--;
				}
				// set build selected to chosen node
				int_BuildSelected = gameManager.build_Int;
				
				//Build Charge
				gameManager.int_Money -= int_BuildCost[int_BuildSelected];
				gameManager.label_Money.GetComponent<UILabel>().text = "$ " + gameManager.int_Money.ToString();
				
				// set and enable timer
				timer.GetComponent<UITexture>().fillAmount = 0;
				timer.GetComponent<UITexture>().mainTexture = texture_Build[int_BuildSelected];
				timer.SetActive(true);
				timer.GetComponent<Timer_Radial>().timer_Duration = float_BuildTime;
				// start building coroutine
				StartCoroutine(Building());
			}
			
		} else {
			// log that another build is in progress
			Debug.Log("Waiting for other building to finish.");
		}
	}
	
	/// <summary>
	/// Finishes a build after float_BuildTime: sets texture, tag and pipe openings, then rechecks
	/// power.
	/// </summary>
	private IEnumerator Building () {
		// start building
		Debug.Log("Starting to Build");
		// wait for the time it takes to build the current chosen node
		yield return new WaitForSeconds (float_BuildTime);
		// set texture for the build node
		GetComponent<UITexture>().mainTexture = texture_Build[int_BuildSelected];
		// set collider to not collide with until destroyed
		GetComponent<BoxCollider2D>().enabled = false;
		// Openings are cleared first so each branch below sets only its own sides.
		bool_ConnectUp = bool_ConnectDown = bool_ConnectLeft = bool_ConnectRight = false;
		
		// The tag decides how power checks treat this tile: Node carries nothing, Power is a
		// source, Building cannot pass power to another Building.
		if (int_BuildSelected == 0) {
			//Grass
			gameObject.tag = "Node";
		} else if (int_BuildSelected == 1) {
			//Generator
			gameObject.tag = "Power";
		} else if (int_BuildSelected > 1 && int_BuildSelected < 5) {
			//Buildings
			gameObject.tag = "Building";
		} else if (int_BuildSelected > 4) {
			//Connectors
			gameObject.tag = "Pipe";
		}
		// Specified node checks
		
		if (int_BuildSelected == 0) {
			//no active effect
			
			// enable collider and set connections to false
			GetComponent<BoxCollider2D>().enabled = true;
			bool_ConnectUp = bool_ConnectDown = bool_ConnectLeft = bool_ConnectRight = false;
			// check if any adjacent nodes have powered nodes and change it to not have power
			Check_Depowered (idW, idH);
			// check all nodes around for powered nodes (starting with generator)
			if (gameManager.list_PowerCheck.Count > 0) {
				Check_Powered (gameManager.list_PowerCheck[0].GetComponent<NodeManager>().idW, gameManager.list_PowerCheck[0].GetComponent<NodeManager>().idH);
			}
		} else if (int_BuildSelected == 4) {
			//tap
			
			bool_ConnectUp = bool_ConnectDown = bool_ConnectLeft = bool_ConnectRight = true;
			
			//Winning condition
			
			gameManager.win_con++;
			// Three completed taps load the win scene.
			if(gameManager.win_con>=3){
				SceneManager.LoadScene(2);
			}
		} else if (int_BuildSelected == 5) {
			//horzlink
			
			bool_ConnectLeft = bool_ConnectRight = true;
			
		} else if (int_BuildSelected == 6) {
			//vertlink
			
			bool_ConnectUp = bool_ConnectDown = true;
			
		} else if (int_BuildSelected == 7) {
			//rotatelink1
			
			bool_ConnectUp = bool_ConnectRight = true;
			
		} else if (int_BuildSelected == 8) {
			//rotatelink2
			
			bool_ConnectRight = bool_ConnectDown = true;
			
		} else if (int_BuildSelected == 9) {
			//rotatelink3
			
			bool_ConnectDown = bool_ConnectLeft = true;
			
		} else if (int_BuildSelected == 10) {
			//rotatelink4
			
			bool_ConnectLeft = bool_ConnectUp = true;
			
		} else {
			//all connections
			
			bool_ConnectUp = bool_ConnectDown = bool_ConnectLeft = bool_ConnectRight = true;
		}
		
		Debug.Log("Checking Power");
		
		// start checking for power to other node (adjacent(if possible) nodes)
		Check_Powered (idW, idH);
		// set build to finish to allow other nodes to build
		gameManager.build_Bool = false;
		Debug.Log("Building Finished");
	}
	
	// Use this for initialization
	void Start () {
		// grab gamemanager from the parent
		gameManager = transform.parent.gameObject.GetComponent<GameManager>();
		
		// set box collider size of node
		GetComponent<BoxCollider2D>().size = new Vector2 (GetComponent<UITexture>().width, GetComponent<UITexture>().height);
		
		// Every build takes one second, overriding any value set in the inspector.
		float_BuildTime = 1f;
	}
	
	
	/// <summary>
	/// Flood-fills outward clearing bool_Powered, using list_DepowerCheck as a queue; each call
	/// pops the head and recurses on the next entry.
	/// </summary>
	public void Check_Depowered (int idW, int idH) {
		if (gameManager.list_DepowerCheck.Count > 0) {
			// Pops the entry that led here; the first call, from the tile itself, pops a leftover
			// entry if any.
			gameManager.list_DepowerCheck.Remove (gameManager.list_DepowerCheck[0]);
		}
		
		// Generators stop the spread; they never lose power.
		if (gameManager.array_Node[idW, idH].gameObject.tag != "Power") {
			// check if any around has power
			if (idW-1 >= 0) {
				Debug.Log ("Depowering left of node [" + idW + ", " + idH + "]");
				// Only powered non-grass, non-generator neighbours are queued, so each tile is
				// cleared once and the fill ends.
				if (gameManager.array_Node[idW - 1, idH].gameObject.tag != "Node" && gameManager.array_Node[idW - 1, idH].gameObject.tag != "Power" && gameManager.array_Node[idW - 1, idH].GetComponent<NodeManager>().bool_Powered) {
					gameManager.array_Node[idW - 1, idH].GetComponent<NodeManager>().bool_Powered = false;
					gameManager.list_DepowerCheck.Add (gameManager.array_Node[idW - 1, idH]);
				} else if (gameManager.array_Node[idW - 1, idH].gameObject.tag == "Power") {
					// Adjacent generators are remembered as starting points for the later
					// Check_Powered pass.
					gameManager.list_PowerCheck.Add(gameManager.array_Node[idW - 1, idH]);
				}
			}
			// grid_Width bounds idW and grid_Height bounds idH, matching array_Node[idW, idH].
			if (idW+1 < gameManager.grid_Width) {
				Debug.Log ("Depowering right of node [" + idW + ", " + idH + "]");
				if (gameManager.array_Node[idW + 1, idH].gameObject.tag != "Node" && gameManager.array_Node[idW + 1, idH].gameObject.tag != "Power" && gameManager.array_Node[idW + 1, idH].GetComponent<NodeManager>().bool_Powered) {
					gameManager.array_Node[idW + 1, idH].GetComponent<NodeManager>().bool_Powered = false;
					gameManager.list_DepowerCheck.Add (gameManager.array_Node[idW + 1, idH]);
				} else if (gameManager.array_Node[idW + 1, idH].gameObject.tag == "Power") {
					gameManager.list_PowerCheck.Add(gameManager.array_Node[idW + 1, idH]);
				}
			}
			if (idH-1 >= 0) {
				Debug.Log ("Depowering down of node [" + idW + ", " + idH + "]");
				if (gameManager.array_Node[idW, idH - 1].gameObject.tag != "Node" && gameManager.array_Node[idW, idH - 1].gameObject.tag != "Power" && gameManager.array_Node[idW, idH - 1].GetComponent<NodeManager>().bool_Powered) {
					gameManager.array_Node[idW, idH - 1].GetComponent<NodeManager>().bool_Powered = false;
					gameManager.list_DepowerCheck.Add (gameManager.array_Node[idW, idH - 1]);
				} else if (gameManager.array_Node[idW, idH - 1].gameObject.tag == "Power") {
					gameManager.list_PowerCheck.Add(gameManager.array_Node[idW, idH - 1]);
				}
			}
			if (idH+1 < gameManager.grid_Height) {
				Debug.Log ("Depowering up of node [" + idW + ", " + idH + "]");
				if (gameManager.array_Node[idW, idH + 1].gameObject.tag != "Node" && gameManager.array_Node[idW, idH + 1].gameObject.tag != "Power" && gameManager.array_Node[idW, idH + 1].GetComponent<NodeManager>().bool_Powered) {
					gameManager.array_Node[idW, idH + 1].GetComponent<NodeManager>().bool_Powered = false;
					gameManager.list_DepowerCheck.Add (gameManager.array_Node[idW, idH + 1]);
				} else if (gameManager.array_Node[idW, idH + 1].gameObject.tag == "Power") {
					gameManager.list_PowerCheck.Add(gameManager.array_Node[idW, idH + 1]);
				}
			}
			
			Debug.Log ("Node [" + idW + ", " + idH + "] powered: " + gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_Powered);
			
			if (gameManager.array_Node[idW, idH].gameObject.tag != "Node") {
				gameManager.array_Node[idW, idH].GetComponent<NodeManager>().texture_NotPowered.SetActive(!gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_Powered);
			} else {
				gameManager.array_Node[idW, idH].GetComponent<NodeManager>().texture_NotPowered.SetActive(false);
			}
			
			// start from beginning of list
			if (gameManager.list_DepowerCheck.Count > 0) {
				Check_Depowered (gameManager.list_DepowerCheck[0].GetComponent<NodeManager>().idW, gameManager.list_DepowerCheck[0].GetComponent<NodeManager>().idH);
			}
		}
	}
	
	
	/// <summary>
	/// Visits queued tiles in list_PowerCheck, marking a tile powered if a matching opening faces a
	/// powered neighbour.
	/// </summary>
	public void Check_Powered (int idW, int idH) {
		bool powerCheck = false;
		
		if (gameManager.list_PowerCheck.Count > 0) {
			// Pops the head, which is this tile; a pass empties the queue, so a build's first call
			// finds it empty.
			gameManager.list_PowerCheck.Remove (gameManager.list_PowerCheck[0]);
		}
		// What this tile queues below counts only if it ends up powered.
		int queued = gameManager.list_PowerCheck.Count;
		
		// Grass tiles are skipped entirely and end the chain here.
		if (gameManager.array_Node[idW, idH].gameObject.tag != "Node") {
			
			Debug.Log ("Checking power around node [" + idW + ", " + idH + "]");
			// check if any around has power
			if (idW-1 >= 0) {
				Debug.Log ("Checking left of node [" + idW + ", " + idH + "]");
				
				// Power passes only where both tiles have facing openings, e.g. this tile's left
				// and the neighbour's right.
				if (gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_ConnectLeft && gameManager.array_Node[idW - 1, idH].GetComponent<NodeManager>().bool_ConnectRight && gameManager.array_Node[idW - 1, idH].gameObject.tag != "Node") {
					if (gameManager.array_Node[idW - 1, idH].GetComponent<NodeManager>().bool_Powered) {
						
						// A Building cannot draw straight from a generator or another Building; it
						// needs a pipe or tap between.
						if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW - 1, idH].gameObject.tag == "Power")) {
							if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW - 1, idH].gameObject.tag == "Building")) {
								powerCheck = true;
							}
						}
					} else {
						// Unpowered connected neighbours are queued, so power can spread to them
						// once this tile is powered.
						gameManager.list_PowerCheck.Add (gameManager.array_Node[idW - 1, idH]);
					}
				}
			}
			
			if (idW+1 < gameManager.grid_Width) {
				Debug.Log ("Checking right of node [" + idW + ", " + idH + "]");
				
				if (gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_ConnectRight && gameManager.array_Node[idW + 1, idH].GetComponent<NodeManager>().bool_ConnectLeft && gameManager.array_Node[idW + 1, idH].gameObject.tag != "Node") {
					if (gameManager.array_Node[idW + 1, idH].GetComponent<NodeManager>().bool_Powered) {
						
						if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW + 1, idH].gameObject.tag == "Power")) {
							if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW + 1, idH].gameObject.tag == "Building")) {
								powerCheck = true;
							}
						}
					} else {
						gameManager.list_PowerCheck.Add (gameManager.array_Node[idW + 1, idH]);
					}
				}
			}
			if (idH-1 >= 0) {
				Debug.Log ("Checking down of node [" + idW + ", " + idH + "]");
				
				if (gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_ConnectDown && gameManager.array_Node[idW, idH - 1].GetComponent<NodeManager>().bool_ConnectUp && gameManager.array_Node[idW, idH - 1].gameObject.tag != "Node") {
					if (gameManager.array_Node[idW, idH - 1].GetComponent<NodeManager>().bool_Powered) {
						
						if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW, idH - 1].gameObject.tag == "Power")) {
							if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW, idH - 1].gameObject.tag == "Building")) {
								powerCheck = true;
							}
						}
					} else {
						gameManager.list_PowerCheck.Add (gameManager.array_Node[idW, idH - 1]);
					}
				}
			}
			if (idH+1 < gameManager.grid_Height) {
				Debug.Log ("Checking up of node [" + idW + ", " + idH + "]");
				
				if (gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_ConnectUp && gameManager.array_Node[idW, idH + 1].GetComponent<NodeManager>().bool_ConnectDown && gameManager.array_Node[idW, idH + 1].gameObject.tag != "Node") {
					if (gameManager.array_Node[idW, idH + 1].GetComponent<NodeManager>().bool_Powered) {
						
						if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW, idH + 1].gameObject.tag == "Power")) {
							if (!(gameManager.array_Node[idW, idH].gameObject.tag == "Building" && gameManager.array_Node[idW, idH + 1].gameObject.tag == "Building")) {
								powerCheck = true;
							}
						}
					} else {
						gameManager.list_PowerCheck.Add (gameManager.array_Node[idW, idH + 1]);
					}
				}
			}
			
			// Generators are sources and stay powered regardless of neighbours.
			if (gameManager.array_Node[idW, idH].gameObject.tag != "Power") {
				gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_Powered = powerCheck;
			} else {
				gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_Powered = true;
			}
			
			Debug.Log ("Node [" + idW + ", " + idH + "] powered: " + gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_Powered);

			if (gameManager.array_Node[idW, idH].gameObject.tag != "Node") {
				gameManager.array_Node[idW, idH].GetComponent<NodeManager>().texture_NotPowered.SetActive(!gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_Powered);
			} else {
				gameManager.array_Node[idW, idH].GetComponent<NodeManager>().texture_NotPowered.SetActive(false);
			}
			
			// An unpowered tile passes no power on, so what it queued is dropped; the chain goes on
			// through the rest of the queue.
			if (!gameManager.array_Node[idW, idH].GetComponent<NodeManager>().bool_Powered) {
				gameManager.list_PowerCheck.RemoveRange (queued, gameManager.list_PowerCheck.Count - queued);
			}
			if (gameManager.list_PowerCheck.Count > 0) {
				Check_Powered (gameManager.list_PowerCheck[0].GetComponent<NodeManager>().idW, gameManager.list_PowerCheck[0].GetComponent<NodeManager>().idH);
			}
		}
	}
	
	
	// Update is called once per frame
	void Update () {
	}
}
