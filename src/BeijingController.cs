/*
 * Builds and runs a grid puzzle level in which the player clicks walls between corner joints to
 * form one closed loop around numbered towers. Start reads the chosen level text, and LoadLevel
 * spawns the corner joints, the horizontal and vertical walls and the towers. It wires each wall
 * to its two corners and each tower to its four surrounding walls. Every wall click calls back
 * into WallModified, which runs CheckSolution; on success it grants achievements, plays the
 * completion sound, animates the board and fades to another scene. When hints are on, a shrunken
 * copy of the board is spawned and the solution walls from the level data are revealed on it row
 * by row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BeijingController : HintHelper
{
	public Sprite boardSprite1;
	public Sprite boardSprite2;
	public Sprite boardSprite3;

	public Transform m_hintPlaceholder;
	public Transform boardParent;
	public BeijingWall horizontalWallPrefab;
	public BeijingWall verticalWallPrefab;
	public BeijingWallTower wallTowerPrefab;
	public List<GameObject> towerPrefabs;

	public AudioClip completeSound;

	public List<TextAsset> levels;

	/// <summary>
	/// These lists are filled once per load by LoadLevel and read by CheckSolution,
	/// CheckIfIsTianCharacter and AnimateObjects; for an n-row board wallTowers holds (n+1) squared
	/// corners.
	/// </summary>
	List<BeijingWallTower> wallTowers;
	List<BeijingTower> towers;
	List<BeijingWall> horizontalWalls;
	List<BeijingWall> verticalWalls;

	/// <summary>
	/// Set the first time any wall is switched off and never cleared during this scene, so it
	/// blocks the no-mistake achievement.
	/// </summary>
	bool mistake;
	BeijingBoard m_boardData;
	
	void Start()
	{
		Button.Find("common_back_btn").clicked += OnBackBtnClicked;
		Button.Find("common_reload_btn").clicked += OnReloadBtnClicked;

		wallTowers = new List<BeijingWallTower>();
		verticalWalls = new List<BeijingWall>();
		horizontalWalls = new List<BeijingWall>();
		towers = new List<BeijingTower>();

		// levelToLoad indexes the levels list directly, so it must be in range for the text assets
		// assigned to this component.
		LoadLevel(levels[LevelSelectController.levelToLoad].text);
	}

	void LoadLevel(string data)
	{
		BeijingBoard board = BeijingBoard.Parse(data);
		m_boardData = board;

		SpriteRenderer board_spr = boardParent.GetComponent<SpriteRenderer>();

		// Only 5, 6 and 7 row boards get a background sprite; other sizes keep whatever sprite the
		// renderer already has.
		switch(board.rows.Count)
		{
			case 5: board_spr.sprite = boardSprite1; break;
			case 6: board_spr.sprite = boardSprite2; break;
			case 7: board_spr.sprite = boardSprite3; break;
		}

		// Scale shrinks with board size so the grid fills the same area: 5 rows gives scale 1 and
		// a cell step of 1.12, while 7 rows gives about 0.714 and a step of 0.8.
		Vector3 scale = Vector3.one * 5 / board.rows.Count;
		float scaledX = 1.12f * scale.x;

		// Corner joints form an (n+1) by (n+1) grid. The variable named row is used as x and
		// column as y, both in localPosition, where y grows downward, and in position.
		for(int row = 0; row < board.rows.Count + 1; row++)
			for(int column = 0; column < board.rows.Count + 1; column++)
			{
				BeijingWallTower tower = Instantiate(wallTowerPrefab) as BeijingWallTower;
				tower.transform.parent = boardParent;
				tower.transform.localPosition = new Vector3(row,-column,0) * scaledX;
				tower.transform.localScale = scale;

				// Sorting orders interleave by grid row so lower rows draw over upper ones:
				// horizontal walls of row j use 2j, corners 2j+1, and vertical walls hanging below
				// row j use 2j+2.
				tower.GetComponentInChildren<SpriteRenderer>().sortingOrder = column * 2 + 1;

				tower.position = new Vector2(row, column);

				wallTowers.Add(tower);
			}

		// Horizontal walls come n per row across n+1 rows, each offset half a cell right and
		// joined to corners (i,j) and (i+1,j). Those corners also record the wall, so
		// CheckSolution can walk from corner to wall.
		for(int i = 0; i < board.rows.Count; i++)
			for(int j = 0; j < board.rows.Count + 1; j++)
			{
				BeijingWall wall = Instantiate(horizontalWallPrefab) as BeijingWall;
				wall.transform.parent = boardParent;
				wall.transform.localPosition = new Vector3(i,-j,0) * scaledX + new Vector3(scaledX,0,0)/2;
				wall.transform.localScale = scale;

				wall.GetComponentInChildren<SpriteRenderer>().sortingOrder = j * 2;
				
				wall.controller = this;
				wall.position = new Vector2(i, j);
				wall.wallTowerA = wallTowers.Find(t => t.position == new Vector2(i,j));
				wall.wallTowerB = wallTowers.Find(t => t.position == new Vector2(i+1,j));

				wall.wallTowerA.walls.Add(wall);
				wall.wallTowerB.walls.Add(wall);

				horizontalWalls.Add(wall);
			}

		// Vertical walls come in n+1 columns of n, each offset half a cell down and joined to
		// corners (i,j) and (i,j+1).
		for(int i = 0; i < board.rows.Count + 1; i++)
			for(int j = 0; j < board.rows.Count; j++)
			{
				BeijingWall wall = Instantiate(verticalWallPrefab) as BeijingWall;
				wall.transform.parent = boardParent;
				wall.transform.localPosition = new Vector3(i,-j,0) * scaledX - new Vector3(0,scaledX,0)/2;
				wall.transform.localScale = scale;

				wall.GetComponentInChildren<SpriteRenderer>().sortingOrder = j * 2 + 2;

				wall.controller = this;
				wall.position = new Vector2(i, j);
				wall.wallTowerA = wallTowers.Find(t => t.position == new Vector2(i,j));
				wall.wallTowerB = wallTowers.Find(t => t.position == new Vector2(i,j+1));
				
				wall.wallTowerA.walls.Add(wall);
				wall.wallTowerB.walls.Add(wall);

				verticalWalls.Add(wall);
			}

		// Each board character is either a space for an empty cell or a single digit that indexes
		// towerPrefabs; any other character makes int.Parse throw.
		for(int row = 0; row < board.rows.Count; row++)
			for(int column = 0; column < board.rows.Count; column++)
			{
				string ch = board.rows[row][column].ToString();

				if(ch == " ")
					continue;

				int id = int.Parse(ch);

				GameObject towerObject = Instantiate(towerPrefabs[id]) as GameObject;
				BeijingTower tower = towerObject.GetComponentInChildren<BeijingTower>();
				towerObject.transform.parent = boardParent;
				// Rows and columns swap here: the cell at row r, column c is centred at (c+0.5,
				// -(r+0.5)) cell steps, then nudged down half a scaled unit.
				towerObject.transform.localPosition = new Vector3(column,-row,0) * scaledX + new Vector3(scaledX,-scaledX,0)/2;
				towerObject.transform.localScale = scale;
				towerObject.transform.localPosition += new Vector3(0, -0.5f * scale.y);

				// These are the top, bottom, left and right walls of the cell, in that order;
				// BeijingTower.CheckValid counts how many of them are active.
				tower.walls.Add(horizontalWalls.Find(wall => wall.position == new Vector2(column,row)));
				tower.walls.Add(horizontalWalls.Find(wall => wall.position == new Vector2(column,row+1)));
				tower.walls.Add(verticalWalls.Find(wall => wall.position == new Vector2(column,row)));
				tower.walls.Add(verticalWalls.Find(wall => wall.position == new Vector2(column+1,row)));

				towers.Add(tower);

				// The delay grows toward the bottom and right so towers pop up in a wave. For the
				// top-left cell of a 5-row board the position is (0.56, -1.06), giving (2 + 1.06 +
				// 2) * 0.3 - 1.5, about 0.02 seconds.
				float delay = (2 - towerObject.transform.localPosition.y + (2 + towerObject.transform.localPosition.x * 0.2f)) * 0.3f;
				delay -= 1.5f;
				Debug.Log(delay);
				StartCoroutine(AnimateTower(tower.transform, delay));
			}

		//showHints
		if(HintHelper.IsHintsInGame)
		{
			// ShowHint is called by name through Invoke, so renaming that method silently stops
			// the hint.
			Invoke("ShowHint", 2.0f);
		}
	}

    /// <summary>
    /// Staggers the reveal of one solution wall on the hint board.
    /// </summary>
    IEnumerator ShowWall(BeijingWall wall, float delay)
	{
		yield return new WaitForSeconds(delay);

		wall.ShowHintWall();
	}

	public void ShowHint()
	{
		Button.Find("SkipButton").SendMessage("UpdateSprite", "key");
		StartCoroutine("ShowHintTable");
	}

	IEnumerator ShowHintTable()
	{
		yield return 0;
        
		// Cloning boardParent copies every wall, corner and tower under it, so the hint board has
		// the same layout as the playing board.
		Transform hintBoard = Instantiate(boardParent, boardParent.position, Quaternion.identity) as Transform;
		hintBoard.localScale = Vector3.one * 0.25f;
		hintBoard.position = m_hintPlaceholder.position;
		SpriteRenderer hintSpr = hintBoard.GetComponent<SpriteRenderer>();
		Color fadedColor = hintSpr.color;
		fadedColor.a = 0;
		hintSpr.color = fadedColor;
		
		int j = 0;
		// Only direct children are visited, and towers are found in their children. Towers restart
		// their pop-up animation one after another, 0.1 s apart from 1.7 s. Walls are hidden and
		// lose their collider, so clicks on the hint copy never toggle anything. Corners are only
		// tinted red.
		foreach(Transform tr in hintBoard)
		{
            BeijingTower tower = tr.GetComponentInChildren<BeijingTower>();
            if (tower)
			{
				tower.transform.localScale = new Vector3(0,0,1);
				StartCoroutine(AnimateTower(tr, 1.7f + 0.1f*j));

				j++;
			}
			else
			{
                if (tr.GetComponent<BeijingWall>())
				{
                    tr.GetComponent<BeijingWall>().HideHintWall();
					tr.GetComponentInChildren<SpriteRenderer>().color = Color.red;
					Destroy(tr.collider2D);
				}
				else if(tr.GetComponent<BeijingWallTower>())
				{
					tr.GetComponentInChildren<SpriteRenderer>().color = Color.red;
				}
		    }

		}
        
		List <BeijingWall> hintWalls = hintBoard.GetComponentsInChildren<BeijingWall>().ToList();

		//rotate board
		yield return new WaitForSeconds(0.8f);
		float t = 0;

		// t advances at half real time, so the loop lasts about two seconds. Rotation and scale
		// use t*2 and finish in the first second, since Slerp and Lerp clamp above 1, while the
		// background fades in over the whole two seconds.
		while(t <= 1.0f)
		{
			t += Time.deltaTime/2;
			hintBoard.rotation = Quaternion.Slerp(Quaternion.Euler(320,90,0),Quaternion.identity, t*2);
			hintBoard.localScale = Vector3.Lerp(new Vector3(0,0.25f,0.25f), Vector3.one * 0.25f, t*2);
			hintSpr.color = Color.Lerp(fadedColor, Color.white, t);
			yield return 0;
		}
        
		// Hint rows for horizontal walls have one character per column, and vertical rows are one
		// longer, so the first longer row marks where vertical rows begin. For a 5-row board, rows
		// 0 to 5 are horizontal and verticals is 6; if no row is longer, FindIndex gives -1.
		int verticals = m_boardData.hints.FindIndex(v => v.Length > m_boardData.hints[0].Length);
		
		int vert = 0;
		int horiz = 0;
		for(int i = 0; i < m_boardData.hints.Count; i++)
		{
			bool setted = false;
			string s = m_boardData.hints[i];
			for(j = 0; j < s.Length; j++)
			{
				// A horizontal row i matches walls at y = i, and a vertical row i maps to wall row
				// i - verticals. Both wall kinds at that position are candidates, and the
				// character picks one: '-' for horizontal, '|' for vertical.
				List<BeijingWall> twoWalls = hintWalls.FindAll(v => v.position == new Vector2(j, i) || v.position == new Vector2(j, i - verticals));
				twoWalls.ForEach(delegate(BeijingWall v)
				{	
					if(v.rotation == BeijingWall.Rotation.Horizontal)
					{
						if(s[j].Equals('-'))
						{
							setted = true;
							StartCoroutine(ShowWall(v,horiz*0.3f));
							// return only leaves this lambda call, not the surrounding loops.
							return;
						}
					}
					
					if(v.rotation == BeijingWall.Rotation.Vertical)
					{
						if(s[j].Equals('|'))
						{
							setted = true;
							StartCoroutine(ShowWall(v,vert*0.3f));
						}
					}
				});
			}
			
			// Each row that revealed at least one wall advances its own counter, so successive
			// rows appear 0.3 s apart. Horizontal and vertical rows are counted separately, so the
			// first revealed row of each kind starts at once.
			if(i >= verticals && setted)
				vert++;
			else if(setted)
				horiz++;
		}
	}

	/// <summary>
	/// Used only for the final level: it plays the completion sound after a delay, then goes to the
	/// Brain scene instead of level select.
	/// </summary>
	IEnumerator WaitSound(float delay)
	{
		yield return new WaitForSeconds(delay);

		if(Global.instance.userDataManager.SoundEnabled && completeSound != null)
			AudioSource.PlayClipAtPoint(completeSound, transform.position);

		BrainBoard.ShowAnimation = true;
		Global.instance.fader.FadeToScene("Brain", 3.0f, false);
		Global.instance.userDataManager.SetLevelCompleted();

		AnimateObjects();
	}
	
	/// <summary>
	/// Keeps the tower's animator off and flattens it to zero height, so it stays invisible until
	/// the delay passes and the play trigger starts its animation.
	/// </summary>
	IEnumerator AnimateTower(Transform block, float delay)
	{
		Animator anim = block.GetComponentInChildren<Animator>();
		anim.enabled = false;
		anim.transform.localScale = new Vector3(1,0,1);
		yield return new WaitForSeconds(delay);
		anim.enabled = true;
		anim.SetTrigger("play");
	}
	
	/// <summary>
	/// Called by BeijingWall after every click with the wall's new state.
	/// </summary>
	public void WallModified(bool newWallState)
	{
		if (!newWallState)
			mistake = true;

		if(CheckSolution())
		{
			// Level index 0 is excluded from the no-mistake achievement.
			if(!mistake && LevelSelectController.levelToLoad != 0) //unmistakable not first lvl
				Global.instance.achievementManager.Earn("Beijing_unmistakable");

			if(CheckIfIsTianCharacter())
				Global.instance.achievementManager.Earn("Beijing_tian");

			HintHelper.IsHintsInGame = false;

			// On level index 15 the finish achievement takes this path only the first time; later
			// completions follow the normal path.
			if(LevelSelectController.levelToLoad == 15 && !Global.instance.achievementManager.IsEarned("Beijing_finish"))
			{
				Global.instance.achievementManager.Earn("Beijing_finish");
				StartCoroutine(WaitSound(1.0f));
			}
			else
			{
				if(Global.instance.userDataManager.SoundEnabled && completeSound != null)
					AudioSource.PlayClipAtPoint(completeSound, Vector3.zero);

				Global.instance.fader.FadeToScene("LevelSelect", 3.0f, false);
				Global.instance.userDataManager.SetLevelCompleted();
				AnimateObjects();
			}
		}
	}

	/// <summary>
	/// The patterns are sized for a 7-row board: 8 rows of 7 horizontal wall flags and 7 rows of 8
	/// vertical ones, indexed [y][x]. Every wall must match exactly, so one extra or missing wall
	/// fails the check.
	/// </summary>
	bool CheckIfIsTianCharacter()
	{
		string[] pattern = {	"-------",
							"--- ---",
							" -- -- ",
							" -- -- ",
							"  - -  ",
							" - - - ",
							"- - - -",
							"--   --"};
		string[] vpattern = {	"|      |",
							   "   ||   ",
							   " |    | ",
							   "   ||   ",
							   "  |  |  ",
							   " | || | ",
							   "| |  | |"};
		foreach (BeijingWall wall in horizontalWalls)
		{
			bool c = pattern[(int)wall.position.y][(int)wall.position.x] == '-';
			if (wall.IsWallActive != c)
			{
				return false;
			}
		}
		foreach (BeijingWall wall in verticalWalls)
		{
			bool c = vpattern[(int)wall.position.y][(int)wall.position.x] == '|';
			if (wall.IsWallActive != c)
			{
				return false;
			}
		}

		return true;
	}

	void AnimateObjects()
	{
		List<Transform> blocks = new List<Transform>();
		foreach(BeijingWallTower tower in wallTowers)
			blocks.Add(tower.transform);
		
		foreach(BeijingWall wall in horizontalWalls)
			blocks.Add(wall.transform);

		foreach(BeijingWall wall in verticalWalls)
			blocks.Add(wall.transform);

		foreach(Transform block in blocks)
		{
			// Uses world position, so blocks further right and further down start later; a block
			// at (1, -1) waits 0.5 s, and blocks up and left of the origin get negative delays.
			float delay = (block.position.x - block.position.y) * 0.25f;
			StartCoroutine(AnimateBlock(block, delay));
		}
	}
	
	IEnumerator AnimateBlock(Transform block, float delay)
	{
		yield return new WaitForSeconds(delay);
		block.GetComponentInChildren<Animator>().SetTrigger("play");
	}

	/// <summary>
	/// A solution needs exactly one closed loop and all tower counts satisfied. The walk starts at
	/// the first active corner and leaves by a wall other than its first active one. At each corner
	/// it requires exactly one other active wall, so a branch or a dead end fails. A loop around a
	/// single cell visits 4 corners with counter 4; with a second separate loop, active corners
	/// exceed the counter.
	/// </summary>
	bool CheckSolution()
	{
		List<BeijingWallTower> towersInLoop = new List<BeijingWallTower>();

		foreach(BeijingWallTower wallTower in wallTowers)
			if(wallTower.IsTowerActive)
				towersInLoop.Add(wallTower);
		
		// With no active walls there is no loop, even if every tower targets zero.
		if(towersInLoop.Count == 0)
			return false;
		
		BeijingWallTower currentTower = towersInLoop[0];
		BeijingWall prevWall = currentTower.walls.First(x => x.IsWallActive);
		
		int counter = 0;

		do
		{
			List<BeijingWall> walls = currentTower.walls.FindAll(x => x.IsWallActive && x != prevWall);
			//should exists one
			if(walls.Count != 1)
				return false;

			prevWall = walls[0];
			currentTower = prevWall.GetOppositeVertex(currentTower);
			counter++;
		}
		while(currentTower != towersInLoop[0]);//until old tower
	

		if(counter != towersInLoop.Count)//count of checked towers should be equals towers, which are active
			return false;

		foreach(BeijingTower tower in towers)
		{
			if(!tower.CheckValid())
				return false;
		}
		return true;
	}

	/// <summary>
	/// Hints are switched off before leaving so the next level load does not schedule them.
	/// </summary>
	void OnBackBtnClicked(string tag)
	{
		Button.Find("common_back_btn").disabled = true;
		HintHelper.IsHintsInGame = false;
		Global.instance.fader.FadeToScene("LevelSelect");
	}

	void OnReloadBtnClicked(string tag)
	{
		Button.Find("common_reload_btn").disabled = true;
		HintHelper.IsHintsInGame = false;

		// Reloading fades to the current scene, so Start and LoadLevel run again from the level
		// data.
		Global.instance.fader.FadeToScene(Application.loadedLevelName);
	}
}
