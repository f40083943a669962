/*
 * Runs a rotation puzzle. Start builds a 12 by 12 grid of separate quads textured with a blueprint
 * image. Each corner keeps the screen position of the flat grid but gets a random depth, and then
 * the object's rotation is scrambled. While the state is GS_GAME, Update turns the object with
 * mouse drags or one- and two-finger touches, and CheckLevelComplite ends the level once the
 * object faces home within a small tolerance. OnGUI draws each state's screen and the tutorial
 * hints. ReadProfile and WriteProfile carry the level index and menu flag in PlayerPrefs across
 * the scene reloads the buttons trigger.
 */
using UnityEngine;

public class PlaneScript: MonoBehaviour 
{
	enum BlueprintType {BP_WEAPONS, BP_CARS, BP_TANKS};
	/// <summary>
	/// Tutorial stages run TT_HOR, then TT_VERT, then TT_ROTATE, advanced by CheckLevelComplite.
	/// Each stage limits Update to one kind of input, and TT_IDLE means no tutorial with all input
	/// allowed.
	/// </summary>
	enum TUTORIAL_STATE {TT_IDLE, TT_HOR, TT_VERT, TT_ROTATE}
	/// <summary>
	/// Only GS_GAME lets Update turn the object; the menu states just pick which OnGUI screen is
	/// drawn.
	/// </summary>
	enum GAME_STATE {GS_MAINMENU, GS_GAMEOVER, GS_COMPLITED, GS_PAUSE, GS_GAME}
	GAME_STATE gameState;
	
	TUTORIAL_STATE tutorial = TUTORIAL_STATE.TT_IDLE;
	/// <summary>
	/// Set from the stored State key by ReadProfile; Start uses it to open either the main menu or
	/// the game directly.
	/// </summary>
	private bool mainMenu = true;
	
	/// <summary>
	/// Selects the name table and texture folder; any value other than BP_WEAPONS uses the cars
	/// table and the cars folder.
	/// </summary>
	BlueprintType bpType = BlueprintType.BP_CARS;
	/// <summary>
	/// Zero-based row into the blueprint table, also saved as the Level key and shown to the player
	/// as level+1.
	/// </summary>
	int level = 0;
	string BlueprintName;
	
