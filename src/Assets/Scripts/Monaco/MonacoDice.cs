/*
 * Drives one sliding dice on the Monaco grid. A press on the dice arms a drag, and Update turns a
 * drag of more than 0.4 world units into one of four direction codes. move then checks the shared
 * MonacoController.area grid, pushes any dice in the way and sets a destination. Update slides the
 * dice there each frame, and on arrival updatePosition writes its colour back into area, checks
 * the row achievement and reports to the controller. The controller's diceMoving counter goes up
 * at each move start and down at each arrival, and presses are ignored until it is back to zero,
 * so a whole push chain finishes before the next drag starts.
 */
using UnityEngine;

public class MonacoDice : MonoBehaviour 
{
	/// <summary>
	/// Value written into the controller's area cell on arrival; colour 2 jumps over cells holding
	/// 1 to 3 instead of pushing them.
	/// </summary>
	public int colour;
	/// <summary>
	/// Player moves left for this dice; presses are ignored at zero, and only player moves spend
	/// it, not pushes.
	/// </summary>
	public int moves;

	private MonacoController _gameController;

	/// <summary>
	/// Grid cell (column, row), not a world position; other dice find this one by comparing against
	/// it in moveAligned and CheckAligned.
	/// </summary>
	private Vector3 _areaPosition;
	private Vector3 _destinationPosition;
	/// <summary>
	/// World point under the cursor when the press started, used as the origin of the drag vector.
	/// </summary>
	private Vector3 _mousePosition;

	/// <summary>
	/// Sorting order from the scene, restored on arrival after a jump has raised it by one.
	/// </summary>
	private int baseSortingOrder;

	private bool _animationActive;
	private bool _canBeMoved = true;
	/// <summary>
	/// True from move start until arrival; OnMouseDown checks it together with the controller's
	/// diceMoving.
	/// </summary>
	public bool _isMoving;
	private bool _heldDown;
	/// <summary>
	/// Makes the arrival step run once per move; move clears it before each new move.
	/// </summary>
	private bool _positionUpdated;
	private Animator _myAnimator;
	/// <summary>
	/// Set in Update when a player drag started the move, passed to DiceMoved on arrival and then
	/// cleared, so pushed dice report false.
	/// </summary>
	private bool movedByPlayer;

	// Use this for initialization
	void Start () 
	{
		_gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<MonacoController>();
		_myAnimator = GetComponent<Animator>();
		baseSortingOrder = renderer.sortingOrder;
		renderer.sortingOrder = baseSortingOrder;
	}

	// Update is called once per frame
	void Update () 
	{
		if(_animationActive)
		{
			// Steps 0.0875 units per frame toward the target, so a one-cell move of 0.7 takes
			// about 8 frames before it falls within 0.01 and snaps.
			if((transform.localPosition - _destinationPosition).magnitude > 0.01f)
				transform.Translate((_destinationPosition - transform.localPosition).normalized * 0.0875f);
			else if(!_positionUpdated)
			{
				_positionUpdated = true;
				_animationActive = false;
				// Snaps to the exact target so that the rounding in updatePosition lands on the
				// intended cell.
				transform.localPosition = _destinationPosition;
				_isMoving = false;
				// Lowered before updatePosition calls DiceMoved, matching the raise made in move.
				_gameController.diceMoving--;
				updatePosition();
			}
		}

		if(Input.GetMouseButton(0) && _heldDown)
		{
			Vector3 diff = Camera.main.ScreenToWorldPoint(Input.mousePosition) - _mousePosition;
			// -10 means no direction yet; it stays that way until the drag passes 0.4 units on one
			// axis.
			int direction = -10;

			// The x axis is tested first, so a diagonal drag of (0.5, 0.6) counts as horizontal
			// and gives direction 1.
			if(Mathf.Abs(diff.x) > 0.4f)
			{
				// X
				if(diff.x < 0)
				{
					// LEFT
					direction = 3;
				}
				if(diff.x > 0)
				{
					//RIGHT
					direction = 1;
				}
			}
			else if(Mathf.Abs(diff.y) > 0.4f)
			{
				//Y
				if(diff.y < 0)
				{
					//UP
					direction = 2;
				}
				// A drag toward positive world y gives direction 0, which move turns into a step
				// toward a lower row index and a higher local y.
				if(diff.y > 0)
				{
					//DOWN
					direction = 0;
				}
			}

			// The cell as a Vector2, for comparison with the controller's hint start cell.
			Vector2 pos = new Vector2(_areaPosition.x, _areaPosition.y);
			// With hints off, any direction is accepted; with hints on, only the hinted direction
			// from the hinted cell is. A drag below the threshold is retried next frame while the
			// button stays down.
			if ((!HintHelper.IsHintsInGame && direction != -10) || (_gameController.m_hintStartPosition == pos && _gameController.m_hintRequiredDirection == direction))
			{	
				// move clears _heldDown, so one drag yields at most one move attempt, even a
				// blocked one.
				move(_areaPosition, direction, true);
				// _animationActive is set only when move really started a step or jump, so blocked
				// attempts do not notify the controller.
				if(_animationActive)
				{
					movedByPlayer = true;
					_gameController.DiceStartMove();
				}	
			}
		}
	}

