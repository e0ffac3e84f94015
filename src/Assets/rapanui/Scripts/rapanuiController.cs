/*
 * Runs one level of the moai puzzle. Start takes the level text chosen in LevelSelectController,
 * and loadLevel builds the board from it, one prefab per character, recording each moai and
 * counting it in matchings. ShowHint frees only the moai a hint names and plays its direction
 * animation; the two notify methods then clear the animation and queue the next hint.
 * MoaiPutCorrect ends the level once matchings is 0, and MoaiPutWrong reloads the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

public class rapanuiController : HintHelper
{
    public List<TextAsset> levels;
    public List<Transform> objects;
    public readonly Vector3 _boardOffset = new Vector3(-2.5f, 2.5f);
    public Transform[] boardChildren;
    public bool moaiMoving;
    public int matchings;
    /// <summary>
    /// Filled by loadLevel as area[col, row]; a column or row of 9 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int[,] area = new int[9,9];
    public bool gameWon;
    public bool gameLost;
    string _data;
    public Transform boardCenter;
    public AudioSource myAudioSource;
    public List<Transform> Blockes;
    public AudioClip[] sounds;
    rapanuiBoard board;
    /// <summary>
    /// Moai in scan order; m_moiIndex equals each moai's place in this list, and hint indices refer
    /// to it.
    /// </summary>
    private List<rapanuiMoai> m_faces = new List<rapanuiMoai>();
    public Transform m_hintGameObject1;

    void Start()
    {
        Button.Find("common_back_btn").clicked+= OnBackBtnClicked;
        Button.Find("common_reload_btn").clicked+= OnReloadBtnClicked;
        
        Blockes = new List<Transform> ();
        myAudioSource = GetComponent<AudioSource> ();
        _data = levels[LevelSelectController.levelToLoad].text;

        loadLevel (_data);
    }

    void Update()
	{
	}

    public void loadLevel(string data) 
    {
        int m_index = 0;
        board = rapanuiBoard.Parse (data);
        Transform puzzleBoard = GameObject.Find("board").transform;

        if (Global.instance.userDataManager.SoundEnabled) {
            AudioSource.PlayClipAtPoint (sounds [4], this.transform.position);
        }

        // Rows are read from last to first, so moai indices start at the bottom row. Every row
        // uses row 0's width, so a shorter row throws IndexOutOfRangeException.
        for (int row = board.rows.Count-1; row >= 0; row--) {
            for (int col = 0; col < board.rows[0].Length; col++) {
                string obj = board.rows[row][col].ToString();
                int objDet = objectDeterm(obj);
                if (objDet != (-1)) {

                    // Cells are 0.62 apart from _boardOffset, so col 2, row 1 lands at (-1.26,
                    // 1.88).
                    Vector3 pos = new Vector3 (col * .62f, row * -.62f, 0) + _boardOffset;

                    area [col, row] = objDet;

                    var newBlock = Instantiate (objects [objDet]) as Transform;
                    newBlock.parent = puzzleBoard;
                    newBlock.transform.localPosition = pos;

                    Blockes.Add (newBlock);

                    // Indices 0–3 are the four moai kinds; each is paired with the kind four
                    // higher, so 'a' (0) matches 'A' (4).
                    if (objDet == 0 || objDet == 1 || objDet == 2 || objDet == 3) {
                        matchings++;

                        var moai = newBlock.GetComponent<rapanuiMoai> ();
                        m_faces.Add(moai);
                        moai.m_moiIndex = m_index++;
                        moai.setPosition (pos, new Vector2 (col, row));
                        moai.myColour = objDet;

                        // The trigger name is moai followed by objDet + 1.
                        switch(objDet)       
                        {
                        case 0:
                            moai.GetComponentInChildren<Animator>().SetTrigger("moai1");
                            break;
                        case 1:
                            moai.GetComponentInChildren<Animator>().SetTrigger("moai2");
                            break;
                        case 2:
                            moai.GetComponentInChildren<Animator>().SetTrigger("moai3");
                            break;
                        case 3:
                            moai.GetComponentInChildren<Animator>().SetTrigger("moai4");
                            break;
                        }
                        
                        moai.matchingColour = objDet + 4;

                        // A copy of objects[14] is also laid under every moai cell.
                        var newHoll = Instantiate (objects [14]) as Transform;
                        newHoll.parent = puzzleBoard;
                        newHoll.transform.localPosition = pos;

                        Blockes.Add (newHoll);
                    }
                }
            }
        }
        
        StartAnimation ();



        // Hints

        m_faces.ForEach(v=> { v.m_blockedByHint = true;});

        m_hintsCount = board.hints.Count;
        m_moveToDuration = 0.3f;
        Invoke("ShowNextHint", 2.8f);
    }

    public override void ShowHint(int hintNumber)
    {
        base.ShowHint(hintNumber);


        var hint = board.hints[hintNumber];

        m_faces.ForEach(v=> { v.m_blockedByHint = true;});

        // First throws InvalidOperationException if no moai has the hint's index.
        var face = m_faces.First(v=>v.m_moiIndex == hint.index );
        face.m_blockedByHint = false;

        m_hintGameObject1.position= face.position;
  
        // pos names the animator bool: UP sets fUP, which HintMoveNotify later clears.
        m_hintGameObject1.GetComponentInChildren<Animator>().SetBool("f"+hint.pos, true);
        m_hintGameObject1.GetComponentInChildren<Animator>().speed = 1.3f;

        int dir=0;

        // UP 0, DOWN 1, LEFT 2, RIGHT 3; any other text leaves 0.
        if(hint.pos == "UP") dir = 0;
        if(hint.pos == "DOWN") dir = 1;
        if(hint.pos == "LEFT") dir = 2;
        if(hint.pos == "RIGHT") dir = 3;

        rapanuiMoai.s_currentMoveDirection = dir;
    }

    public void HintMoveNotify()
    {
        Debug.Log("notify1");
        var hintAnimator = m_hintGameObject1.GetComponentInChildren<Animator>();
        hintAnimator.SetBool("fUP", false);
        hintAnimator.SetBool("fDOWN", false);
        hintAnimator.SetBool("fLEFT", false);
        hintAnimator.SetBool("fRIGHT", false);
    }

    public void HintMovedNotify()
    {
        Debug.Log("notify2");
        // The next hint appears 0.2 s after a hinted move finishes.
        Invoke("ShowNextHint", 0.2f);
    }

    void StartAnimation () {
        foreach (Transform block in Blockes) {
            // The delay adds 0.1 s per world unit of x and 0.3 s per unit of y, so higher blocks
            // start later; a block at (-1.26, 1.88) waits (1.74 + 11.64) × 0.1 ≈ 1.34 s.
            float waitTime = ((block.position.x + 3f) * 1f + (block.position.y + 2f) * 3f) * 0.1f;
            StartCoroutine (AnimateBlock (block, waitTime));
        }
    }

    void StartWinAnimation () {
        foreach (Transform block in Blockes) {
            // Negating y reverses the order, so on a win the top blocks go first.
            float waitTime = ((block.position.x + 3f) * 1f + (-block.position.y + 2f) * 3f) * 0.1f;
            StartCoroutine (UnAnimateBlock (block, waitTime));
        }
    }

    IEnumerator AnimateBlock (Transform block, float delay) {
        yield return new WaitForSeconds (delay);
        block.GetComponentInChildren<Animator> ().SetTrigger ("play");
    }

    IEnumerator UnAnimateBlock (Transform block, float delay) {
        yield return new WaitForSeconds (delay);
        block.GetComponentInChildren<Animator> ().SetTrigger ("unplay");
    }

    IEnumerator WaitSound(float delay) {
        yield return new WaitForSeconds(delay);
        if (Global.instance.userDataManager.SoundEnabled) {
            if(sounds[2] != null) AudioSource.PlayClipAtPoint (sounds[2], transform.position);
        }
        BrainBoard.ShowAnimation = true;
        Global.instance.fader.FadeToScene("Brain", 3f);
        Global.instance.userDataManager.SetLevelCompleted();
        StartWinAnimation ();
    }

    public void MoaiPutCorrect()
	{
        if (matchings == 0)
		{
            // Level 15 without its achievement earns the achievement and goes through WaitSound to
            // the Brain scene; every other level fades to LevelSelect at once.
            HintHelper.IsHintsInGame = false;

			// uzlaikau
    	    if (LevelSelectController.levelToLoad == 15 && !Global.instance.achievementManager.IsEarned("Rapanui_finish")) {
        	    	Global.instance.achievementManager.Earn("Rapanui_finish");
			// Solved Rapanui puzzle
				BrainBoard.ShowAnimation = true;
	            // After 1 s, WaitSound plays the sound, marks the level complete and starts the
	            // win animation.
	            StartCoroutine(WaitSound(1f));
		   } else {
     	        if (Global.instance.userDataManager.SoundEnabled) {
        	        if(sounds[2] != null) AudioSource.PlayClipAtPoint (sounds[2], transform.position);
	            }
	            Global.instance.fader.FadeToScene ("LevelSelect", 2f);
	            Global.instance.userDataManager.SetLevelCompleted();
	            StartWinAnimation ();
    	    }
		}
	}

	public void MoaiPutWrong()
	{
		// Fading out over 2 s back to the same scene restarts the level.
		moaiMoving = true;
		Global.instance.fader.FadeToScene (Application.loadedLevelName, 2f);
	}

    /// <summary>
    /// Maps a board character to an index into objects; '-' and unknown characters give -1 and
    /// leave the cell empty.
    /// </summary>
    int objectDeterm(string obj) {
        switch (obj) {
            case "-":   return (-1);
            case "a":   return 0;
            case "b":   return 1;
            case "c":   return 2;
            case "d":   return 3;
            case "A":   return 4;
            case "B":   return 5;
            case "C":   return 6;
            case "D":   return 7;
            case "!":   return 8;
            case "#":   return 9;
            case "v":   return 10;
            case "<":   return 11;
            case ">":   return 12;
            case "^":   return 13;
            case " ":
            	// The int form of Random.Range excludes the upper bound, so a space picks one of
            	// objects 14 to 17.
            	return Random.Range (14, 18);
            default:    return (-1);
        }
    }

    void OnBackBtnClicked(string tag)
    {
        // The button is disabled only when the fader is idle, but hints are switched off and the
        // scene change is requested either way, with no fade delay.
        if(Global.instance.fader.state == FadeInOut.State.Normal) {
            Button.Find("common_back_btn").disabled = true;
        }

        HintHelper.IsHintsInGame = false;
        Global.instance.fader.FadeToScene ("LevelSelect", 0f);
    }

    void OnReloadBtnClicked(string tag)
    {
        if(Global.instance.fader.state == FadeInOut.State.Normal) {
            Button.Find("common_reload_btn").disabled = true;
        }

        HintHelper.IsHintsInGame = false;
        Global.instance.fader.FadeToScene (Application.loadedLevelName, 0f);
    }
}