	/// <summary>
	/// Touch count seen by the previous Update, so drags and twists act only when the count is
	/// unchanged between frames.
	/// </summary>
	int prevTouchCount;
	/// <summary>
	/// Immediate-mode GUI that can run several times per frame. Every block reuses the shared rect
	/// field, so each one sets all of its size and position before drawing. The blocks are separate
	/// ifs, so the tutorial overlay can be drawn together with a state screen.
	/// </summary>
	void OnGUI()
	{
		if (tutorial != TUTORIAL_STATE.TT_IDLE)
		{
			// Dialog background: a square 30% of the screen width, 5% in from the left and centred
			// vertically.
			rect.width = Screen.width*0.3f;
			rect.height = Screen.width*0.3f;
			rect.x = Screen.width*0.05f;
			rect.y = Screen.height/2 - rect.height/2;
			Texture2D dw = (Texture2D)Resources.Load("dialog_window", typeof(Texture2D));
			GUI.DrawTexture(rect, dw);	
			if (tutorial == TUTORIAL_STATE.TT_HOR)
			{
				// Time.time%2 swaps the two hint frames each second; at 3.4 s the remainder is
				// 1.4, so the second image shows.
				if (Time.time%2<1)
				{
					dw = (Texture2D)Resources.Load("finger_left", typeof(Texture2D));
				}
				else
				{
					dw = (Texture2D)Resources.Load("finger_right", typeof(Texture2D));
				}
			}
			if (tutorial == TUTORIAL_STATE.TT_VERT)
			{
				if (Time.time%2<1)
				{
					dw = (Texture2D)Resources.Load("finger_up", typeof(Texture2D));
				}
				else
				{
					dw = (Texture2D)Resources.Load("finger_down", typeof(Texture2D));
				}
			}
			if (tutorial == TUTORIAL_STATE.TT_ROTATE)
			{
				if (Time.time%2<1)
				{
					dw = (Texture2D)Resources.Load("finger_rot1", typeof(Texture2D));
				}
				else
				{
					dw = (Texture2D)Resources.Load("finger_rot2", typeof(Texture2D));
				}
			}
			
			// Hint image: a square 10% of the screen width, centred on the screen.
			rect.width = Screen.width*0.1f;
			rect.height = Screen.width*0.1f;
			rect.x = Screen.width/2 - rect.width/2;
			rect.y = Screen.height/2 - rect.height/2;
			GUI.DrawTexture(rect, dw);			
		}
		if (gameState == GAME_STATE.GS_MAINMENU)
		{
			
			// Three buttons are stacked one height apart, starting two heights above the centre.
			// On a 1000-pixel-high screen h is 100, so the buttons sit at y 300, 400 and 500.
			rect.width = Screen.width*0.3f;
			rect.height = Screen.height*0.1f;
			rect.x = Screen.width/2 - rect.width/2;
			rect.y = Screen.height/2 - rect.height/2 - rect.height*3/2;
			// Continue keeps the level Start already loaded and just starts playing.
			if (GUI.Button(rect, "Continue"))
			{
				gameState = GAME_STATE.GS_GAME;
			}
			rect.y += rect.height;
			// Starts the tutorial on the current blueprint; CheckLevelComplite moves it through
			// the later stages.
			if (GUI.Button(rect, "Tutorial"))
			{
				tutorial = TUTORIAL_STATE.TT_HOR;
				gameState = GAME_STATE.GS_GAME;
			}
			rect.y += rect.height;
			if (GUI.Button(rect, "New Game"))
			{
				// The state is set before WriteProfile so the saved State is 0, and the reloaded
				// scene's Start skips the menu and opens level 0.
				gameState = GAME_STATE.GS_GAME;
				level = 0;
				WriteProfile();
				Application.LoadLevel(0);
			}
			
			// More Games sits in the bottom-left corner, reusing the button size.
			rect.x = 0;
			rect.y = Screen.height - rect.height;
			if (GUI.Button(rect, "More Games"))
			{
				PlayHavenManager.instance.ContentRequest("more_games");	
			}
			
		}
		if (gameState == GAME_STATE.GS_COMPLITED)
		{
			// Completed screen: the solved blueprint's name in red at the bottom centre, with the
			// buttons in a column at the left edge.
			rect.width = Screen.width*0.3f;
			rect.height = Screen.height*0.1f;
			rect.x = Screen.width/2 - rect.width/2;
			rect.y = Screen.height - rect.height;
			GUI.contentColor = Color.red;
			GUI.Label(rect, BlueprintName);
			// contentColor is global GUI state, so it is set back to white for the controls that
			// follow.
			GUI.contentColor = Color.white;
			rect.x = 0;
			rect.y = Screen.height/2 - rect.height/2 - rect.height*3/2;
			
			// Per-type limit: Next is offered only while level is below maxLevels-1.
			int maxLevels = 73;
			if (bpType == BlueprintType.BP_WEAPONS)
			{
				maxLevels = 26;
			}
			if (bpType == BlueprintType.BP_TANKS)
			{
				maxLevels = 31;
			}
			if (level < maxLevels-1)
			{
				if (GUI.Button(rect, "Next"))
				{
					// Next needs no level change here. CheckLevelComplite already stored level+1
					// with a State of 0, so the reloaded scene's Start opens the next blueprint in
					// play.
					PlayHavenManager.instance.ContentRequest("main_menu");
					Application.LoadLevel(0);
				}
			}
			rect.y += rect.height;
			// Restart keeps the same level in memory and rescrambles the rotation the way Start
			// does, without reloading the scene.
			if (GUI.Button(rect, "Restart"))
			{
				gameState = GAME_STATE.GS_GAME;
				transform.rotation = Quaternion.identity;
				for (int i=0; i<10; i++)
				{
					Quaternion rX = Quaternion.Euler(0, 35+Random.Range(0, 90), 0);
					Quaternion rY = Quaternion.Euler(35+Random.Range(0, 90), 0, 0);
					transform.rotation *= rY*rX;
				}
			}
			rect.y += rect.height;
			// Quit sets GS_MAINMENU before saving so the stored State is 1 and the reloaded scene
			// opens on the main menu.
			if (GUI.Button(rect, "Quit"))
			{
				gameState = GAME_STATE.GS_MAINMENU;
				WriteProfile();
				Application.LoadLevel(0);
			}
			
			rect.x = 0;
			rect.y = Screen.height - rect.height;
			if (GUI.Button(rect, "More Games"))
			{
				PlayHavenManager.instance.ContentRequest("more_games");	
			}
			
		}
		// Same three-button layout as the main menu; Resume returns to play with the rotation
		// unchanged.
		if (gameState == GAME_STATE.GS_PAUSE)
		{
			rect.width = Screen.width*0.3f;
			rect.height = Screen.height*0.1f;
			rect.x = Screen.width/2 - rect.width/2;
			rect.y = Screen.height/2 - rect.height/2 - rect.height*3/2;
			if (GUI.Button(rect, "Resume"))
			{
				gameState = GAME_STATE.GS_GAME;
			}
			rect.y += rect.height;
			if (GUI.Button(rect, "Restart"))
			{
				gameState = GAME_STATE.GS_GAME;
				transform.rotation = Quaternion.identity;
				for (int i=0; i<10; i++)
				{
					Quaternion rX = Quaternion.Euler(0, 35+Random.Range(0, 90), 0);
					Quaternion rY = Quaternion.Euler(35+Random.Range(0, 90), 0, 0);
					transform.rotation *= rY*rX;
				}
			}
			rect.y += rect.height;
			if (GUI.Button(rect, "Quit"))
			{
				gameState = GAME_STATE.GS_MAINMENU;
				WriteProfile();
				Application.LoadLevel(0);
			}
		}
		if (gameState == GAME_STATE.GS_GAME)
		{
			rect.width = Screen.width*0.3f;
			rect.height = Screen.height*0.1f;
			// Pause goes in the bottom-right corner: x is the screen width minus the button width.
			rect.x = Screen.width - rect.width;
			rect.y = Screen.height - rect.height;
			if (GUI.Button(rect, "Pause"))
			{
				gameState = GAME_STATE.GS_PAUSE;
			}
			
			rect.x = 0;
			rect.y = Screen.height - rect.height;
			if (GUI.Button(rect, "More Games"))
			{
				PlayHavenManager.instance.ContentRequest("more_games");			
			}
			
			rect.x = Screen.width/2 - rect.width/2;
			rect.y = Screen.height - rect.height;
			GUI.contentColor = Color.red;
			// level is zero-based, so it is shown plus one.
			GUI.Label(rect, "Level " + (level+1)); 
			GUI.contentColor = Color.white;
		}
	}
	/// <summary>
	/// Missing keys fall back to level 0 and the main menu. A stored State of 0 means going
	/// straight into the game, and any other value opens the menu.
	/// </summary>
	void ReadProfile()
	{
		level = 0;
		if (PlayerPrefs.HasKey("Level"))
		{
			level = PlayerPrefs.GetInt("Level");
		}
		mainMenu = true;
		if (PlayerPrefs.HasKey("State"))
		{
			mainMenu = !(PlayerPrefs.GetInt("State")==0);
		}
	}
	/// <summary>
	/// State is written as 1 only when gameState is GS_MAINMENU, so callers set gameState first.
	/// Save writes the values to disk at once.
	/// </summary>
	void WriteProfile()
	{
		PlayerPrefs.SetInt("Level", level);
		PlayerPrefs.SetInt("State", (gameState != GAME_STATE.GS_MAINMENU)?0:1);
		PlayerPrefs.Save();
	}
	// Use this for initialization
	void Start () 
	{
		// A new mesh replaces the filter's mesh, so the puzzle geometry is rebuilt on every scene
		// load.
		Mesh m = new Mesh();
		GetComponent<MeshFilter>().mesh = m;
		m.Clear();
		
		// 12 by 12 tiles, each 12 units wide. Every tile has four vertices of its own instead of
		// sharing corners with its neighbours, so tiles can sit at different depths and split
		// apart.
		int mx = 12;
		int my = 12;
		int w = 12;
		
		// 144 tiles with 4 corners give 576 vertices, and 2 triangles of 3 indices per tile give
		// 864 indices.
		Vector3[] vertices = new Vector3[mx*my*4];
		Vector2[] uv = new Vector2[vertices.Length];
		int[] triangles = new int[mx*my*6];
		int vertexIndex = 0;
		int triangleIndex = 0;


		for (int x=0; x<mx; x++)
		{
			for (int y=0; y<my; y++)
			{
				// Per-tile base depth: Random.Range(0, 100) gives an integer from 0 to 99, so z
				// runs from -145 to -105.4. Each corner then adds an integer from 0 to 5.
				float z = (Random.Range(0, 100)*0.01f-0.5f)*40-125;
				vertices[vertexIndex] = new Vector3(x*w, y*w, z+Random.Range(0, 6));
				// U is flipped (1 - x/mx) so column 0 samples the right edge of the texture; V
				// runs bottom to top.
				uv[vertexIndex] = new Vector2(1-(float)x/mx, (float)y/my);
				vertices[vertexIndex+1] = new Vector3((x+1)*w, y*w, z+Random.Range(0, 6));
				uv[vertexIndex+1] = new Vector2(1-(float)(x+1)/mx, (float)y/my);
				vertices[vertexIndex+2] = new Vector3((x+1)*w, (y+1)*w, z+Random.Range(0, 6));
				uv[vertexIndex+2] = new Vector2(1-(float)(x+1)/mx, (float)(y+1)/my);
				vertices[vertexIndex+3] = new Vector3(x*w, (y+1)*w, z+Random.Range(0, 6));
				uv[vertexIndex+3] = new Vector2(1-(float)x/mx, (float)(y+1)/my);
				
				// Two triangles per tile, corners 0,1,2 and 2,3,0, both wound the same way.
				triangles[triangleIndex] = vertexIndex;
				triangles[triangleIndex+1] = vertexIndex+1;
				triangles[triangleIndex+2] = vertexIndex+2;
				triangles[triangleIndex+3] = vertexIndex+2;
				triangles[triangleIndex+4] = vertexIndex+3;
				triangles[triangleIndex+5] = vertexIndex;
				vertexIndex+=4;
				triangleIndex+=6;
			}
		}
		// The grid spans 0 to 144 on x and y, and subtracting 72 centres it on the origin. my
		// serves both axes, which matches because mx equals my.
		float hw  = my*w/2.0f;
		for (int i=0; i<vertices.Length; i++)
		{
			vertices[i].x -= hw;
			vertices[i].y -= hw;
		}
		// Assigned first because the next loop reads the centred positions back from m.vertices.
		m.vertices = vertices;
		m.uv = uv;
		m.triangles = triangles;
		
		// Depth remap: each vertex is projected with z set to 0 to find its screen point. Its
		// projected z is then replaced by (150 - preZ)/300, and the point is mapped back through
		// the inverse matrix. The same screen x and y keep it on the same view ray at a new depth.
		// For example, preZ -125 gives (150+125)/300, about 0.917.
		float FarPlaneZ = 300;
		Matrix4x4 viewMatrix = Camera.main.worldToCameraMatrix;
		Matrix4x4 projMatrix = Camera.main.projectionMatrix;
		
		Matrix4x4 viewProjMatrix = projMatrix * viewMatrix;
		Matrix4x4 viewProjMatrixInv = viewProjMatrix.inverse;
		
		for (int i=0; i<m.vertices.Length; i++)
		{
			vertices[i] = m.vertices[i];
			float preZ = vertices[i].z;
			vertices[i].z = 0;
			vertices[i] = viewProjMatrix.MultiplyPoint(vertices[i]);
			vertices[i].z = (FarPlaneZ*0.5f-preZ)/FarPlaneZ;
			vertices[i] = viewProjMatrixInv.MultiplyPoint(vertices[i]);
		}
		
		// Writes the moved positions back, and normals are recomputed from them.
		m.vertices = vertices;
		m.uv = uv;
		m.triangles = triangles;
		m.RecalculateNormals();
		
		// Scramble: ten random turns, each a yaw and a pitch of 35 to 124 degrees (Random.Range(0,
		// 90) gives 0 to 89). They are multiplied on the right, so each turn is about the object's
		// current local axes.
		transform.rotation = Quaternion.identity;
		for (int i=0; i<10; i++)
		{
			Quaternion rX = Quaternion.Euler(0, 35+Random.Range(0, 90), 0);
			Quaternion rY = Quaternion.Euler(35+Random.Range(0, 90), 0, 0);
			transform.rotation *= rY*rX;
		}
		// level must be read before the texture lookup below, which indexes the table with it.
		ReadProfile();
		if (mainMenu)
		{
			gameState = GAME_STATE.GS_MAINMENU;
		}
		else
		{
			gameState = GAME_STATE.GS_GAME;
		}
			
			
		// Column 1 of the row is the resource name under the cars or weapon folder; Resources.Load
		// paths carry no file extension.
		string tex = "cars/"+cars[level,1];
		if (bpType == BlueprintType.BP_WEAPONS)
		{
			tex = "weapon/"+weapons[level,1];
		}
		Texture2D map = (Texture2D)Resources.Load(tex, typeof(Texture2D));
		GetComponent<Renderer>().material.mainTexture = map;
		PlayHavenManager.instance.OpenNotification();
	}
	/// <summary>
	/// Screen-space vector from the first to the second touch on the previous frame, the baseline
	/// for two-finger twists.
	/// </summary>
	private Vector3 prevTouchDir = new Vector3(0f, 0f, 0f);
	// Update is called once per frame
	void Update () 
	{
		// On Android the back button arrives as Escape, so it quits from any state.
		if (Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
			return;
		}
		if (gameState != GAME_STATE.GS_GAME)
		{
			return;
		}
		// On the Windows editor or player, dragging with the left button turns the object 0.3
		// degrees per unit of mouse axis. Each tutorial stage zeroes the axis it doesn't teach; in
		// TT_ROTATE both are zero, so the mouse turns nothing.
		if (Application.platform == RuntimePlatform.WindowsEditor ||Application.platform == RuntimePlatform.WindowsPlayer )
		{
			if (Input.GetMouseButton(0))
			{
			    float dx = 0.0f;
			    float dy = 0.0f;
			    if (tutorial == TUTORIAL_STATE.TT_VERT || tutorial == TUTORIAL_STATE.TT_IDLE)
			    {
					dy = Input.GetAxis ("Mouse Y");
			    }
			    if (tutorial == TUTORIAL_STATE.TT_HOR || tutorial == TUTORIAL_STATE.TT_IDLE)
			    {
					dx = -Input.GetAxis ("Mouse X");
			    }
				Quaternion qX = Quaternion.Euler(0, dx*0.3f, 0);
				Quaternion qY = Quaternion.Euler(dy*0.3f, 0, 0);
				// Pre-multiplying applies the turn about world axes, so a drag moves the object
				// the same way whatever its current orientation.
				transform.rotation = qY*qX*transform.rotation; 
			}
		}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			int count = Input.touches.Length;
			// A one-finger drag counts only when the previous frame also had exactly one touch, so
			// the frame a finger lands or lifts is ignored. deltaPosition is in pixels, so 10
			// pixels of movement turn 3 degrees.
			if (count==1 && prevTouchCount == count && prevTouchCount == 1 && tutorial != TUTORIAL_STATE.TT_ROTATE)
			{
				Touch touch = Input.touches[0];
				float dx = 0.0f;
			    float dy = 0.0f;
			    if (tutorial == TUTORIAL_STATE.TT_VERT || tutorial == TUTORIAL_STATE.TT_IDLE)
			    {
					dy = touch.deltaPosition.y;
			    }
			    if (tutorial == TUTORIAL_STATE.TT_HOR || tutorial == TUTORIAL_STATE.TT_IDLE)
			    {
					dx = -touch.deltaPosition.x;
			    }
				Quaternion qX = Quaternion.Euler(0, dx*0.3f, 0);
				Quaternion qY = Quaternion.Euler(dy*0.3f, 0, 0);
				transform.rotation = qY*qX*transform.rotation; 
			}
			// Two-finger twist on consecutive two-touch frames: the angle between last frame's
			// finger vector and this frame's rolls the object about z.
			if (prevTouchCount == count && prevTouchCount==2 )
			{
				if (tutorial == TUTORIAL_STATE.TT_ROTATE || tutorial == TUTORIAL_STATE.TT_IDLE)
				{
					Touch touch1 = Input.touches[0];
					Touch touch2 = Input.touches[1];
					Vector3 touchesDir = new Vector3(touch2.position.x, touch2.position.y, 0) - new Vector3(touch1.position.x, touch1.position.y, 0);
					Vector3 dir = touchesDir;
					dir.Normalize();
					Vector3 dir2 = prevTouchDir;
					dir2.Normalize();
					
					// For a previous vector (1,0,0) and a current one (0,1,0), the dot is 0, so
					// Acos gives 90 degrees. Cross(dir, dir2).z is -1, so the roll is +90 degrees.
					float angle = Vector3.Dot(dir, dir2);
					
					Vector3 cross = Vector3.Cross(dir, dir2);
					angle = Mathf.Acos(angle);
					// Acos gives the unsigned angle, in radians, between the old and new finger
					// vectors. The sign of the cross product's z picks the direction, and Rad2Deg
					// converts the angle to degrees.
					Quaternion qZ = Quaternion.Euler(0, 0, angle*Mathf.Rad2Deg*((cross.z>0)?-1:1)); 
					// Rounding can push the dot of two unit vectors just past 1, where Acos
					// returns NaN. Such a frame is skipped rather than writing NaN into the
					// rotation.
					if ((!float.IsNaN(qZ.x)) && (!float.IsNaN(qZ.y)) && (!float.IsNaN(qZ.z)))
					{
						transform.rotation = qZ*transform.rotation;
					}
					prevTouchDir = touchesDir;
					
				}
			}
			// Whenever two fingers are down the baseline is refreshed, including on the first
			// two-touch frame, so the next frame's twist measures from here.
			if (count == 2)
			{
				Touch touch1 = Input.touches[0];
				Touch touch2 = Input.touches[1];
				prevTouchDir = new Vector3(touch2.position.x, touch2.position.y, 0) - new Vector3(touch1.position.x, touch1.position.y, 0);
			}
			prevTouchCount = count;
		}
		// Completion is checked on every frame of play, after input is applied.
		CheckLevelComplite();
	}
	
	/// <summary>
	/// Advances the tutorial stages and ends the level when the object faces home, returning true
	/// on the frame it completes. forward.z is the cosine of the angle from world forward. Above
	/// 0.999 means within about 2.6 degrees, above 0.9996 within about 1.6 degrees, and up.y above
	/// 0.99 means under about 8.1 degrees of tilt.
	/// </summary>
	bool CheckLevelComplite()
	{
		// TT_HOR checks only the heading: forward is flattened onto the ground plane, so pitch is
		// ignored. The stage checks are separate ifs, so HOR and VERT can both advance in one
		// call.
		if (tutorial == TUTORIAL_STATE.TT_HOR)
		{
			Vector3 v = transform.forward;
			v.y = 0;
			v.Normalize();
			if (v.z > 0.999)
			{
				tutorial = TUTORIAL_STATE.TT_VERT;
			}
		}
		if (tutorial == TUTORIAL_STATE.TT_VERT)
		{
			Vector3 v = transform.forward;
			if (v.z > 0.999)
			{
				tutorial = TUTORIAL_STATE.TT_ROTATE;
			}
		}
		Vector3 v1 = transform.forward;
		// On the Windows editor and player the upright test is dropped, so only the facing has to
		// match.
		if (v1.z > 0.9996 && (transform.up.y > 0.99 || Application.platform == RuntimePlatform.WindowsEditor ||Application.platform == RuntimePlatform.WindowsPlayer))
		{
			// The rotation snaps to identity so the finished picture is shown exactly aligned.
			transform.rotation = Quaternion.identity;
			gameState = GAME_STATE.GS_COMPLITED;
			tutorial = TUTORIAL_STATE.TT_IDLE;
			BlueprintName = cars[level,0];
			if (bpType == BlueprintType.BP_WEAPONS)
			{
				BlueprintName = weapons[level,0];
			}
			// The stored level is one past the solved one, so the next load opens the next
			// blueprint, but the in-memory level stays put so "Restart" replays the same
			// blueprint. After the last blueprint of the table the solved one is stored.
			int next = (level+1 < ((bpType == BlueprintType.BP_WEAPONS) ? weapons : cars).GetLength(0)) ? 1 : 0;
			level+=next;
			WriteProfile();
			level-=next;
			return true;
			
		}
		// Reached only when the stricter test above failed. During TT_ROTATE the looser 0.999
		// facing with an upright object is enough, and on the Windows editor and player this
		// branch completes without checking orientation.
		if (tutorial == TUTORIAL_STATE.TT_ROTATE)
		{
			Vector3 v = transform.forward;
			if ((v.z > 0.999 && transform.up.y > 0.99) || Application.platform == RuntimePlatform.WindowsEditor ||Application.platform == RuntimePlatform.WindowsPlayer)
			{
				transform.rotation = Quaternion.identity;
				gameState = GAME_STATE.GS_COMPLITED;
				tutorial = TUTORIAL_STATE.TT_IDLE;
				BlueprintName = cars[level,0];
				if (bpType == BlueprintType.BP_WEAPONS)
				{
					BlueprintName = weapons[level,0];
				}
				// Same stored-level step as in the branch above.
				int next = (level+1 < ((bpType == BlueprintType.BP_WEAPONS) ? weapons : cars).GetLength(0)) ? 1 : 0;
				level+=next;
				WriteProfile();
				level-=next;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Shared scratch rectangle reused by every OnGUI layout.
	/// </summary>
	Rect rect = new Rect();
	/// <summary>
	/// Each row pairs a display name, shown on the completed screen, with a texture resource name
	/// under cars; level indexes the rows.
	/// </summary>
	string [,] cars = new string[,] {
							{"Ferrari 360 Spider (2003)", "ferrari_360_spider_2003"}, 
							{"Honda Civic Type-R (2007)", "honda_civic_type_r_2007"}, 
							{"Toyota RAV4 (2007)", "toyota_rav4_2007"}, 
							{"Cadillac Escalade (2004)", "cadillac_escalade_2004"}, 
							{"Aston Martin DB9 (2005)", "aston_martin_db9_2005"}, 
							{"Audi A4 Cabriolet (2006)", "audi_a4_cabriolet_2006"}, 
							{"Audi R8 Spider (2009)", "audi_r8_spider_2009"}, 
							{"Audi Q7", "audi_q7"}, 
							{"BMW M6 (2006)", "bmw_m6_2006"}, 
							{"BMW 7 series F01 F02 (2009)", "bmw_7_2009"},
							{"BMW X6 M (2009)", "bmw_x_6m_2009"},
							{"Bugatti 16-4 Veyron", "bugatti_16_4_veyron_2"},
							{"Bugatti Veyron Grand Sport (2009)", "bugatti_veyron_grand_sport_2009"},
							{"Cadillac SRX (2010)", "cadillac_srx_2010"},
							{"Chrysler 300C Touring (2007)", "chrysler_300c_touring_2007"},
							{"Chrysler Sebring Convertible (2009)", "chrysler_sebring_convertible_2009"},
							{"Chrysler Town&Country (2009)", "chrysler_town_country_2009"},
							{"Daewoo Nexia", "daewoo_nexia"},
							{"Daewoo Matiz (2003)", "matiz_2003"},
							{"DMC Delorean", "delorean_dmc"},
							{"Dodge Viper SRT10 Coupe", "dodge_viper_srt10_coupe"},
							{"Ferrari 360 Modena (2001)", "ferrari_360_modena"},
							{"Ferrari 575 M (2003)", "ferrari_575_m_2003"},
							{"Ferrari FXX (2005)", "ferrari_ffx_2005"},
							{"Ford Focus C-MAX", "ford_focus_c_max"},
							{"Ford GT40 MK.IV", "ford_gt40_mk"},
							{"GMC Acadia (2007)", "gmc_2007acadia"},
							{"GMC Envoy (2007)", "gmc_2007envoy"},
							{"GMC Sierra (2007)", "gmc_2007sierra3"},
							{"Honda Legend (2006)", "hondalegend2006zw6"},
							{"Hummer H2 SUT (2004)", "hummer_h2_sut_bp_2004"},
							{"Infiniti FX (2009)", "infiniti_fx_2009"},
							{"Jaguar S-Type (2005)", "jaguar_s_type_2005"},
							{"Jaguar S-Type (2008)", "jaguar_s_type_2008"},
							{"Lamborghini Gallardo (2006)", "lamborghini_gallardo_06"},
							{"Lamborghini Reventon (2008)", "lamborghini_reventon_2008fw3"},
							{"Landrover Freelander", "landrover_freelander_2_0"},
							{"Maserati GranCabrio (2011)", "maserati_grancabrio_2011"},
							{"Mazda MX-5 (2007)", "mazda_mx_5_2007"},
							{"McLaren F1 (1997)", "mclaren_f1_1997"},
							{"McLaren LM", "mclaren_lm"},
							{"Mercedes-Benz E-Class Coupe (2010)", "mercedes_benz_e_class_coupe"},
							{"Mercedes Benz SL Class (2009)", "mercedes_benz_sl_class_09"},
							{"Mercedes-Benz E-Class Estate (S212) (2009)", "mercedes_benz_e_class_estate_2010"},
							{"Mercedes-Benz-S-Class (2010)", "mercedes_benz_s_class_2010"},
							{"Mercedes-Benz SLS AMG (2011)", "mercedes_benz_sls_amg_2011"},
							{"Mini Cooper", "mini_cooper"},
							{"Mitsubishi Lancer Sportback (2008)",	"mitsubishi_lancer_sportback_2008"},
							{"Mitsubishi Pajero Sport (2009)", "mitsubishi_pajero_sport_2009"},
							{"Nissan X-Trail (2007)", "nissan_x_trail_2007"},
							{"Nissan Skyline V35 (2003)", "nissan_skyline_v35_2003"},
							{"Opel Zafira (2009)", "opel_zafira_2009"},
							{"Opel Insignia Sports Tourer (2009)", "opel_insignia_sports_tourer_2009"},
							{"Opel GT (2007)", "opel_gt"},
							{"Porsche 911 Turbo Cabriolet (997) (2007)", "porsche_911_turbo_cabriolet_2007"},
							{"Porsche Cayman S (987C) (2006)", "porsche_cayman_s_987c_2006"},
							{"Rolls-Royce Phantom Drophead Coupe (2009)", "rolls_royce_phantom_drophead_coupe_2009"},
							{"Chevrolet Silverado (2006)", "silverado_2006"},
							{"Smart Crossblade", "smart_crossblade"},
							{"Smart Roadster", "smart_roadster"},
							{"Subaru Outback (2010)", "subaru_outback_2010"},
							{"Subaru Exiga (2008)", "subaru_exiga_2008gw6"},
							{"Suzuki Alto (2009)", "suzuki_alto_2009"},
							{"Chevrolet Tahoe (2008)", "tahoe_2008"},
							{"Audi TT", "audi_tt"},
							{"Toyota Land Cruiser 200 (2008)", "toyota_land_cruiser_200_2007"},
							{"Toyota Yaris (2008)", "toyota_yaris_hatchback_2008"},
							{"UAZ-31512", "uaz_31512_uw7"},
							{"Volkswagen Golf Plus (2009)", "volkswagen_golf_plus_2009"},
							{"Volkswagen Tiguan Offroad (2008)", "volkswagen_tiguan_offroadnv7"},
							{"Volvo XC70 (2009)", "volvo_xc70"},
							{"Volvo XC90 (2009)", "volvo_xc90_7_seater"},
							{"Volkswagen Tiguan Trend (2008)", "vw_tiguan_trend_2008"}};
							
							
	/// <summary>
	/// Same layout as cars, with the textures under weapon.
	/// </summary>
	string [,] weapons = new string[,] {
							{"Browning M2 0.5 MG",	"browning_m2_0.5_mg"},
							{"AK-47", "ak_47"},
							{"Bren Mk. II", "bren_mk_2"},
							{"AUG Austrye", "aug_austrye"},
							{"Bren Mk. I", "bren_mk_1"},
							{"Beretta 51", "beretta_51"},
							{"15cm Kanone 16 (Krupp) (1916)", "15cm_kanone_16_krupp_1916"},
							{"Browning 9mm (1903)", "browning_9mm_1903"},
							{"Bruenner 50-70", "bruenner_50_70"},
							{"EAA 380", "eaa_380"},
							{"Erma 85 A04", "erma_85_a04"},
							{"Feinwerkbau AW93", "feinwerkbau_aw93"},
							{"Glock 18C", "glock_18c"},
							{"Makarova PM", "makarova_pm"},
							{"Mauser P08", "mauser_p08"},
							{"ACR Bushmaster", "acr_bushmaster"},
							{"AK-47 Modify", "ak_47_modify"},
							{"Barrett M82", "barrett_m82"},
							{"Barrett M95 .50 cal", "barrett_m95.50_cal"},
							{"Colt M-16A2", "colt_m_16a2"},
							{"10cm Kanone 04-14", "10cm_kanone_04_14"},
							{"12.8cm Pak44", "12.8cm_pak44"},
							{"13mm X", "13mm_x"},
							{"15 inch BL Siege Howitzer(1915)", "15_inch_bl_siege_howitzer_1915"},
							{"155mm M1-A2 Howitzer", "155mm_m1_a2_howitzer"},
							{"25Pdr. Field Gun", "25pdr.field_gun"}
							
	};
}
