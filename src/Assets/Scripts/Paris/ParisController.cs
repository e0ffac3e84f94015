/*
 * Runs a Paris level. Start hooks the back and reload buttons and makes 15 rotated copies of both
 * the editable sector singleAngle and the target sector tSingleAngle. LoadLevel then parses the
 * chosen level's XML into target glass pieces and schedules the first hint. GlassMoved re-checks
 * the board after a piece moves: a full match in CheckSolution fades out and plays the win
 * animation, while a properly placed hint only advances to the next hint. The static
 * HintHelper.IsHintsInGame flag is cleared on completion, back and reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ParisController : HintHelper 
{
	/// <summary>
	/// Scale applied to each loaded target piece, on x and y only.
	/// </summary>
	private const float tScale = 7.14f;
	public GameObject board;
	public GameObject finishGlow;
	public GameObject glass;
	public List<TextAsset> levels;
	public List<GameObject> mirroredAngles;
	public GameObject singleAngle;
	public List<Sprite> Sprites;
	public GameObject tBoard;
	public List<GameObject> tMirroredAngles;
	public GameObject tSingleAngle;
	public int higherLayer = 5;
	
	private List<GameObject> loadedGlass;
	
	private bool winAnimation;
	
	public AudioClip completeSound;


	private ParisBoard boardData;
	public ParisBoard.Hints m_hint;
	
	//Chceking solution
	public bool CheckSolution()
	{
		int count = 0;
		foreach(Transform glass in singleAngle.transform)
		{
			glass.GetComponent<ParisGlass>().onGoodPosition = false;
		}
		
		foreach(Transform firstG in tSingleAngle.transform)
		{
			foreach(Transform secondG in singleAngle.transform)
			{
				// The onGoodPosition flag stops one placed piece from matching two identical
				// targets; Unity's Vector3 == is approximate, so tiny float drift still matches.
				if(!secondG.GetComponent<ParisGlass>().onGoodPosition && firstG.localPosition == secondG.localPosition && firstG.GetComponent<SpriteRenderer>().sprite == secondG.GetComponent<SpriteRenderer>().sprite)
				{
					count++;
					secondG.GetComponent<ParisGlass>().onGoodPosition = true;
					break;
				}
			}
		}
		Debug.Log(count + " / " + tSingleAngle.transform.childCount);
		// Extra placed pieces do not block success; only the targets need partners. Example: 3
		// targets and 4 placed pieces, 3 of them matching, returns true.
		if(count == tSingleAngle.transform.childCount)
		{
			return true;
		}
		else return false;
	}

	private IEnumerator WaitSound(float delay)
	{
		yield return new WaitForSeconds(delay);
		if(Global.instance.userDataManager.SoundEnabled && completeSound != null)
		{
			AudioSource.PlayClipAtPoint(completeSound, transform.position);
		}
		
		// Runs after the delay, so the fade to the Brain scene and the completion record follow
		// the sound.
		BrainBoard.ShowAnimation = true;
		Global.instance.fader.FadeToScene("Brain",3.0f,false);
		Global.instance.userDataManager.SetLevelCompleted();
		
		StartWinAnimation();
	}
	
	public void GlassMoved(bool hintPlacedProperly)
	{
		//Achievements
		#region
		if(CheckForThriftAchievement())
		{
			Global.instance.achievementManager.Earn("Paris_thrift");
		}
		#endregion
	
		if(CheckSolution())
		{
			m_hint = null;
			HintHelper.IsHintsInGame = false;

			// Level index 15 goes to the Brain scene only the first time; once the achievement is
			// earned, it ends like any other level.
			if (LevelSelectController.levelToLoad == 15 && !Global.instance.achievementManager.IsEarned("Paris_finish"))
			{
				Global.instance.achievementManager.Earn("Paris_finish");
				StartCoroutine(WaitSound(1.0f));
			}
			else
			{
				if(Global.instance.userDataManager.SoundEnabled && completeSound != null)
				{
					AudioSource.PlayClipAtPoint(completeSound,Vector3.zero);
				}
				Global.instance.fader.FadeToScene("LevelSelect",3.0f,false);
				Global.instance.userDataManager.SetLevelCompleted();
				StartWinAnimation();
			}
		} 
		else if(hintPlacedProperly)
		{
			m_hint = null;
			Invoke("ShowNextHint", 0.5f);
		}
	}

	public bool CheckForThriftAchievement()
	{
		// One slot per sprite index; the achievement needs all 20 slots marked by at least one
		// placed piece. A sprite missing from Sprites gives index -1, and the array access throws.
		bool[] checker = new bool[20];
		foreach(Transform Glass in singleAngle.transform)
		{
			int spriteIndex = Sprites.FindIndex(x => x == Glass.GetComponent<SpriteRenderer>().sprite);
			checker[spriteIndex] = true;
		}

		foreach(bool spriteUsed in checker)
		{
			if(!spriteUsed)
			{
				return false;
			}
		}
		return true;
	}

	//Animation
	private void StartWinAnimation()
	{
		foreach(Transform Block in singleAngle.transform)
		{
			// Staggers pieces by x at 0.05 s per unit, so a piece at x=4 starts 0.2 s in.
			float delay = Block.localPosition.x * 0.05f;
			StartCoroutine(AnimateBlock(Block, delay));
		}
		StartCoroutine(AnimateBoard(board.transform, 2.0f));
		StartCoroutine(AnimateBoard(finishGlow.transform, 2.0f));
	}
	private IEnumerator AnimateBlock(Transform block, float delay)
	{
		yield return new WaitForSeconds(delay);
		block.GetComponent<ParisGlass>().animationOn = true;
	}
	private IEnumerator AnimateBoard(Transform block, float delay)
	{
		yield return new WaitForSeconds(delay);
		block.GetComponentInChildren<Animator>().SetTrigger("play");
	}
	//Loading
	private void LoadLevel(string data)
	{
        loadedGlass = new List<GameObject>();
        boardData = ParisBoard.Parse(data);
		int it = 0;
        for (int i = 0; i < boardData.item.Count; i++)
		{
			GameObject go = Instantiate(glass) as GameObject;
			go.transform.parent = tSingleAngle.transform;
			// Item types start at 1; type 1 uses Sprites[0].
			go.GetComponent<SpriteRenderer>().sprite = Sprites[boardData.item[i].type - 1];
			go.GetComponent<ParisGlass>().children = false;
			go.GetComponent<ParisGlass>().targetGlass = true;
            go.transform.localPosition = new Vector3(boardData.item[i].x + 2, boardData.item[i].y, 0);//+2 bo domyslnie sa po lewej stronie
			go.transform.localScale = new Vector3(tScale, tScale, 0);
			// Later items draw above earlier ones, starting from order 5.
			go.transform.GetComponent<SpriteRenderer>().sortingOrder = 5 + it;
			it++;
			loadedGlass.Add (go);
		}
		
		
		
        // m_hintsCount and m_moveToDuration belong to HintHelper; the first hint is shown 1.5 s
        // after loading.
        m_hintsCount = boardData.hints.Count;
		Debug.Log("www"+m_hintsCount);
		m_moveToDuration = 0.3f;
		Invoke ("ShowNextHint", 1.5f);
		
		
	}

	public override void ShowHint(int hintNumber)
	{

		base.ShowHint(hintNumber);
		m_hint = boardData.hints[hintNumber];
		// The shift is written into the parsed hint object itself, so showing the same hint number
		// again adds another 2.
		m_hint.x = m_hint.x + 2;// posuniete domyslnie w lewo


	}

	void Start () 
	{
		Button.Find("common_back_btn").clicked += OnBackBtnClicked;
		Button.Find("common_reload_btn").clicked += OnReloadBtnClicked;

        // The copies are made before LoadLevel adds the target pieces to tSingleAngle.
        mirroredAngles = new List<GameObject>();
        // 22.5 up to 337.5 in steps of 22.5 gives 15 rotated copies.
        for (float i = 22.5f; i < 360; i += 22.5f)
        {
            GameObject go = Instantiate(singleAngle) as GameObject;
			go.transform.parent = board.transform;
            go.transform.localEulerAngles = new Vector3(0, 0, i);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
            mirroredAngles.Add(go);
        }
        for (float i = 22.5f; i < 360; i += 22.5f)
        {
            GameObject go = Instantiate(tSingleAngle) as GameObject;
			go.transform.parent = tBoard.transform;
            go.transform.localEulerAngles = new Vector3(0, 0, i);
            go.transform.localScale = new Vector3(1, 1, 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
            tMirroredAngles.Add(go);
        }
		// levelToLoad indexes levels directly, starting from 0.
		string lvlData = levels[LevelSelectController.levelToLoad].text;
		LoadLevel (lvlData);
	}

	private void OnBackBtnClicked(string tag)
	{
		// The button is disabled only while the fader is idle; the fade is requested either way.
		if (Global.instance.fader.state == FadeInOut.State.Normal)
			Button.Find("common_back_btn").disabled = true;
		// IsHintsInGame is static and read elsewhere, for example by MonacoDice, which accepts
		// only the hinted move while it is true, so it is cleared before leaving.
		HintHelper.IsHintsInGame = false;
		Global.instance.fader.FadeToScene("LevelSelect", 0f, false);
	}
	
	private void OnReloadBtnClicked(string tag)
	{
		if (Global.instance.fader.state == FadeInOut.State.Normal)
			Button.Find("common_reload_btn").disabled = true;
		HintHelper.IsHintsInGame = false;
		// Reloads the current scene by name.
		Global.instance.fader.FadeToScene(Application.loadedLevelName, 0f, false);
	}
}
