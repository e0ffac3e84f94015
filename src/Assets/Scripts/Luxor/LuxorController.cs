/*
 * Builds a Luxor level from XML, runs its hints, and handles winning, achievements and scene
 * changes. LoadLevel reads the character grid for runs of one repeated symbol and spawns a sliding
 * block for each run, row by row and then column by column. In the row pass a run of '-' spawns
 * the mummy. ShowHint places a block's hint sprite and remembers its target cell. Each LuxorBlock
 * then calls BlockOnPlace after it snaps, and the next hint follows when the target cell is
 * reached. MummyBlock calls Win once the mummy crosses the right edge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LuxorController : HintHelper {

	public Transform osirisAchievementPrefab;
	public Transform finishAchievementPrefab;
	public Transform blocksParent;
	public AudioClip completeSound;
	/// <summary>
	/// Level XML assets, indexed by LevelSelectController.levelToLoad.
	/// </summary>
	public List<TextAsset> levels;
	/// <summary>
	/// Indexed by block length minus 2, so element 0 is the two-cell block.
	/// </summary>
	public List<Transform> horizontalBlocksPrefabs;
	public List<Transform> verticalBlocksPrefabs;
	public List<Transform> Scarab;
	public Animator winFlash;
	public Transform mummyPrefab;

	List<LuxorBlock> m_blocks = new List<LuxorBlock>();

	int blocksCount;
	/// <summary>
	/// Counts first moves reported by any LuxorBlock, including the mummy's, while blocksCount
	/// counts only the blocks made by SpawnBlock.
	/// </summary>
	int movedBlocks;
	LuxorBoard board;
	Vector2 hintTarget;

	void Start() {
		Button.Find("common_back_btn").clicked += OnBackBtnClicked;	
		Button.Find("common_reload_btn").clicked += OnReloadBtnClicked;
		
		string data = levels[LevelSelectController.levelToLoad].text;
		LoadLevel(data);
	}

	void LoadLevel(string data) {
		board = LuxorBoard.Parse(data);
		char symbol = '\0';
		int count = 0;
		// Width comes from rows[0], so every row must be at least that long. A run is spawned only
		// when a different character ends it; resetting after each row drops any run still open at
		// the last column.
		for (int y = 0; y < board.rows.Count; ++y) {
			for (int x = 0; x < board.rows[0].Length; ++x) {
				if(symbol == '\0' || symbol == board.rows[y][x]) {
					count++;
				} else {
					// Runs of one cell, blanks and '#' walls make nothing. Example: in a row "#aa
					// b", the blank at x=3 ends the 'a' run with count 2, giving SpawnBlock(1, y,
					// 2, Horizontal).
					if (count > 1 && symbol != ' ' && symbol != '#') {
						if(symbol != '-') {
							SpawnBlock(x - count, y, count, LuxorBlock.Rotation.Horizontal);
						} else {
							SpawnMummy(x - count, y);
						}
					}
					count = 1;
				}
				symbol = board.rows[y][x];
			}
			symbol = '\0';
			count = 0;
		}
		for (int x = 0; x < board.rows[0].Length; ++x) {
			for (int y = 0; y < board.rows.Count; ++y) {
				if(symbol == '\0' || symbol == board.rows[y][x]) {
					count++;
				} else {
					if (count > 1 && symbol != ' ' && symbol != '#') {
						SpawnBlock(x, y - count, count, LuxorBlock.Rotation.Vertical);
					}
					count = 1;
				}
				symbol = board.rows[y][x];
			}
			symbol = '\0';
			count = 0;
		}
		// The scarab appears only if the level defines a direction and this level's scarab
		// achievement is not yet earned.
		if (board.scarabDir != null && !Global.instance.achievementManager.IsEarned("Luxor_scarab_" + LevelSelectController.levelToLoad)) {
			SpawnScarab(board.scarabX, board.scarabY, board.scarabDir);
		}

		// These are fields of HintHelper that its hint sequence uses; the first hint is shown 1.6
		// seconds after loading.
		m_hintsCount = board.hints.Count;
		m_moveToDuration = 0.3f;

		this.Invoke("ShowNextHint", 1.6f);
	}

	public override void ShowHint(int hintNumber) {
		base.ShowHint(hintNumber);
		var hint = board.hints[hintNumber];
		LuxorBlock block = m_blocks.FirstOrDefault(v=>v.x == hint.x && v.y == hint.y);
		if (block == null) {
			Debug.LogError("dosnt exist: x=" + hint.x + " : y=" + hint.y);
		}
		Transform hintsObj = block.GetHintComponent();
		hintsObj.position = block.transform.position;

		// Example: a horizontal block at cell (2,3) with step -1 gives target (1,3), shown at
		// local (0.78, -2.34, -1) under blocksParent.
		int resX = block.x;
		int resY = block.y;
		if (block.rotation == LuxorBlock.Rotation.Horizontal) {
			resX += hint.step;
		} else {
			resY += hint.step;
		}
		hintTarget = new Vector2(resX, resY);
		var cr = new CorData{
			tr = hintsObj, 
			spRenderer = new SpriteRenderer[]{ hintsObj.GetComponent<SpriteRenderer>() },
			v2 = blocksParent.TransformPoint(new Vector3((resX)*0.78f,(-resY)*0.78f, -1))
		};
		StartCoroutine(HintSequence(cr));
	}

	public void BlockOnPlace(LuxorBlock block) {
		bool hintVisible = block.GetHintComponent().GetComponent<SpriteRenderer>().color.a > 0.1f;
		Debug.Log(hintTarget.y + "::" + block.y + " :: " + hintTarget.x + " :: " + block.y);
		// A hint counts as done only while its sprite is visible and the block has snapped exactly
		// onto the stored target cell; then the next hint follows half a second after the fade.
		if (hintVisible && block.x == hintTarget.x && block.y == hintTarget.y) {
			this.ClearHint(new SpriteRenderer[]{ block.GetHintComponent().GetComponent<SpriteRenderer>() }, 0.5f);
			this.Invoke("ShowNextHint", 0.5f);
		}
	}

	void SpawnScarab(int x, int y, string dir) {
		Transform block = null;
		// "v" picks Scarab[0]; any other direction picks Scarab[1].
		if (dir == "v") {
			block = Instantiate(Scarab[0]) as Transform;
			block.parent = blocksParent;
		} else {
			block = Instantiate(Scarab[1]) as Transform;
			block.parent = blocksParent;
		}
		block.localPosition = new Vector3(x * 0.78f, -y * 0.78f, 0);
		StartCoroutine(AnimateBlock(block, 2f));
	}

	void SpawnBlock(int x, int y, int size, LuxorBlock.Rotation rotation) {
		Transform block = null;
		if (rotation == LuxorBlock.Rotation.Horizontal) {
			block = Instantiate(horizontalBlocksPrefabs[size - 2]) as Transform;
			block.parent = blocksParent;
		} else {
			block = Instantiate(verticalBlocksPrefabs[size - 2]) as Transform;
			block.parent = blocksParent;
		}
		LuxorBlock component = block.GetComponent<LuxorBlock>();
		component.x = x;
		component.y = y;
		block.localPosition = new Vector3(x * 0.78f, -y * 0.78f, -1);
		m_blocks.Add(component);

		// Lower rows animate first: row 6 starts at once and row 0 after 1.2 seconds.
		float delay = (6 - y) * 0.2f;
		StartCoroutine(AnimateBlock(block, delay));
		blocksCount++;
	}

	void SpawnMummy(int x, int y) {
		Transform mummy = Instantiate(mummyPrefab) as Transform;
		mummy.parent = blocksParent;
		mummy.localPosition = new Vector3(x * 0.78f, -y * 0.78f, -1);
		var component = mummy.GetComponent<LuxorBlock>();
		component.x = x;
		component.y = y;
		m_blocks.Add(component);
		StartCoroutine(AnimateBlock(mummy, 0));
	}

	/// <summary>
	/// Waits, then fires the block's appear animation on the first Animator found in it or its
	/// children.
	/// </summary>
	IEnumerator AnimateBlock(Transform block, float delay) {
		yield return new WaitForSeconds(delay);
		block.GetComponentInChildren<Animator>().SetTrigger("play");
	}

	/// <summary>
	/// Finish path for level 15: plays the sound after the delay, then goes to the "Brain" scene
	/// with its animation flag set.
	/// </summary>
	IEnumerator WaitSound(float delay) {
		yield return new WaitForSeconds(delay);
		if (Global.instance.userDataManager.SoundEnabled && completeSound != null) {
			AudioSource.PlayClipAtPoint(completeSound, transform.position);
		}
		BrainBoard.ShowAnimation = true;
		Global.instance.fader.FadeToScene("Brain", 3f, false);
		Global.instance.userDataManager.SetLevelCompleted();
		winFlash.SetTrigger("flash");
	}

	public void Win() {
		// Turns off the static hint gate so blocks stop being locked while the scene fades.
		HintHelper.IsHintsInGame = false;
		// Fades out whichever hint is still clearly showing, if there is one.
		var hintRenderer = m_blocks.FirstOrDefault(v=>v.GetHintComponent().GetComponent<SpriteRenderer>().color.a > 0.4f);
		if (hintRenderer) {
			this.ClearHint(new SpriteRenderer[]{ hintRenderer.GetHintComponent().GetComponent<SpriteRenderer>()}, 0.5f);
		}
		if (LevelSelectController.levelToLoad == 15 && !Global.instance.achievementManager.IsEarned("Luxor_finish")) {
			Global.instance.achievementManager.Earn("Luxor_finish");
			StartCoroutine(WaitSound(1f));
		} else {
			if (Global.instance.userDataManager.SoundEnabled && completeSound != null) {
				AudioSource.PlayClipAtPoint(completeSound, new Vector3(0,0,0));
			}
			Global.instance.fader.FadeToScene("LevelSelect", 2f, false);
			Global.instance.userDataManager.SetLevelCompleted();
			winFlash.SetTrigger("flash");
		}
	}

	public void BlockFirstMoved() {
		// Earned on the call where the count of first moves equals blocksCount.
		if(++movedBlocks == blocksCount) {
			Global.instance.achievementManager.Earn("Luxor_osiris");
		}
	}

	void OnBackBtnClicked(string tag) {
		// The button is disabled only when the fader is idle; the fade is requested either way.
		if(Global.instance.fader.state == FadeInOut.State.Normal) {
			Button.Find("common_back_btn").disabled = true;
		}
		// IsHintsInGame is static, so it is cleared before the scene is left.
		HintHelper.IsHintsInGame = false;
		Global.instance.fader.FadeToScene("LevelSelect", 0f, false);
	}
	void OnReloadBtnClicked(string tag) {
		if(Global.instance.fader.state == FadeInOut.State.Normal) {
			Button.Find("common_reload_btn").disabled = true;
		}	
		HintHelper.IsHintsInGame = false;
		Global.instance.fader.FadeToScene(Application.loadedLevelName, 0f, false);
	}
}
