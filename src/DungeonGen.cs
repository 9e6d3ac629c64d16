using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DungeonGen : MonoBehaviour {

	[System.Serializable]
	public class UnitsPerRoom
	{
		public GameObject unit;
		public int minPerRoom;
		public int maxPerRoom = 1;
	}
	
	public int roomAmount; //total number of rooms ot be generated
	public int roomMinSize; //minimum x and y size of room
	public int roomMaxSize; //maximum x and y size of room
	[Range(0.0f, 1.0f)]
	public float addedPathsPercent; //percentage of connections added outside the minimum spanning tree
	public List<GameObject> dungeonTiles = new List<GameObject>(); //randomly instantiated floor tiles
	public List<GameObject> dungeonWalls = new List<GameObject>(); //randomly instantiated wall
	public List<GameObject> dungeonDoors = new List<GameObject>(); //randomly instantiated doors
	public List<GameObject> dungeonWallLights = new List<GameObject>(); //list of random wall lights
	public bool storeRoom; //if true, a store will be placed in the location
	public List<GameObject> storeItemsPrefabs = new List<GameObject>(); //what can be in the shop
	public GameObject trapDoor; //instantiated on the room farthest from the start
	public GameObject dragon; //boss instantiated in the furthest room from the start by a direct line
	public List<GameObject> chests = new List<GameObject>(); //what chest types can be placed in the level
	public LayerMask environmentLayer; //layer to collide on
	public int chestAmount = 1; //amount of chests in the level
	public List<GameObject> enemyUnits = new List<GameObject>(); //general list of units that are able to instantiated in the level
	public int startingChallenge = 3; //how many challenge points are able to be spent per room on enemies
	
	private GameObject[] rooms; //rooms that are generated
	private List<Triangle> roomTriangles = new List<Triangle>(); //list of initial triangles
	private List<Connection> roomConnections = new List<Connection>(); //list of different direct paths to take
	private List<Connection> minimumSpanningTree = new List<Connection>(); //list of connections to follow, the minimum that is needed to now travrse the dungeon
	private Rect[] rectangles = new Rect[0]; //rectangles used for collision
	private LevelManager levelManager;
	public bool showTriangles; //will draw the delauny triangulation in debug
	public bool showPaths; //will draw the minimum paths in debug

	[HideInInspector]
	public bool levelLoaded;
	
	public void Awake()
	{
		Application.runInBackground = true;

		//placed player in, will always be destroyed so it doesn't matter that it's never dragged
		if(FindObjectOfType<PlayerScript>() == null)
		{
			Instantiate(Resources.Load("Player"), Vector3.down * 20, Quaternion.Euler(0,0,0));
		}
		
		//so the player registers the level start 
		PlayerScript player = FindObjectOfType<PlayerScript>();
		player.inputAllowed = false;
		FindObjectOfType<CameraFollow>().target = player.gameObject;
	}

	IEnumerator Start () {
		levelLoaded = false;
		GameObject environment = new GameObject("Environment");
		GameObject drawClawMinimizer = new GameObject("DrawClawMinimizer"); //organizational purposes, it's like an environment that the child can't drag out of
		drawClawMinimizer.transform.parent = environment.transform;

		levelManager = FindObjectOfType<LevelManager>();
		roomAmount += 1; //one extra so I can store the starting room in there
		
		rectangles = new Rect[roomAmount];
		rooms = new GameObject[roomAmount];
		Vector2 startingRoomSize = new Vector2(8,6); //Need the starting room size to know where to begin
		for (int loop = 0; loop < rectangles.Length; loop++) 
		{
			//decides what size it should be
			int dragonRoomSize = 12;
			// The second-to-last slot is always the boss room (fixed 12x12) and the last slot the
			// starting room, so dragonRoomNumber and startingRoomNumber below index the same
			// rooms.
			if(loop == rectangles.Length - 2)
			{
				rectangles[loop].width = dragonRoomSize;
				rectangles[loop].height = dragonRoomSize;
			}
			else if(loop == rectangles.Length - 1)
			{
				rectangles[loop].width = startingRoomSize.x;
				rectangles[loop].height = startingRoomSize.y;
			}
			else
			{
				// Random.Range with ints excludes the upper bound, so widths run from roomMinSize
				// to roomMaxSize - 1; e.g. 4 and 9 give sizes 4 through 8.
				rectangles[loop].width = Random.Range(roomMinSize, roomMaxSize);
				rectangles[loop].height = Random.Range(roomMinSize, roomMaxSize);
			}
		}
		Debug.Log("ROOMS CREATED");

		// roomAmount was already incremented above, so these indexes match the last two rectangles
		// sized in the previous loop.
		int startingRoomNumber = roomAmount - 1;
		int dragonRoomNumber = roomAmount - 2;
		//cycles through rectangles and tiles them with hallways and walls
		for (int loop = 0; loop < rectangles.Length; loop++) 
		{
			rooms[loop] = new GameObject("Room " + loop);
			rooms[loop].transform.parent = drawClawMinimizer.transform;
			for(int y = 0; y < rectangles[loop].height; y++)
			{
				for(int x = 0; x < rectangles[loop].width; x++)
				{
					GameObject g = Instantiate(dungeonTiles[Random.Range(0, dungeonTiles.Count)]) as GameObject;
					g.transform.parent = rooms[loop].transform;
					g.transform.localPosition = new Vector3(x,0,y);
					// Every border tile also gets a wall, offset by half a unit so the wall sits
					// on the tile's edge rather than its center.
					if(x == 0 || x == (rectangles[loop].width - 1) || y == 0 || y == (rectangles[loop].height - 1))
					{
						g = Instantiate(dungeonWalls[Random.Range(0, dungeonWalls.Count)]) as GameObject;
						g.transform.parent = rooms[loop].transform;
						g.transform.localPosition = new Vector3(x + 0.5f ,0, y + 0.5f);
						g.transform.eulerAngles = Vector3.zero;
						// Corner tiles need two walls, one for each side they touch, so a second
						// wall is added at x == 0 and x == width - 1 when y is also on the edge.
						if(x == 0)
						{
							g.transform.eulerAngles = new Vector3(0,90,0);
							if(y == 0 || y == (rectangles[loop].height - 1))
							{
								GameObject newG = Instantiate(dungeonWalls[Random.Range(0, dungeonWalls.Count)]) as GameObject;
								newG.transform.parent = rooms[loop].transform;
								newG.transform.localPosition = new Vector3(x + 0.5f ,0, y + 0.5f);
								newG.transform.eulerAngles = Vector3.zero;
								
								if(y == (rectangles[loop].height - 1))
								{
									newG.transform.eulerAngles = new Vector3(0,180,0);
								}
							}
						}
						else if(x == (rectangles[loop].width - 1))
						{
							g.transform.eulerAngles = new Vector3(0,-90,0);
							if(y == 0 || y == (rectangles[loop].height - 1))
							{
								GameObject newG = Instantiate(dungeonWalls[Random.Range(0, dungeonWalls.Count)]) as GameObject;
								newG.transform.parent = rooms[loop].transform;
								newG.transform.localPosition = new Vector3(x + 0.5f ,0, y + 0.5f);
								newG.transform.eulerAngles = Vector3.zero;
								
								if(y == (rectangles[loop].height - 1))
								{
									newG.transform.eulerAngles = new Vector3(0,180,0);
								}
							}
						}	
						else if(y == 0)
						{
							g.transform.eulerAngles = new Vector3(0,0,0);
						}
						else if(y == (rectangles[loop].height - 1))
						{
							g.transform.eulerAngles = new Vector3(0,180,0);
						}
					}
				}
			}
		}
		Debug.Log("ROOMS TILED");

		//vector that has it so that the rooms are pushed by the center of the space to the starting room, so it's all sort of in a cluster
		for (int loop = 0; loop < rectangles.Length; loop++) 
		{
			//starting room will never be moved because it's the last one
			if(loop == startingRoomNumber)
				continue;
			
			Vector2 pushDirection = Vector2.zero;
			// Rooms are pushed away from the next room in the array; loop + 1 is always valid
			// because the last index is skipped above.
			pushDirection = rectangles[loop + 1].center - rectangles[loop].center; //direction towards the next room
			// The boss room's neighbour is the starting room, so it gets a random direction
			// instead of heading the same way every level.
			if(loop == dragonRoomNumber)
			{
				pushDirection = new Vector2(Random.Range(-5,6), Random.Range(-5,6));
			}
			pushDirection = pushDirection.normalized; //gets strictly direction
			// Normalizing a zero vector stays zero, which would make the push loop below spin
			// without moving the room, so a fallback direction is used.
			if(pushDirection == Vector2.zero)
			{
				pushDirection = Vector2.right;
			}

			//if there remains a collision, it'll keep pushing it until it isn't, but always within 100 loops
			int pressureCheck = 0;
			// Each push moves 5 units; after 100 pushes the room is left where it is even if it
			// still overlaps.
			while(RoomCollisionCheck(loop) && pressureCheck < 100)
			{
				Vector2 roomPosition = new Vector2(rectangles[loop].x, rectangles[loop].y);
				roomPosition += pushDirection * 5; //for the inefficient method, push them a full 5 or it takes forever

				rectangles[loop].x = roomPosition.x;
				rectangles[loop].y = roomPosition.y;
				pressureCheck += 1;
			}

			// Room positions are rounded to whole units so tiles line up on the grid that hallways
			// and the wall pass walk over.
			rooms[loop].transform.position = new Vector3(Mathf.RoundToInt(rectangles[loop].x),0,Mathf.RoundToInt(rectangles[loop].y));
		}
		Debug.Log("ROOMS SPREAD");

		//first triangle in the list is the super triangle, 600x600 means everything has to be within 200
		Triangle triangle = new Triangle();
		// Super triangle every room center must fall inside; centers further out than it are never
		// triangulated.
		triangle.points[0] = new Vector2(0,300);
		triangle.points[1] = new Vector2(-300,-300);
		triangle.points[2] = new Vector2(300,-300);
		for (int loop = 0; loop < triangle.roomNumber.Length; loop++) 
		{
			// 1000 marks a super-triangle corner; edges touching such a corner are skipped when
			// drawing and when building connections.
			triangle.roomNumber[loop] = 1000; //1000 basically means there is no room number, this is just initialized so it doesn't have what it needs
		}
		roomTriangles.Add(triangle);

		//puts center of each room into a triangle
		for (int loop = 0; loop < rectangles.Length; loop++) 
		{
			//down through 
			for(int containingLoop = roomTriangles.Count - 1; containingLoop >= 0; containingLoop --)
			{
				if(roomTriangles[containingLoop].Contains(rectangles[loop].center))
				{
					triangle = new Triangle();
					triangle.points[0] = rectangles[loop].center;
					triangle.roomNumber[0] = loop;
					
					triangle.points[1] = roomTriangles[containingLoop].points[0];
					triangle.roomNumber[1] = roomTriangles[containingLoop].roomNumber[0];
					
					triangle.points[2] = roomTriangles[containingLoop].points[1];
					triangle.roomNumber[2] = roomTriangles[containingLoop].roomNumber[1];
					
					roomTriangles.Add(triangle);
					
					triangle = new Triangle();
					triangle.points[0] = rectangles[loop].center;
					triangle.roomNumber[0] = loop;
					
					triangle.points[1] = roomTriangles[containingLoop].points[1];
					triangle.roomNumber[1] = roomTriangles[containingLoop].roomNumber[1];
					
					triangle.points[2] = roomTriangles[containingLoop].points[2];
					triangle.roomNumber[2] = roomTriangles[containingLoop].roomNumber[2];

					roomTriangles.Add(triangle);
					
					triangle = new Triangle();
					triangle.points[0] = rectangles[loop].center;
					triangle.roomNumber[0] = loop;
					
					triangle.points[1] = roomTriangles[containingLoop].points[2];
					triangle.roomNumber[1] = roomTriangles[containingLoop].roomNumber[2];
					
					triangle.points[2] = roomTriangles[containingLoop].points[0];
					triangle.roomNumber[2] = roomTriangles[containingLoop].roomNumber[0];
					
					roomTriangles.Add(triangle);
					
					// The containing triangle is removed only after its three corners have been
					// copied into the new triangles.
					roomTriangles.Remove(roomTriangles[containingLoop]);
					break;
				}
			}
		}
		Debug.Log("ROOMS TRIANGULATED");



		//if the 2 numbers with the angle formed by the combination of the 2 triangles points are greater than 180, flip them. 

		/*          6              -----46----			
       			 /|\			  / \     /
       			/ | \             /   \   /
      4 __5__ / 3  \           4      /  
       |  |  /      \           \   /
       | 2 |/    1   \           \ /
      12 1 10---------8_        1 -----8
    		\       /| 9 /        /|\  / \ |
     		 \  0  | |/         / | \/   \|
			  \   /|/         /  |/ \---|  
			   \ / /         /  /  9  5  2
				7 /01 3      10 0  __3__/
				 \| /        \| /  /     \
				  11/         \ /   0   1             
				--5-- 	      7--2_____/
				
				ORIGINAL		INVERTED
		 */

		bool finished = false;
		// Edge-flip pass: whenever two triangles share an edge and the two opposite angles sum to
		// more than 180 degrees, the shared edge is swapped for the one joining the opposite
		// corners, and the scan restarts.
		while(!finished)
		{
			finished = true;
			for (int triangle1 = 0; triangle1 < roomTriangles.Count; triangle1++) 
			{
				for (int triangle2 = 0; triangle2 < roomTriangles.Count; triangle2++) 
				{
					if(roomTriangles[triangle1] == roomTriangles[triangle2])
						continue;
					
					Vector2[] connections;
					Vector2[] nonConnections;
					int[] connectionsRooms;
					int[] nonConnectionsRooms;
					if(roomTriangles[triangle1].ConnectsTo(roomTriangles[triangle2], out connections, out nonConnections, out connectionsRooms, out nonConnectionsRooms) && (GetAngle(connections[0], nonConnections[0], connections[1]) + GetAngle(connections[0], nonConnections[1], connections[1])) > 180)
					{
						roomTriangles.Remove(roomTriangles[triangle1]);
						// After removing triangle1 the list shifts, so triangle2 - 1 is used on
						// the assumption that triangle2 came after triangle1.
						roomTriangles.Remove(roomTriangles[triangle2 - 1]); //doesn't matter because the loop is ending here, and it'll start over

						triangle = new Triangle();
						triangle.points[0] = connections[0];
						triangle.roomNumber[0] = connectionsRooms[0];
						
						triangle.points[1] = nonConnections[0];
						triangle.roomNumber[1] = nonConnectionsRooms[0];
						
						triangle.points[2] = nonConnections[1];
						triangle.roomNumber[2] = nonConnectionsRooms[1];
						
						roomTriangles.Add(triangle);

						triangle = new Triangle();
						triangle.points[0] = connections[1];
						triangle.roomNumber[0] = connectionsRooms[1];
						
						triangle.points[1] = nonConnections[0];
						triangle.roomNumber[1] = nonConnectionsRooms[0];
						
						triangle.points[2] = nonConnections[1];
						triangle.roomNumber[2] = nonConnectionsRooms[1];
						
						roomTriangles.Add(triangle);

						//when this happens, everything needs to restart
						triangle1 = roomTriangles.Count; 
						triangle2 = roomTriangles.Count; 
						finished = false;
						break;
					}
				}
			}
		}
		
		//so it doesn't draw them all automatically and completed seemed to occurr next frame
		if(showTriangles)
		{
			foreach (Triangle t in roomTriangles)
			{
				if(t.roomNumber[0] != 1000 && t.roomNumber[2] != 1000) //invalid connection
					Debug.DrawLine(new Vector3(t.points[0].x, 0.5f, t.points[0].y), new Vector3(t.points[2].x, 0.5f, t.points[2].y), Color.red);
				for(int loop = 1; loop < t.points.Length; loop ++)
				{
					if(t.roomNumber[loop] != 1000 && t.roomNumber[loop -1] != 1000)//invalid connection
						Debug.DrawLine(new Vector3(t.points[loop].x, 0.5f, t.points[loop].y), new Vector3(t.points[loop - 1].x, 0.5f, t.points[loop - 1].y), Color.red);
				}
			}
			Debug.LogError("DELAUNARY TRIANGULATION COMPLETED");
			// Both yields let the debug lines stay visible before generation moves on.
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(1);
		}
		else
		{
			Debug.Log("DELAUNARY TRIANGULATION COMPLETED");
		}

		//adding all connections to the list of possible connections
		bool[] roomConnected = new bool[roomAmount];
		for(int triLoop = 0; triLoop < roomTriangles.Count; triLoop++)
		{
			for(int loop = 0; loop < roomTriangles[triLoop].points.Length; loop++)
			{
				int room1 = 0;
				int room2 = 0;
				// Edge 0 joins corner 0 and corner 2, edges 1 and 2 join each corner with the
				// previous one, so all three sides are visited.
				if(loop == 0)
				{
					room1 = 0;
					room2 = 2;
				}
				else
				{
					room1 = loop;
					room2 = loop - 1;
				}

				if(roomTriangles[triLoop].roomNumber[room1] == 1000 || roomTriangles[triLoop].roomNumber[room2] == 1000)
					continue;
				
				bool alreadyExists = false;
				foreach(Connection c in roomConnections)
				{
					// Connections are undirected, so A-B and B-A count as the same and only one is
					// kept.
					if(c.Contains(roomTriangles[triLoop].roomNumber[room1]) && c.Contains(roomTriangles[triLoop].roomNumber[room2]))
					{
						alreadyExists = true;
						break;
					}
				}
				if(alreadyExists)
					continue;
				
				Connection roomConnection = new Connection();
				roomConnection.roomCenter[0] = roomTriangles[triLoop].points[room1];
				roomConnection.rooms[0] = roomTriangles[triLoop].roomNumber[room1];
				roomConnection.roomCenter[1] = roomTriangles[triLoop].points[room2];
				roomConnection.rooms[1] = roomTriangles[triLoop].roomNumber[room2];
				roomConnections.Add(roomConnection);
			}
		}

		roomConnected[roomConnections[0].rooms[0]] = true;
		roomConnected[roomConnections[0].rooms[1]] = true;
		minimumSpanningTree.Add(roomConnections[0]);

		//just makes sure it wont' loop forever
		int resetTest = 100;
		// Prim-style growth: each pass adds the shortest connection with exactly one end already
		// connected.
		while(!NoRoomsLeftToConnect(roomConnected))
		{
			// After 100 passes without finishing, the scene is reloaded to generate a fresh level.
			if(resetTest <= 0)
			{
				foreach (Connection c in minimumSpanningTree)
				{
					Debug.DrawLine(new Vector3(c.roomCenter[0].x, 0.5f, c.roomCenter[0].y), new Vector3(c.roomCenter[1].x, 0.5f, c.roomCenter[1].y), Color.green);
				}
				yield return new WaitForEndOfFrame();
				yield return new WaitForSeconds(1);
				Application.LoadLevel(Application.loadedLevelName);
			}
			resetTest--;
			// Yielding each pass spreads the work across frames.
			yield return new WaitForEndOfFrame();
			float shortestDistance = Mathf.Infinity;
			Connection connection = null; //definitely need a reset here for the not found path bug
			foreach (Connection c in roomConnections)
			{
				if((roomConnected[c.rooms[0]] == true && roomConnected[c.rooms[1]] == false) || (roomConnected[c.rooms[1]] == true && roomConnected[c.rooms[0]] == false))
				{
					if(c.Distance() < shortestDistance)
					{
						connection = c;
						shortestDistance = c.Distance();
					}
				}
			}
			if(connection != null)
			{
				roomConnected[connection.rooms[0]] = true;
				roomConnected[connection.rooms[1]] = true;
				minimumSpanningTree.Add(connection);
			}
			connection = null; //the actual reset King
			shortestDistance = Mathf.Infinity;
		}
		
		//adding more connections that aren't in the minimum spanning tree so it isn't a bunch of only branches
		int addAmount = Mathf.RoundToInt((roomConnections.Count - minimumSpanningTree.Count) * addedPathsPercent);
		List<Connection> addedSpanningTree = new List<Connection>();
		while(addAmount > 0)
		{
			yield return new WaitForEndOfFrame();
			bool alreadyInUse = false;
			// Picks the first connection not yet used in either list, so added paths follow list
			// order rather than being random.
			foreach (Connection c in roomConnections)
			{
				alreadyInUse = false;
				foreach(Connection mSpan in minimumSpanningTree)
				{
					if(mSpan == c) //make sure it's not within the minimum spanning tree
					{
						alreadyInUse = true;
						break;
					}
				}
				if(!alreadyInUse)
				{
					foreach(Connection addedSpan in addedSpanningTree)
					{
						if(addedSpan == c) //make sure it's not already added to the added spanning tree
						{
							alreadyInUse = true;
							break;
						}
					}
					if(alreadyInUse)
						continue;
					
					addedSpanningTree.Add(c);
					addAmount--;
					break;
				}
			}
		}

		//show the paths
		if(showPaths)
		{
			foreach (Connection c in minimumSpanningTree)
			{
				Debug.DrawLine(new Vector3(c.roomCenter[0].x, 0.5f, c.roomCenter[0].y), new Vector3(c.roomCenter[1].x, 0.5f, c.roomCenter[1].y), Color.green);
			}
			foreach (Connection c in addedSpanningTree)
			{
				Debug.DrawLine(new Vector3(c.roomCenter[0].x, 0.5f, c.roomCenter[0].y), new Vector3(c.roomCenter[1].x, 0.5f, c.roomCenter[1].y), Color.blue);
			}
			Debug.LogError("SPANNING TREE CREATED");
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(1);
		}
		else
		{
			Debug.Log("SPANNING TREE CREATED");
		}
		
		//places player and initializes them
		Vector3 playerPlacementPoint = new Vector3(rectangles[rectangles.Length - 1].center.x, 0.1f, rectangles[rectangles.Length - 1].center.y);
		Debug.Log("PLAYER PLACED");
		
		//combining rooms together
		roomConnections = new List<Connection>();
		roomConnections.AddRange(minimumSpanningTree);
		roomConnections.AddRange(addedSpanningTree);

		//instantiates builder for building hallways
		GameObject hallBuilder = new GameObject("HallBuilder");

		// Builders and checkers are children of hallBuilder, so they move and turn with it; two of
		// each cover the two-tile hallway width.
		GameObject[] tileBuilder = new GameObject[2];
		GameObject[] tileCheckerTop = new GameObject[2];
		GameObject[] tileCheckerBot = new GameObject[2];
		GameObject[] doorCheckerBack = new GameObject[2];
		GameObject[] doorCheckerFront = new GameObject[2];
		
		GameObject[] forwardCheckers = new GameObject[4];

		//what creates the hallways
		GameObject doorBuilder = new GameObject("DoorBuilder");
		doorBuilder.transform.parent = hallBuilder.transform;
		doorBuilder.transform.localPosition = hallBuilder.transform.position + Vector3.left;
		for(int loop = 0; loop < tileBuilder.Length; loop ++)
		{
			tileBuilder[loop] = new GameObject("TileBuilder");
			tileBuilder[loop].transform.parent = hallBuilder.transform;
			tileBuilder[loop].transform.localPosition = new Vector3(-1 + loop, 0,0);

			tileCheckerTop[loop] = new GameObject("TileBuilderTop");
			tileCheckerTop[loop].transform.parent = hallBuilder.transform;
			tileCheckerTop[loop].transform.localPosition = new Vector3(-0.5f + loop, 0.5f,0.5f);

			tileCheckerBot[loop] = new GameObject("TileBuilderBottom");
			tileCheckerBot[loop].transform.parent = hallBuilder.transform;
			tileCheckerBot[loop].transform.localPosition = new Vector3(-0.5f + loop, -0.5f,0.5f);

			doorCheckerBack[loop] = new GameObject("DoorCheckerBack");
			doorCheckerBack[loop].transform.parent = hallBuilder.transform;
			doorCheckerBack[loop].transform.localPosition = new Vector3(-0.5f + loop, 0.5f, 0.5f);

			doorCheckerFront[loop] = new GameObject("DoorCheckerFront");
			doorCheckerFront[loop].transform.parent = hallBuilder.transform;
			doorCheckerFront[loop].transform.localPosition = new Vector3(-0.5f + loop, 0.5f , -0.5f);
		}
		for(int loop = 0; loop < forwardCheckers.Length; loop++)
		{
			forwardCheckers[loop] = new GameObject("FoorwardDoorChecker" + loop);
			forwardCheckers[loop].transform.parent = hallBuilder.transform;
			// Forward checkers sit one and a half units ahead, used to see whether existing floor
			// lies in front before stepping.
			forwardCheckers[loop].transform.localPosition = new Vector3(-1.5f + loop, 0.5f, 1.5f);
		}
		
		//hallway placement
		GameObject hallways = new GameObject("Hallways");
		hallways.transform.parent = environment.transform;
		foreach(Connection c in roomConnections)
		{
			yield return new WaitForEndOfFrame();
			float xDistance = c.roomCenter[0].x - c.roomCenter[1].x;
			float yDistance = c.roomCenter[0].y - c.roomCenter[1].y;

			Vector3[] direction = new Vector3[2];
			int[] moveDistance = new int[2];
			// The longer axis is walked first, then the shorter one, giving an L-shaped hallway
			// from roomCenter[1] toward roomCenter[0].
			if(Mathf.Abs(yDistance) > Mathf.Abs(xDistance)) //longer along the y axis
			{
				if(yDistance > 0)
				{
					direction[0] = Vector3.forward;
				}
				else
				{
					direction[0] = Vector3.back;
				}
				moveDistance[0] = Mathf.RoundToInt(Mathf.Abs(yDistance));

				if(xDistance > 0)
				{
					direction[1] = Vector3.right;
				}
				else
				{
					direction[1] = Vector3.left;
				}
				moveDistance[1] = Mathf.RoundToInt(Mathf.Abs(xDistance));
			}
			else
			{
				if(xDistance > 0)
				{
					direction[0] = Vector3.right;
				}
				else
				{
					direction[0] = Vector3.left;
				}
				moveDistance[0] = Mathf.RoundToInt(Mathf.Abs(xDistance));

				if(yDistance > 0)
				{
					direction[1] = Vector3.forward;
				}
				else
				{
					direction[1] = Vector3.back;
				}
				moveDistance[1] = Mathf.RoundToInt(Mathf.Abs(yDistance));
			}
			
			hallBuilder.transform.position = new Vector3(Mathf.RoundToInt(c.roomCenter[1].x), 0, Mathf.RoundToInt(c.roomCenter[1].y));
			for(int directionLoop = 0; directionLoop < direction.Length; directionLoop ++)
			{
				hallBuilder.transform.LookAt(hallBuilder.transform.position + direction[directionLoop]);
				
				for(int loop = 0; loop < moveDistance[directionLoop]; loop ++)
				{
					//beginning checks to make sure the building don't check too far away on a corner
					if(Physics.Linecast(forwardCheckers[1].transform.position, forwardCheckers[2].transform.position, environmentLayer))
					{
						if(!Physics.Linecast(forwardCheckers[0].transform.position, forwardCheckers[1].transform.position, environmentLayer))
						{
							hallBuilder.transform.Translate(Vector3.left + Vector3.back, Space.Self);
						}
						else if(!Physics.Linecast(forwardCheckers[2].transform.position, forwardCheckers[3].transform.position, environmentLayer))
						{
							hallBuilder.transform.Translate(Vector3.right + Vector3.back, Space.Self);
						}
					}
					else
					{
						hallBuilder.transform.Translate(Vector3.forward);
					}
					// Both door lines hitting means the hallway is crossing a room wall, so the
					// walls there are removed and a door is placed.
					if(Physics.Linecast(doorCheckerBack[0].transform.position, doorCheckerFront[0].transform.position, environmentLayer) && Physics.Linecast(doorCheckerBack[1].transform.position, doorCheckerFront[1].transform.position, environmentLayer))
					{
						RaycastHit hitInfo;
						//while there remains a tile, destroy it and yield return
						while(Physics.Linecast(doorCheckerBack[0].transform.position, doorCheckerFront[0].transform.position, out hitInfo, environmentLayer)
						      || Physics.Linecast(doorCheckerBack[1].transform.position, doorCheckerFront[1].transform.position, out hitInfo, environmentLayer))
						{
							// Destroy takes effect at the end of the frame, so the loop waits a
							// frame before casting again or it would hit the same wall forever.
							yield return new WaitForEndOfFrame();
							for(int doorCheckerLoop = 0; doorCheckerLoop < doorCheckerBack.Length; doorCheckerLoop++)
							{
								if(Physics.Linecast(doorCheckerBack[doorCheckerLoop].transform.position, doorCheckerFront[doorCheckerLoop].transform.position, out hitInfo, environmentLayer))
								{
									Destroy(hitInfo.collider.gameObject);
								}
							}
						}
						GameObject door = Instantiate(dungeonDoors[Random.Range(0, dungeonDoors.Count)]) as GameObject;
						door.transform.position = doorBuilder.transform.position;
						door.transform.rotation = doorBuilder.transform.rotation;
						door.transform.parent = hallways.transform;
					}
					for(int tileBuilderLoop = 0; tileBuilderLoop < tileBuilder.Length; tileBuilderLoop++)
					{
						// A tile is only placed where no floor already exists, so hallways never
						// stack tiles on rooms or earlier hallways.
						if(!Physics.Linecast(tileCheckerTop[tileBuilderLoop].transform.position, tileCheckerBot[tileBuilderLoop].transform.position, environmentLayer))
						{
							GameObject tile = Instantiate(dungeonTiles[Random.Range(0, dungeonTiles.Count)]) as GameObject;
							tile.transform.position = tileBuilder[tileBuilderLoop].transform.position;
							tile.transform.rotation = tileBuilder[tileBuilderLoop].transform.rotation;
							tile.transform.parent = hallways.transform;
						}
					}
				}
			}
		}
		// Rotation is reset so the wall checkers below map to fixed world directions.
		hallBuilder.transform.eulerAngles = Vector3.zero;
		
		//sets up checkers on all sides of a tile to determine whether the current tile being created needs a wall
		GameObject forwardTop = new GameObject("forwardTop");
		forwardTop.transform.parent = hallBuilder.transform;
		forwardTop.transform.localPosition = new Vector3(0,0.5f,1);
		GameObject forwardBottom = new GameObject("forwardBottom");
		forwardBottom.transform.parent = hallBuilder.transform;
		forwardBottom.transform.localPosition = new Vector3(0,-0.5f,1);
		GameObject backTop = new GameObject("backTop");
		backTop.transform.parent = hallBuilder.transform;
		backTop.transform.localPosition = new Vector3(0,0.5f,-1);
		GameObject backBottom = new GameObject("backBottom");
		backBottom.transform.parent = hallBuilder.transform;
		backBottom.transform.localPosition = new Vector3(0,-0.5f,-1);
		GameObject rightTop = new GameObject("rightTop");
		rightTop.transform.parent = hallBuilder.transform;
		rightTop.transform.localPosition = new Vector3(1,0.5f,0);
		GameObject rightBottom = new GameObject("rightBottom");
		rightBottom.transform.parent = hallBuilder.transform;
		rightBottom.transform.localPosition = new Vector3(1,-0.5f,0);
		GameObject leftTop = new GameObject("leftTop");
		leftTop.transform.parent = hallBuilder.transform;
		leftTop.transform.localPosition = new Vector3(-1,0.5f,0);
		GameObject leftBottom = new GameObject("leftBottom");
		leftBottom.transform.parent = hallBuilder.transform;
		leftBottom.transform.localPosition = new Vector3(-1,-0.5f,0);

		GameObject centerTop = new GameObject("centerTop");
		centerTop.transform.parent = hallBuilder.transform;
		centerTop.transform.localPosition = new Vector3(0,0.5f,0);
		GameObject centerBottom = new GameObject("centerBottom");
		centerBottom.transform.parent = hallBuilder.transform;
		centerBottom.transform.localPosition = new Vector3(0,-0.5f,0);

		//for setting the cycle through 
		float xBottom = Mathf.Infinity;
		float xTop = Mathf.NegativeInfinity;
		float yBottom = Mathf.Infinity;
		float yTop = Mathf.NegativeInfinity;
		foreach(Rect r in rectangles)
		{
			if(r.center.x < xBottom)
			{
				xBottom = Mathf.RoundToInt(r.center.x);
			}
			if(r.center.x > xTop)
			{
				xTop = Mathf.RoundToInt(r.center.x);
			}
			if(r.center.y < yBottom)
			{
				yBottom = Mathf.RoundToInt(r.center.y);
			}
			if(r.center.y > yTop)
			{
				yTop = Mathf.RoundToInt(r.center.y);
			}
		}

		yield return new WaitForSeconds(1);

		//cycles through, places checkers, and if there is a tile, it checks all directions for missing tiles to make the wall
		for(float y = yBottom - 5; y <= yTop + 5; y++)
		{
			yield return new WaitForEndOfFrame();
			for(float x = xBottom - 5; x <= xTop + 5; x++)
			{
				hallBuilder.transform.position = new Vector3(x + 0.5f, 0, y + 0.5f);
				// Only cells with floor get walls; a wall goes on each side where the neighbouring
				// cell has no floor and no wall already blocks the way.
				if(Physics.Linecast(centerTop.transform.position, centerBottom.transform.position, environmentLayer))
				{
					//if your forward top isn's linecasting and your center top isn't
					if(!Physics.Linecast(forwardTop.transform.position, forwardBottom.transform.position, environmentLayer) &&
					   !Physics.Linecast(forwardTop.transform.position, centerTop.transform.position, environmentLayer))
					{
						GameObject g = Instantiate(dungeonWalls[Random.Range(0, dungeonWalls.Count)]) as GameObject;
						g.transform.position = hallBuilder.transform.position;
						g.transform.eulerAngles = new Vector3(0,180,0);
						g.transform.parent = hallways.transform;
					}
					if(!Physics.Linecast(backTop.transform.position, backBottom.transform.position, environmentLayer) &&
					   !Physics.Linecast(backTop.transform.position, centerTop.transform.position, environmentLayer))
					{
						GameObject g = Instantiate(dungeonWalls[Random.Range(0, dungeonWalls.Count)]) as GameObject;
						g.transform.position = hallBuilder.transform.position;
						g.transform.eulerAngles = new Vector3(0,0,0);
						g.transform.parent = hallways.transform;
					}
					if(!Physics.Linecast(rightTop.transform.position, rightBottom.transform.position, environmentLayer) &&
					   !Physics.Linecast(rightTop.transform.position, centerTop.transform.position, environmentLayer))
					{
						GameObject g = Instantiate(dungeonWalls[Random.Range(0, dungeonWalls.Count)]) as GameObject;
						g.transform.position = hallBuilder.transform.position;
						g.transform.eulerAngles = new Vector3(0,-90,0);
						g.transform.parent = hallways.transform;
					}
					if(!Physics.Linecast(leftTop.transform.position, leftBottom.transform.position, environmentLayer) && 
					   !Physics.Linecast(leftTop.transform.position, centerTop.transform.position, environmentLayer))
					{
						GameObject g = Instantiate(dungeonWalls[Random.Range(0, dungeonWalls.Count)]) as GameObject;
						g.transform.position = hallBuilder.transform.position;
						g.transform.eulerAngles = new Vector3(0,90,0);
						g.transform.parent = hallways.transform;
					}
				}
			}
		}
		Destroy (hallBuilder);
		Debug.Log("HALLWAYS CREATED");

		//works same as wall creation but now puts a light against every wall. 
		GameObject lights = new GameObject("Lights");
		lights.transform.parent = environment.transform;
		// Casts 41 diagonal lines across a 400-unit area; every wall hit along a line gets a
		// light, and the cast restarts just past the hit.
		for(float loop = 0; loop <= 40; loop ++)
		{
			//way up north when north is forwards
			Vector3 startPoint = new Vector3(-200 + loop * 5, 0.5f, 200);
			//way south so it ends up coming across the center when north is forwards
			Vector3 endPoint = new Vector3(startPoint.x + 200, 0.5f, -200);
			RaycastHit hitInfo = new RaycastHit(); //always need to set it to something
			while(Physics.Linecast(startPoint, endPoint, out hitInfo, environmentLayer))
			{
				// Moving the start one unit past the hit along the line's direction stops the same
				// collider being hit again.
				startPoint = new Vector3(hitInfo.point.x + 1, 0.5f, hitInfo.point.z - 1); //makes sure it doesn't keep hitting on the same location
				GameObject g = Instantiate(dungeonWallLights[Random.Range(0, dungeonWallLights.Count)]) as GameObject;
				g.transform.position = hitInfo.collider.transform.position;
				g.transform.eulerAngles = hitInfo.transform.eulerAngles;
				g.transform.parent = lights.transform;
			}
		}

		Debug.Log("LIGHTS INSERTED");
		yield return new WaitForSeconds(1);

		//creates first area so when the player respawns, it doesn't go crazy over kill counts
		GameObject startingCollider = new GameObject("StartingCollider");
		BoxCollider startingBoxCollider = startingCollider.AddComponent<BoxCollider>();
		startingBoxCollider.isTrigger = true;
		startingBoxCollider.size = new Vector3(startingRoomSize.x, 3, startingRoomSize.y);
		// The trigger covers the starting room area measured from the origin.
		startingCollider.transform.position = new Vector3(startingRoomSize.x/2, 1, startingRoomSize.y/2);
		startingCollider.AddComponent<DangerMeterCollider>();
		
		//creates store in the room. 
		if(storeRoom)
		{
			// The store only stocks items after at least one level has been beaten.
			if(levelManager.levelsBeat != 0)
			{
				for(int loop = 0; loop < 3; loop ++)
				{
					GameObject item = Instantiate(storeItemsPrefabs[Random.Range(0, storeItemsPrefabs.Count)]) as GameObject;
					item.transform.position = new Vector3(rectangles[roomAmount - 1].center.x - 2 + (loop * 2), 0, rectangles[roomAmount - 1].center.y); 
					if(item.GetComponent<WeaponPickUp>() != null)
					{
						// Each store item's cost rises by 2 to 4 keys, since Random.Range(-1,2)
						// gives -1, 0 or 1.
						item.GetComponent<WeaponPickUp>().keyCost += (3 + Random.Range(-1,2));
					}
					else if(item.GetComponent<ArmorScript>() != null)
					{
						item.GetComponent<ArmorScript>().keyCost += (3 + Random.Range(-1,2));
					}
					else if(item.GetComponent<SpellPickUp>() != null)
					{
						item.GetComponent<SpellPickUp>().keyCost += (3 + Random.Range(-1,2));
					}
				}
			}
		}
		
		GameObject enemyHolder = new GameObject("Enemies");
		
		int startingChallengePoints = startingChallenge;
		for(int roomRectNumber = 0; roomRectNumber < rectangles.Length; roomRectNumber++)
		{
			if(roomRectNumber == startingRoomNumber || roomRectNumber == dragonRoomNumber)
				continue;

			//more enemies each time you beat the level so it doesn't suddenly become more easy
			int challengePoints = startingChallengePoints + levelManager.bonusChallengePointsPerRoom;
			// Enemies are bought until the room's points run out; RandomEnemy returns null with 0
			// points spent when nothing fits, so this loop needs an enemy costing 1 point to
			// finish.
			while(challengePoints > 0)
			{
				int spentPoints;
				GameObject g = Instantiate(RandomEnemy(challengePoints, out spentPoints)) as GameObject;
				// The inset of 1 keeps enemies off the wall tiles along the room border.
				g.transform.position = new Vector3(Random.Range(rectangles[roomRectNumber].xMin + 1, rectangles[roomRectNumber].xMax - 1), 0.5f, Random.Range(rectangles[roomRectNumber].yMin + 1, rectangles[roomRectNumber].yMax - 1));
				challengePoints -= spentPoints;
				g.transform.parent = enemyHolder.transform;
			}
		}
		
		//puts dragon in
		Vector3 dragonPos = new Vector3(rectangles[dragonRoomNumber].center.x, 0, rectangles[dragonRoomNumber].center.y);
		if(dragon != null)
		{
			Instantiate(dragon, dragonPos, Quaternion.Euler(Vector3.zero));
		}

		Debug.Log("ENEMIES PLACED");
		yield return new WaitForSeconds(1);
		int finalRoom = 0;
		if(trapDoor != null)
		{
			//places trapdoor in the farthest side from the starting room
			float longestDistance = 0;
			// Picks the room farthest from the starting room by straight-line distance, skipping
			// the boss room; the starting room itself measures 0 and is never chosen.
			for(int loop = 0; loop < rectangles.Length; loop ++)
			{
				if(loop == dragonRoomNumber)
					continue;

				float distance = Vector2.Distance(rectangles[loop].center, rectangles[rectangles.Length - 1].center);
				if(distance > longestDistance)
				{
					finalRoom = loop;
					longestDistance = distance;
				}
			}
			RaycastHit rayCastHit;
			//finds what part of the collider it's ablet o pierce when it comes through the middle of the room
			Physics.Linecast(new Vector3(rectangles[finalRoom].center.x, 0.1f, rectangles[finalRoom].center.y),
			                 new Vector3(rectangles[finalRoom].center.x, -0.1f, rectangles[finalRoom].center.y), out rayCastHit, environmentLayer);
			GameObject trapDoorGameObject = Instantiate(trapDoor) as GameObject;
			trapDoorGameObject.transform.position = rayCastHit.transform.position;

			// The floor tile under the trapdoor is removed at once so it doesn't block the
			// opening.
			DestroyImmediate(rayCastHit.collider.gameObject);
		}
		GameObject chestHolder = new GameObject("Chests");
		//places chests in the farthest rooms from the finalRoom
		float totalDistance = 0;
		List<float> largestDistances = new List<float>(); //the values
		List<int> largestDistancesRoom = new List<int>(); //indexes in the rectangles
		// Keeps the chestAmount rooms with the largest summed distance to both the exit room and
		// the starting room, replacing the smallest kept value when a larger one appears.
		for(int roomNumber = 0; roomNumber < roomAmount; roomNumber ++)
		{
			if(roomNumber == dragonRoomNumber)
				continue;
			
			totalDistance = Vector3.Distance(rectangles[finalRoom].center, rectangles[roomNumber].center);
			totalDistance += Vector3.Distance(rectangles[roomNumber].center, rectangles[startingRoomNumber].center);
			if(largestDistancesRoom.Count < chestAmount)
			{
				largestDistances.Add(totalDistance);
				largestDistancesRoom.Add(roomNumber);
			}
			else
			{
				for(int listNumber = 0; listNumber < largestDistancesRoom.Count; listNumber ++)
				{
					if(totalDistance > largestDistances[listNumber])
					{
						float shortestDistance = Mathf.Infinity;
						int shortestDistanceRoom = 0;
						//finds the shortest distance away from the closest
						for(int listNumberloop = 0; listNumberloop < largestDistancesRoom.Count; listNumberloop++)
						{
							if(largestDistances[listNumberloop] < shortestDistance)
							{
								shortestDistance = largestDistances[listNumberloop];
								shortestDistanceRoom = largestDistancesRoom[listNumberloop];
							}
						}
						//and whatever is the closest has it removed so this room can replace it, and then the 
						//loop continues to replace whatever else is further away than the closest to it
						largestDistancesRoom.Remove(shortestDistanceRoom);
						largestDistances.Remove(shortestDistance);
						
						largestDistancesRoom.Add(roomNumber);
						largestDistances.Add(totalDistance);
						break;
					}
				}
			}
		}
		
		for(int listNumber = 0; listNumber < largestDistancesRoom.Count; listNumber ++)
		{
			Vector3 pos = new Vector3(rectangles[largestDistancesRoom[listNumber]].center.x, 0, rectangles[largestDistancesRoom[listNumber]].center.y);
			GameObject g = Instantiate(chests[Random.Range(0, chests.Count)], pos, Quaternion.Euler(Vector3.zero)) as GameObject;
			g.transform.parent = chestHolder.transform;
		}
		
		//assures cloaked figures are placed
		if(FindObjectOfType<LevelManager>() != null)
		{
			FindObjectOfType<LevelManager>().AddCloakedFigures();
		}

		yield return new WaitForSeconds(1);
		if(FindObjectOfType<PlayerScript>() != null)
		{
			// Velocity is cleared before moving the player so leftover motion from the previous
			// level does not carry over.
			Rigidbody rigidbody = FindObjectOfType<PlayerScript>().GetComponent<Rigidbody>();
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			
			FindObjectOfType<PlayerScript>().transform.position = playerPlacementPoint;
			
			FindObjectOfType<PlayerScript>().NewLevelUpdate();
			// Waits a physics step so the new position takes effect before input is allowed back.
			yield return new WaitForFixedUpdate();
		}

		levelLoaded = true;

		FindObjectOfType<PlayerScript>().inputAllowed = true;
}
	private void Update () 
	{
		
	}

	//vector collision, but checks collisions past location and future location
	private bool RoomCollisionCheck(int i)
	{
		for(int a = 0; a < rectangles.Length; a++)
		{
			if(a == i)
				continue;
			// Rect.Overlaps treats rectangles that only touch edges as not overlapping.
			if(rectangles[a].Overlaps(rectangles[i]))
			{
				return true;
			}
		}
		return false;
	}

	//simplifies drawing of rectangles
	public void DrawRectangle(Rect r)
	{
		GameObject rect = new GameObject();
		GameObject square = GameObject.CreatePrimitive(PrimitiveType.Cube);
		square.transform.parent = rect.transform;
		square.transform.localPosition = new Vector3(0.5f,0.5f,0.5f);//solves weird offset problem
		rect.transform.position = new Vector3(r.x, r.y, 0);
		rect.transform.localScale = new Vector3(r.width, r.height, 1);
	}

	//finds the angle at the second index
	private float GetAngle(Vector2 A, Vector2 B, Vector2 C)
	{
		float AB = Mathf.Sqrt(Mathf.Pow(B.x-A.x,2)+Mathf.Pow(B.y-A.y,2));     
		float BC = Mathf.Sqrt(Mathf.Pow(B.x-C.x,2)+Mathf.Pow(B.y-C.y,2)); 
		float AC = Mathf.Sqrt(Mathf.Pow(C.x-A.x,2)+Mathf.Pow(C.y-A.y,2));
		// Law of cosines for the angle at B, converted from radians to degrees.
		return Mathf.Acos((BC*BC+AB*AB-AC*AC)/(2*BC*AB)) * 57.29578f;
	}
	
	//draws all the connections of every triangle
	private void DrawPause()
	{
		for (int triangle1 = 0; triangle1 < roomTriangles.Count; triangle1++) 
		{
			Debug.DrawLine(new Vector3(roomTriangles[triangle1].points[0].x, 0.5f, roomTriangles[triangle1].points[0].y), 
			               new Vector3(roomTriangles[triangle1].points[2].x, 0.5f, roomTriangles[triangle1].points[2].y), 
			               Color.red);
			for(int loop = 1; loop < roomTriangles[triangle1].points.Length; loop ++)
			{
				Debug.DrawLine(new Vector3(roomTriangles[triangle1].points[loop].x, 0.5f, roomTriangles[triangle1].points[loop].y), 
				               new Vector3(roomTriangles[triangle1].points[loop - 1].x, 0.5f, roomTriangles[triangle1].points[loop - 1].y), 
				               Color.red);
			}
		}
		Debug.LogError("DRAWN");
	}

	//checks to make sure there aren't any rooms without connections
	private bool NoRoomsLeftToConnect(bool[] roomConnected)
	{
		foreach(bool c in roomConnected)
		{
			if(c == false)
				return false;
		}
		return true;
	}

	//finds a random enemy within the allowed number of challenge points
	private GameObject RandomEnemy(int challengePointsLeft, out int unitChallengPoints)
	{
		//starts at a random unit and cycles through the rest of the list for one that can spawn
		int startNumber = Random.Range(0, enemyUnits.Count);
		for(int loop = startNumber; loop < enemyUnits.Count; loop ++)
		{
			Unit unit = enemyUnits[loop].GetComponent<Unit>();
			if(unit.challengePoints <= challengePointsLeft)
			{
				unitChallengPoints = unit.challengePoints;
				return enemyUnits[loop];
			}
		}
		//then wraps around to the beginning of the list
		for(int loop = 0; loop <= startNumber; loop ++)
		{
			Unit unit = enemyUnits[loop].GetComponent<Unit>();
			if(unit.challengePoints <= challengePointsLeft)
			{
				unitChallengPoints = unit.challengePoints;
				return enemyUnits[loop];
			}
		}
		//no enemy fits in the points left, notify of it in the Console
		Debug.LogError("NO 1 POINT ENEMY");
		unitChallengPoints = 0;
		return null;
	}
	//used as an EVENT for buttons
	public void Restart()
	{
		StartCoroutine(RestartCoroutine());
	}

	//finds dontdestroy scripts and destroys them before loading the new level
	private IEnumerator RestartCoroutine()
	{
		yield return new WaitForEndOfFrame();
		Time.timeScale = 1;
		DontDestroy[] dontDestroyScripts = FindObjectsOfType<DontDestroy>();
		// DestroyImmediate runs before the scene loads so persistent objects don't carry into the
		// new game.
		for(int loop= dontDestroyScripts.Length - 1; loop >=0; loop --)
		{
			DestroyImmediate(dontDestroyScripts[loop].gameObject);
		}
		Application.LoadLevel(2);
	}

	//used for all my calcs with rooms
	public class Triangle
	{
		public Vector2[] points = new Vector2[3]; //connection points
		public int[] roomNumber = new int[3]; //rooms attached to the points
		
		//determines whether a point lies within the triangle created by vector2 vars
		public bool Contains(Vector2 point)
		{
			Vector2 v0 = points[2] - points[0];
			Vector2 v1 = points[1] - points[0];
			Vector2 v2 = point - points[0];
		
			float dot00 = Vector2.Dot(v0,v0);
			float dot01 = Vector2.Dot(v0,v1);
			float dot02 = Vector2.Dot(v0,v2);
			float dot11 = Vector2.Dot(v1,v1);
			float dot12 = Vector2.Dot(v1,v2);
		 
			// Barycentric test; a degenerate triangle makes the denominator zero.
			float invDenom = 1 / (dot00 * dot11 - dot01 * dot01);
			float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
			float v = (dot00 * dot12 - dot01 * dot02) * invDenom;
		 
			// Check if point is in triangle
			return (u >= 0) && (v >= 0) && (u + v < 1);
		}

		//determines if a point is part of the triangle
		public bool HasPoint(Vector2 point)
		{
			foreach(Vector2 p in points)
			{
				if(p == point)
					return true;
			}
			return false;
		}
		
		//determines connection to a triangle and gives out the two points that are connected and the two that aren't and the rooms for each of them. 
		public bool ConnectsTo(Triangle t, out Vector2[] connectedPoints, out Vector2[] notConnectedPoints, out int[] connectedPointsRooms, out int[] notConnectedPointRooms)
		{
			connectedPoints = new Vector2[2];
			notConnectedPoints = new Vector2[2];
			connectedPointsRooms = new int[2];
			notConnectedPointRooms = new int[2];
			int connectedPointsInsertLocation = 0;
			int notConnectedPointsInsertLocation = 0;
			
			for (int loop = 0; loop < points.Length; loop ++) 
			{
				if(t.HasPoint(points[loop]))
				{
					if(connectedPointsInsertLocation >= 2)//just simple error notification that means I obviously programmed wrong
					{
						Debug.LogError("SAME TRIANGLES!!");
						return false;
					}
					connectedPoints[connectedPointsInsertLocation] = points[loop];
					connectedPointsRooms[connectedPointsInsertLocation] = roomNumber[loop];
					connectedPointsInsertLocation ++;
				}
				else
				{
					// A third non-shared point means the triangles share fewer than two corners.
					if(notConnectedPointsInsertLocation >= 2)
					{
						return false;
					}
					notConnectedPoints[notConnectedPointsInsertLocation] = points[loop];
					notConnectedPointRooms[notConnectedPointsInsertLocation] = roomNumber[loop];
					notConnectedPointsInsertLocation ++;
				}
			}
			// The other triangle's corner not on the shared edge becomes the second opposite
			// point.
			for (int loop = 0; loop < t.points.Length; loop ++) 
			{
				if(connectedPoints[0] != t.points[loop] && connectedPoints[1] != t.points[loop])
				{
					notConnectedPoints[1] = t.points[loop];
					notConnectedPointRooms[1] = t.roomNumber[loop];
				}
			}
			if(connectedPointsInsertLocation == 2)
			{
				return true;
			}
			return false; 
		}

		//returns center of a triangle
		public Vector2 Center()
		{
			return new Vector2((points[0].x + points[1].x +points[2].x)/3, (points[0].y + points[1].y + points[2].y)/3);
		}
	}
	//just a simple wrapper class on vector2 connections that rooms. 
	public class Connection
	{
		public int[] rooms = new int[2];
		public Vector2[] roomCenter = new Vector2[2];

		//wrapper for simple connection distance
		public float Distance()
		{
			return Vector2.Distance(roomCenter[0], roomCenter[1]);
		}

		//checks if the connection contains a room
		public bool Contains(int room)
		{
			if(room == rooms[0] || room == rooms[1])
			{
				return true;
			}
			return false;
		}
	}
}
