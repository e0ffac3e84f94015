/*
 * Builds a dice puzzle level from XML text, placing dice and goal objects on a 0.7-unit grid under
 * the scene object named board, and decides the outcome once the move budget runs out. loadLevel
 * sums every dice number into _totalMoves and records each cell's kind in area. DiceStartMove
 * hides the current hint, and DiceMoved either shows the next hint or, once _totalMoves is 0 and
 * nothing is moving, checks every goal and then wins or reloads the level. Hints are a pair of
 * marker sprites moved from a start cell to an end cell by the HintSequence coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonacoController : HintHelper
{
	public List<TextAsset> levels;
    /// <summary>
    /// objects[0] is the goal prefab and objects[1] to [3] the dice prefabs, indexed by the colour
    /// value from colourDeterm.
    /// </summary>
    public List<Transform> objects;
	public List<Transform> boardDices;
	public List<Transform> boardGoals;
	public Transform[] boardChildren;
	
    public GameObject m_hintGameObject1;
    public GameObject m_hintGameObject2;

    public int diceMoving = 0;
	public int matchings = 0;
	public bool gameWon = false;
	public bool gameLost = false;
	
	private string _data;
	/// <summary>
	/// Sum of all dice numbers at load; DiceMoved evaluates the board only when this is 0.
	/// </summary>
	public int _totalMoves = 0;
	/// <summary>
	/// One-shot flag set by colourDeterm for an upper-case cell and cleared once that cell's goal
	/// is created.
	/// </summary>
	private bool createUnderGlow = false;
	private MonacoBoard board;
	/// <summary>
	/// World offset of grid cell (0, 0); each cell is placed at (0.7x, -0.7y) plus this.
	/// </summary>
	public readonly Vector3 _boardOffset = new Vector3(-2.7f, 2.8f);
	/// <summary>
	/// Indexed [x, y], so a level can be at most 10 cells wide and tall. 0 means empty, 1 to 3 a
	/// dice colour, and 5 a goal-only cell.
	/// </summary>
	public int[,] area = new int[10, 10];
	public Transform boardCenter;
	public AudioClip[] sounds;
	
    // hint for colution data
    public Vector2 m_hintStartPosition;
    /// <summary>
    /// 0 when the hint moves to a lower row index, 1 to the right, 3 to the left, 2 otherwise; set
    /// in ShowHint.
    /// </summary>
    public int m_hintRequiredDirection;


    void Start()
	{ 	
        m_moveToDuration = 0.2f;

        Button.Find("common_back_btn").clicked += OnBackBtnClicked;
		Button.Find("common_reload_btn").clicked += OnReloadBtnClicked;

        _data = levels[LevelSelectController.levelToLoad].text;
		loadLevel(_data);
	}
	
	public void loadLevel(string data)
	{
        board = MonacoBoard.Parse(data);

        Transform boardPr = GameObject.Find("board").transform;

        // Creating Board
        for (int y = board.rows.Count - 1; y >= 0; y--)
            for (int x = 0; x < board.rows[0].Length; x++)           
            {
                char c = board.rows[y][x];
                // colourDeterm must run before the createUnderGlow check below, because an
                // upper-case letter sets that flag as a side effect.
                int choice = colourDeterm(c);
                if (choice == -1)
                    continue;
                int move = numberDeterm(c);

                // Example: cell (2, 3) lands at (1.4 - 2.7, -2.1 + 2.8) = (-1.3, 0.7).
                Vector3 position = new Vector3(x * 0.7f, y * -0.7f, 0) + _boardOffset;

                area[x, y] = choice;
                // Goal-only cells are stored as 5 so they stay distinct from the 0 left in empty
                // and skipped cells.
                if (choice == 0)
                    area[x, y] = 5;

                // Creating both goals - bg and dice
                if (createUnderGlow)
                {
                    Transform goal = Instantiate(objects[0]) as Transform;
                    MonacoGoal mGoal = goal.GetComponent<MonacoGoal>();
                    goal.parent = boardPr;
                    mGoal.setPosition(position,new Vector2(x,y));
                    boardGoals.Add(goal);
                    matchings++;
                    createUnderGlow = false;
                }
                // Creating dices
                Transform selectedDice = Instantiate(objects[choice]) as Transform;
                if (choice >= 1 && choice <= 3)
                {
                    MonacoDice dice = selectedDice.GetComponent<MonacoDice>();
                    selectedDice.parent = boardPr;
                    dice.setPosition(position, new Vector2(x, y));
                    dice.colour = choice;
                    dice.moves = move;
                    boardDices.Add(selectedDice);
                }
                // Create only dice's goal
                if (choice == 0)
                {
                    MonacoGoal mGoal = selectedDice.GetComponent<MonacoGoal>();
                    selectedDice.parent = boardPr;
                    mGoal.setPosition(position, new Vector2(x, y));
                    boardGoals.Add(selectedDice);
                    matchings++;
                }
                // Goal-only cells add 0, so the budget is the sum of the dice numbers.
                _totalMoves += move;

                //Numbers on dices -- FOR ANIMAITONS -- PLAY!

                if (choice == 1)
                {
                    switch (move)
                    {
                        case 1:
                            selectedDice.GetComponent<Animator>().Play("setWhite1");
                            break;
                        case 2:
                            selectedDice.GetComponent<Animator>().Play("setWhite2");
                            break;
                        case 3:
                            selectedDice.GetComponent<Animator>().Play("setWhite3");
                            break;
                        case 4:
                            selectedDice.GetComponent<Animator>().Play("setWhite4");
                            break;
                    }
                }
                if (choice == 2)
                {
                    switch (move)
                    {
                        case 1:
                            selectedDice.GetComponent<Animator>().Play("setYellow1");
                            break;
                        case 2:
                            selectedDice.GetComponent<Animator>().Play("setYellow2");
                            break;
                        case 3:
                            selectedDice.GetComponent<Animator>().Play("setYellow3");
                            break;
                        case 4:
                            selectedDice.GetComponent<Animator>().Play("setYellow4");
                            break;
                    }
                }
                if (choice == 3)
                {
                    switch (move)
                    {
                        case 1:
                            selectedDice.GetComponent<Animator>().Play("setRed1");
                            break;
                        case 2:
                            selectedDice.GetComponent<Animator>().Play("setRed2");
                            break;
                        case 3:
                            selectedDice.GetComponent<Animator>().Play("setRed3");
                            break;
                        case 4:
                            selectedDice.GetComponent<Animator>().Play("setRed4");
                            break;
                    }
                }
            }

        m_hintsCount = board.hints.Count;

        // The first hint appears 1 s after loading.
        Invoke("ShowNextHint", 1.0f);
    }

    public override void ShowHint(int hintNumber)
    {
        base.ShowHint(hintNumber);


       var hint1 =  new CorData()
        {
            f = 1, // duration,
            tr = m_hintGameObject1.transform,
            spRenderer = new SpriteRenderer[] { m_hintGameObject1.GetComponent<SpriteRenderer>(), m_hintGameObject2.GetComponent<SpriteRenderer>() }
        };
        var hint = board.hints[hintNumber];
        Vector3 startPosition = new Vector3(hint.sx * 0.7f, hint.sy * -0.7f, 0) + _boardOffset;
        Vector3 endPosition = new Vector3(hint.fx * 0.7f, hint.fy * -0.7f, 0) + _boardOffset;
        // The direction comes from the start and end cells, and the vertical test runs last, so it
        // overrides a horizontal one. With integer cells the 0.2 thresholds mean any nonzero
        // difference: (3, 4) to (3, 2) gives 0, (1, 1) to (4, 1) gives 1, and a move to a higher
        // row index stays 2.
        int requiredDirection = 2;
        if((hint.sx - hint.fx) > 0.2f)
            requiredDirection = 3;
        if ((hint.sx - hint.fx) < -0.2f)
            requiredDirection = 1;
        if ((hint.sy - hint.fy) > 0.2f)
            requiredDirection = 0;

        m_hintRequiredDirection = requiredDirection;
        m_hintStartPosition = new Vector2(hint.sx, hint.sy);

        // Both markers start on the start cell; HintSequence, started by name, receives the end
        // position in hint1.v2.
        m_hintGameObject2.transform.position = m_hintGameObject1.transform.position = startPosition;
        hint1.v2 = endPosition;
        StartCoroutine("HintSequence", hint1);
    }

    public void DiceStartMove()
    {
        // Fades both hint markers out over 0.1 s, but only while hints are active.
        if (IsHintsInGame)
            ClearHint(new SpriteRenderer[] { m_hintGameObject1.GetComponent<SpriteRenderer>(), m_hintGameObject2.GetComponent<SpriteRenderer>() }, 0.1f);
    }

    public void DiceMoved(bool byPlayer)
    {
        // Evaluates only once the move budget is spent and the game is not yet won. A call made
        // while dice still move does nothing, so a later call must repeat the test.
        if (_totalMoves == 0 && gameWon == false)
        {
			bool anyDiceMoving = false;
            // A dice counts as moving through its own _isMoving flag, and the diceMoving counter
            // must also be 0.
            foreach(Transform t in boardDices)
            {
                MonacoDice mDice = t.GetComponent<MonacoDice>();
                anyDiceMoving |= mDice._isMoving;
            }
			Debug.Log(diceMoving);
            if (diceMoving == 0 && !anyDiceMoving)
            {
                if (CheckSolution())
				{
					gameWon = true;
                    IsHintsInGame = false;

                    // Index 15 is treated as the last level; the Brain scene is reached only the
                    // first time Monaco_finish is earned.
                    bool lastLevel = LevelSelectController.levelToLoad == 15;

                    if (lastLevel && !Global.instance.achievementManager.IsEarned("Monaco_finish"))
                    {
                        Global.instance.achievementManager.Earn("Monaco_finish");
                        // WaitSound delays the sound, fade and completion by 1 s.
                        StartCoroutine(WaitSound(1f));
                    }
                    else
					{
					// sounds[2] plays on a win and sounds[3] on a loss, so sounds needs at least
					// four entries.
					if(Global.instance.userDataManager.SoundEnabled && sounds[2] != null)
						AudioSource.PlayClipAtPoint(sounds[2], transform.position);
                    Global.instance.fader.FadeToScene("LevelSelect", 2f, false);
					Global.instance.userDataManager.SetLevelCompleted();
                    AnimateGlow();
					}
                }
                else
				{
					if(Global.instance.userDataManager.SoundEnabled && sounds[3] != null)
						AudioSource.PlayClipAtPoint(sounds[3], transform.position);
                    // A failed board reloads the current level after a 3 s fade, still glowing the
                    // goals that were satisfied.
                    Global.instance.fader.FadeToScene(Application.loadedLevelName, 3f, false);
                    AnimateGlow();
				}
            }
        }
		else if(byPlayer)
        {
            // Any call that skips the evaluation, including one after a win, requests the next
            // hint when the move came from the player.
            ShowNextHint();
        }
    }

    IEnumerator WaitSound(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (Global.instance.userDataManager.SoundEnabled && sounds[2] != null)
            AudioSource.PlayClipAtPoint(sounds[2], transform.position);
        // Same finish steps as the win branch of DiceMoved, but it fades to Brain with
        // BrainBoard.ShowAnimation set.
        BrainBoard.ShowAnimation = true;
        Global.instance.fader.FadeToScene("Brain", 3f, false);
        Global.instance.userDataManager.SetLevelCompleted();
        AnimateGlow();
    }

    void AnimateGlow()
    {
		foreach(Transform t in boardGoals)
		{
			MonacoGoal mGoal = t.GetComponent<MonacoGoal>();
			// Only goals that report Valid glow.
			if(mGoal.Valid)
			{
				mGoal.ShowGlow();
			}
		}
	}
	
	bool CheckSolution()
	{
		bool result = true;
		int counter = 0;

		// Every goal is checked with no early exit, so counter holds the number of satisfied
		// goals; Monaco_unlucky is earned whenever it stays 0.
		foreach(Transform t in boardGoals)
		{
			MonacoGoal mGoal = t.GetComponent<MonacoGoal>();
			if(!mGoal.CheckValid())
			{
                result = false;
            }
            else
            {
                counter++;
            }
        }
        if (counter == 0)
        {
            Global.instance.achievementManager.Earn("Monaco_unlucky");
        }
        return result;
    }

    int colourDeterm(char obj)
    {
		if (obj == '#' || obj == ' ')
			return -1;
		if (obj == '%')
			return 0; // wheels goal
		// Characters below 'a' are shifted by 0x20, which turns an upper-case letter into lower
		// case and marks the cell for an under-glow goal.
		if (obj < 'a')
		{
			obj = (char)(obj + 0x20);
			createUnderGlow = true;
		}
		// obj - 97 maps 'a' to dices[0], so 'C' becomes 'c' and reads dices[2].type.
		return int.Parse(board.dices[obj - 97].type);
	}
	
	int numberDeterm(char obj)
    {
		// Same mapping as colourDeterm, but it reads the dice number and leaves createUnderGlow
		// alone, so calling it second changes nothing.
		if (obj == '#' || obj == ' ')
			return -1;
		if (obj == '%')
			return 0; // wheels goal
		if (obj < 'a')
		{
			obj = (char)(obj + 0x20);
		}
		return int.Parse(board.dices[obj - 97].nr);
	}
    #region Buttons
    void OnBackBtnClicked (string tag)
	{
		// Disables the button only while the fader is idle, then stops hints and fades to
		// LevelSelect at once.
		if (Global.instance.fader.state == FadeInOut.State.Normal) 
		{
			Button.Find("common_back_btn").disabled = true;
		}
        IsHintsInGame = false;
        Global.instance.fader.FadeToScene("LevelSelect", 0f, false);
	}
	
	void OnReloadBtnClicked (string tag)
	{
		if (Global.instance.fader.state == FadeInOut.State.Normal) 
		{
			Button.Find("common_reload_btn").disabled = true;
		}
        
        IsHintsInGame = false;
        // Fades back into the current scene by name, restarting the level.
        Global.instance.fader.FadeToScene(Application.loadedLevelName, 0f, false);
    }

    #endregion
}