	public void setPosition(Vector2 pos, Vector2 areaPos)
	{
		// Cell and local position are set independently; nothing here checks that they agree or
		// writes area.
		_areaPosition = areaPos; 
		transform.localPosition = pos;
	}

	void OnMouseDown()
	{
		// Arms a drag only when no dice on the board is moving, so a press during a push chain is
		// ignored.
		if(!_isMoving && _gameController.diceMoving == 0 && _canBeMoved && moves > 0)
		{
			_heldDown = true;
			_mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	void OnMouseUp()
	{
		_heldDown = false;
	}

	private void updatePosition()
	{
		// Derives the cell from local position using 0.7-unit cells, with rows counting down from
		// the board offset. Example: offset (-2.45, 2.45) and local (-1.05, 0.35) give column
		// round(1.4/0.7)=2 and row round(2.1/0.7)=3.
		_areaPosition = new Vector3(Mathf.Round((transform.localPosition.x - _gameController._boardOffset.x)/ 0.7f), Mathf.Round(( _gameController._boardOffset.y - transform.localPosition.y)/ 0.7f), 0f);
		// The old cell was set to 0 when the move began; this claims the new one.
		_gameController.area[(int)_areaPosition.x, (int)_areaPosition.y] = colour;
		renderer.sortingOrder = baseSortingOrder;
		// Runs after the cell is recomputed, so the achievement check uses the new row.
		CheckAround(_areaPosition);
		_gameController.DiceMoved(movedByPlayer);
		movedByPlayer = false;
	}

	void moveAligned(Vector3 positionCompared, int direction)
	{
		// Moves every dice whose cell equals positionCompared one step the same way as a push.
		// Because that move calls moveAligned on its own next cell, a whole line of touching dice
		// is pushed, and the farthest dice gets its destination first.
		foreach(Transform dice in _gameController.boardDices)
		{
			MonacoDice diceComponent = dice.GetComponent<MonacoDice>();
			if(diceComponent._areaPosition == positionCompared)
			{
				diceComponent.move(diceComponent._areaPosition, direction, false);
			}
		}
	}

	//Achievements
	#region
	bool CheckAligned(Vector3 positionCompared)
	{
		// True if any dice in boardDices sits on that cell with exactly 2 moves left.
		foreach(Transform dice in _gameController.boardDices)
		{
			MonacoDice diceComponent = dice.GetComponent<MonacoDice>();
			if(diceComponent._areaPosition == positionCompared && diceComponent.moves == 2)
			{
				return true;
			}
		}
		return false;
	}

	void CheckAround(Vector2 pos)
	{
		// Only rows are checked: this dice and two more, each with 2 moves left, must form three
		// in a row, with this one at either end or in the middle. Example: this dice at (3,4) with
		// such dice at (4,4) and (5,4) matches right1 && right2.
		bool isTwoDice = (moves == 2) ? true : false;
		bool right1  = CheckAligned(new Vector2((int)pos.x + 1, (int)pos.y));
		bool right2  = CheckAligned(new Vector2((int)pos.x + 2, (int)pos.y));
		bool left1 = CheckAligned(new Vector2((int)pos.x - 1, (int)pos.y));
		bool left2 = CheckAligned(new Vector2((int)pos.x - 2, (int)pos.y));
		
		if((left1 && isTwoDice && right1) || (isTwoDice && right1 && right2) || (left1 && left2 && isTwoDice))
		{
			Global.instance.achievementManager.Earn("Monaco_three_dices");
		}
	}
	#endregion
	
	void move(Vector2 pos, int direction, bool byPlayer)
	{
		// Pushed dice (byPlayer false) move no matter what their own moves count is.
		if(moves > 0 || !byPlayer)
		{	
			// Ends the drag before any check, so a blocked attempt still needs a new press.
			_heldDown = false;
			_positionUpdated = false;
			// movingAllowed turns false when the scan meets a 3; colourBlocked stays true only
			// when the plain one-cell step below should run, and both the jump path and a 3 clear
			// it.
			bool movingAllowed = true;
			bool colourBlocked = true;
			switch(direction)//UP
			{
			case 0:
				{
					// A move toward row 0 must leave the dice on row 1 or higher.
					if(_areaPosition.y > 1)
					{
						int freeSpaceTop = 0;
						if(colour != 2)
						{
							// Scans from the next cell outward for the first 0 or 5, which is
							// where the pushed line can end; meeting a 3 first stops the whole
							// move.
							for(int j = (int)pos.y - 1; j >= 0; j--)
							{
								int tempColour = _gameController.area[(int)pos.x, j];
								if(tempColour == 3)
								{
									movingAllowed = false;
									colourBlocked = false;
									break;
								}
								if(tempColour == 0 || tempColour == 5)
								{
									freeSpaceTop = j;
									break;
								}
							}
							
							// Having no such cell at row 1 or beyond cancels the move; this
							// includes the 3 case, which leaves freeSpaceTop at 0.
							if(freeSpaceTop < 1)
							{
								movingAllowed = false;
								return;
							}
							
							if(movingAllowed)
							{
								// Pushes the dice in the next cell first, then frees this cell;
								// the destination itself is set by the colourBlocked step.
								moveAligned(new Vector2((int)pos.x, (int)pos.y - 1), direction);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								_myAnimator.speed = 2.0f;
							}
						}
						
						if(colour == 2 && byPlayer)
						{
							// Starts at 1 and grows for each cell holding 1 to 3, so the dice
							// lands on the first cell past the run. Example: from row 5 with rows
							// 4 and 3 holding dice, jumpHeight is 3 and the dice lands on row 2.
							int jumpHeight = 1;
							for(int j = (int)pos.y - 1; j >= 0; j--)
							{
								int tempColour = _gameController.area[(int)pos.x, j];
								if(tempColour >=1 && tempColour <= 3)
								{
									jumpHeight++;
								}
								else break;
							}
							
							if(_areaPosition.y - jumpHeight >= 1)
							{
								colourBlocked = false;
								// Drawn one order higher so it passes over the dice it jumps.
								renderer.sortingOrder = baseSortingOrder + 1;
								_destinationPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + jumpHeight * 0.7f);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								// The animator slows as the jump lengthens, for example 2/3 for a
								// three-cell jump, so the clip plays more slowly over the longer
								// slide.
								_myAnimator.speed = 2.0f / jumpHeight;	
								_isMoving = true;
								_gameController.diceMoving++;
								_animationActive = true;
								_myAnimator.SetTrigger("up");
								moves--;
								_gameController._totalMoves--;
								if(Global.instance.userDataManager.SoundEnabled && _gameController.sounds[1] != null)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
							}
							else return;
						}
						
						// A pushed colour-2 dice is pushed like the others and passes the push on.
						if(colour == 2  && !byPlayer)
						{
							moveAligned(new Vector2((int)pos.x, (int)pos.y - 1), direction);
							_gameController.area[(int)pos.x, (int)pos.y] = 0;
							_myAnimator.speed = 2.0f;
						}
						
						// One-cell step; only a player step spends moves and the controller's
						// _totalMoves and plays a sound.
						if(colourBlocked)
						{
							_destinationPosition = new Vector2(transform.localPosition.x, transform.localPosition.y + 0.7f);
							_animationActive = true;
							
							if(byPlayer)
							{
								_myAnimator.SetTrigger("up");
								moves--;
								_gameController._totalMoves -= 1;
								if(Global.instance.userDataManager.SoundEnabled)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
							}
							_isMoving = true;
							// Each started move adds one; the arrival in Update removes it.
							_gameController.diceMoving += 1;
						}
					}
					break;
				}
			case 1://RIGHT
				{
					// Columns follow the row rules: a move to the right must end on column 7 or
					// less.
					if(_areaPosition.x < 7)
					{
						int freeSpaceTop = 0;
						if(colour != 2)
						{
							for(int j = (int)pos.x + 1; j <= 9; j++)
							{
								int tempColour = _gameController.area[j, (int)pos.y];
								if(tempColour == 3)
								{
									movingAllowed = false;
									colourBlocked = false;
									break;
								}
								if(tempColour == 0 || tempColour == 5)
								{
									freeSpaceTop = j;
									break;
								}
							}

							
							// A free cell past column 7 cancels the move.
							if(freeSpaceTop > 7)
							{
								movingAllowed = false;
								return;
							}
							
							if(movingAllowed)
							{
								moveAligned(new Vector2((int)pos.x + 1, (int)pos.y), direction);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								_myAnimator.speed = 2.0f;
							}
						}
						
						if(colour == 2 && byPlayer)
						{
							int jumpWidth = 1;
							for(int j = (int)pos.x + 1; j <= 9; j++)
							{
								int tempColour = _gameController.area[j, (int)pos.y];
								if(tempColour >= 1 && tempColour <= 3)
								{
									jumpWidth++;
								}
								else break;
							}
							
							if(_areaPosition.x + jumpWidth <= 7)
							{
								colourBlocked = false;
								renderer.sortingOrder = baseSortingOrder + 1;
								_destinationPosition = new Vector2(transform.localPosition.x + jumpWidth * 0.7f, transform.localPosition.y);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								_myAnimator.speed = 2.0f / jumpWidth;		
								_isMoving = true;
								_gameController.diceMoving++;
								_animationActive = true;
								_myAnimator.SetTrigger("right");
								moves--;
								_gameController._totalMoves -= 1;
								if(Global.instance.userDataManager.SoundEnabled)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
							}
							else return;
						}
						
						if(colour == 2  && !byPlayer)
						{
							moveAligned(new Vector2((int)pos.x + 1, (int)pos.y), direction);
							_gameController.area[(int)pos.x, (int)pos.y] = 0;
							_myAnimator.speed = 2.0f;
						}
						
						if(colourBlocked)
						{
							_destinationPosition = new Vector2(transform.localPosition.x + 0.7f, transform.localPosition.y);
							_animationActive = true;
							
							if(byPlayer)
							{
								_myAnimator.SetTrigger("right");
								moves--;
								_gameController._totalMoves -= 1;
								if(Global.instance.userDataManager.SoundEnabled)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
							}
							_isMoving = true;
							_gameController.diceMoving += 1;
						}
					}
					break;
				}
			case 2://DOWN
				{
					// Works like direction 1 but along rows, toward a higher row index and a lower
					// local y.
					if(_areaPosition.y < 7)
					{
						int freeSpaceTop = 0;
						if(colour != 2)
						{
							for(int j = (int)pos.y + 1; j <= 9; j++)
							{
								int tempColour = _gameController.area[(int)pos.x, j];
								if(tempColour == 3)
								{
									movingAllowed = false;
									colourBlocked = false;
									break;
								}
								if(tempColour == 0 || tempColour == 5)
								{
									freeSpaceTop = j;
									break;
								}
							}
							
							if(freeSpaceTop > 7)
							{
								movingAllowed = false;
								return;
							}
							
							if(movingAllowed)
							{
								moveAligned(new Vector2((int)pos.x, (int)pos.y + 1), direction);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								_myAnimator.speed = 2.0f;
								_animationActive = true;
							}
						}
						
						if(colour == 2 && byPlayer)
						{
							int jumpHeight = 1;
							for(int j = (int)pos.y + 1; j <= 9; j++)
							{
								int tempColour = _gameController.area[(int)pos.x, j];
								if(tempColour >=1 && tempColour <= 3)
								{	
									jumpHeight++;
								}
								else break;
							}
							
							if(_areaPosition.y + jumpHeight <= 7)
							{
								colourBlocked = false;
								renderer.sortingOrder = baseSortingOrder + 1;
								_destinationPosition = new Vector2(transform.localPosition.x, transform.localPosition.y - jumpHeight * 0.7f);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								_myAnimator.speed = 2.0f / jumpHeight;	
								_isMoving = true;
								_gameController.diceMoving++;	
								_animationActive = true;
								_myAnimator.SetTrigger("down");
								moves--;
								_gameController._totalMoves -= 1;
								if(Global.instance.userDataManager.SoundEnabled)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
							}
							else return;
						}
						
						if(colour == 2  && !byPlayer)
						{
							moveAligned(new Vector2((int)pos.x, (int)pos.y + 1), direction);
							_gameController.area[(int)pos.x, (int)pos.y] = 0;
							_myAnimator.speed = 2.0f;
						}
						
						if(colourBlocked)
						{
							_destinationPosition = new Vector2(transform.localPosition.x, transform.localPosition.y - 0.7f);
							_animationActive = true;
							
							if(byPlayer)
							{
								_myAnimator.SetTrigger("down");
								moves--;
								_gameController._totalMoves -= 1;
								if(Global.instance.userDataManager.SoundEnabled)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
								
							}
							_isMoving = true;
							_gameController.diceMoving += 1;
						}
					}
					break;
				}
			case 3://LEFT
				{
					// Mirrors direction 0 along columns: the dice must end on column 1 or more.
					if(_areaPosition.x > 1)
					{
						int freeSpaceTop = 0;
						if(colour != 2)
						{
							for(int j = (int)pos.x - 1; j >= 0; j--)
							{
								int tempColour = _gameController.area[j, (int)pos.y];
								if(tempColour == 3)
								{
									movingAllowed = false;
									colourBlocked = false;
									break;
								}
								if(tempColour == 0 || tempColour == 5)
								{
									freeSpaceTop = j;
									break;
								}
							}

							if(freeSpaceTop < 1)
							{
								movingAllowed = false;
								return;
							}

							if(movingAllowed)
							{
								moveAligned(new Vector2((int)pos.x - 1, (int)pos.y), direction);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								_myAnimator.speed = 2.0f;
								_destinationPosition = new Vector2(transform.localPosition.x - 0.7f, transform.localPosition.y);
								_animationActive = true;
								
								if(byPlayer)
								{
									_myAnimator.SetTrigger("left");
								}
							}
						}
						
						if(colour == 2 && byPlayer)
						{
							int jumpWidth = 1;
							for(int j = (int)pos.x - 1; j >= 0; j--)
							{
								int tempColour = _gameController.area[j, (int)pos.y];
								if(tempColour >= 1 && tempColour <= 3)
								{
									jumpWidth++;
								}
								else break;
							}
							
							if(_areaPosition.x - jumpWidth >= 1)
							{
								colourBlocked = false;
								renderer.sortingOrder = baseSortingOrder + 1;
								_destinationPosition = new Vector2(transform.localPosition.x - jumpWidth * 0.7f, transform.localPosition.y);
								_gameController.area[(int)pos.x, (int)pos.y] = 0;
								_myAnimator.speed = 2.0f / jumpWidth;		
								_isMoving = true;
								_gameController.diceMoving++;
								_animationActive = true;
								_myAnimator.SetTrigger("left");
								moves--;
								_gameController._totalMoves -= 1;
								if(Global.instance.userDataManager.SoundEnabled)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
							}
							else return;
						}

						if(colour == 2  && !byPlayer)
						{
							moveAligned(new Vector2((int)pos.x - 1, (int)pos.y), direction);
							_gameController.area[(int)pos.x, (int)pos.y] = 0;
							_myAnimator.speed = 2.0f;
						}

						if(colourBlocked)
						{
							_destinationPosition = new Vector2(transform.localPosition.x - 0.7f, transform.localPosition.y);
							_animationActive = true;
							
							if(byPlayer)
							{
								_myAnimator.SetTrigger("left");
								moves--;
								_gameController._totalMoves -= 1;
								if(Global.instance.userDataManager.SoundEnabled)
								{
									AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
								}
							}
							_isMoving = true;
							_gameController.diceMoving += 1;
						}
					}
					break;
				}
			}
		}
	}
}
