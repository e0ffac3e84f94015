/*
 * Controls one sliding piece on the board: a press and a swipe past 0.4 world units choose a
 * direction, returnLastObject scans the controller's shared area grid for where the piece stops,
 * and Update glides it there. On arrival updatePosition reads the tile underneath and scores a
 * match, marks a wrong placement, follows an arrow tile into a new slide, or writes 9 into its
 * cell so later scans stop in front of it. The controller's moaiMoving flag is shared by every
 * piece, so a new press is refused while any piece has it set, and hint mode limits swipes to
 * s_currentMoveDirection.
 */
using UnityEngine;

public class rapanuiMoai : MonoBehaviour
{

    public Transform child;
    /// <summary>
    /// Tile value in area that counts as the correct spot; checked before any other tile rule in
    /// updatePosition.
    /// </summary>
    public int matchingColour;
    public int myColour;
    private rapanuiController _gameController;
    public bool _animationActive;
    /// <summary>
    /// Local-space target of the current glide, set by returnLastObject and moved one cell back by
    /// determEnd.
    /// </summary>
    private Vector3 _destinationPosition;
    private Vector3 _mousePosition;
    private Vector3 _position;
    /// <summary>
    /// Grid indices (x column, y row) derived from the local position; fractional until rounded.
    /// </summary>
    private Vector3 _areaPosition;
    private bool _heldDown = false;
    public int m_moiIndex;

    private int _currentTileValue;
    bool _isMoving = false;
    /// <summary>
    /// Static, so one allowed direction (0 up, 1 down, 2 left, 3 right, as CanMove is called)
    /// applies to every piece.
    /// </summary>
    public static int s_currentMoveDirection = 0;
    Animator _myAnimator;
    bool _goToEnd = false;
    private bool _canBeMoved = true;
    bool _blockedByArrow = false;

    [HideInInspector] public bool m_blockedByHint = false;

    /// <summary>
    /// Set when a swipe reports a hint move, so Update can report completion once the piece stops.
    /// </summary>
    bool notifController = false;

    public Vector2 position
    {
        get
        {
            return _position;
        }
        set
        {
            _position = value;
        }
    }

    /// <summary>
    /// Tiles 0 to 3 and 9 stop the piece one cell short: the destination steps 0.62 back against
    /// the direction, e.g. moving up to row 2 ends at row 3. Any other tile lets it land on that
    /// cell. If the resulting spot is where it already stands on an arrow tile, the arrow counts as
    /// blocked and the shared moving flag is cleared so play can continue.
    /// </summary>
    public void determEnd(int obj, string direction)
    {
        if (obj >= 0 && obj <= 3 || obj == 9)
        {
            _goToEnd = false;
        }
        else
        {
            _goToEnd = true;
        }

        if (!_goToEnd)
        {

            if (direction == "up")
            {
                _destinationPosition.y -= 0.62f;
            }

            if (direction == "down")
            {
                _destinationPosition.y += 0.62f;
            }


            if (direction == "left")
            {
                _destinationPosition.x += 0.62f;
            }

            if (direction == "right")
            {
                _destinationPosition.x -= 0.62f;
            }


        }

        if (_position == _destinationPosition && _currentTileValue >= 10 && _currentTileValue <= 13)
        {
            _gameController.moaiMoving = false;
            _blockedByArrow = true;
        }
        else
        {
            _blockedByArrow = false;
        }
    }

	bool IsBlockedByHint()
	{
		return HintHelper.IsHintsInGame && m_blockedByHint;
	}

    /// <summary>
    /// Scans from the neighbouring cell outward; tiles 14 to 18 are passed over and the first other
    /// tile ends the scan and is returned. Rows grow downward (y = offset.y - i * 0.62), columns
    /// rightward. Indices 0 to 9 are assumed on each axis; with nothing found the result is -1 and
    /// no glide starts.
    /// </summary>
    public int returnLastObject(Vector2 pos, string direction)
    {
        _heldDown = false;

        _gameController.myAudioSource.Play();

        // The cell being left becomes 14, which later scans pass over, unless it is an arrow tile,
        // which must stay on the board.
        if (_currentTileValue < 10 || _currentTileValue > 13)
        {
            _gameController.area[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)] = 14;
        }
        else
        {
            _animationActive = false;
        }

        if (direction == "up")
        {
            for (int i = Mathf.RoundToInt(pos.y) - 1; i >= 0; i--)
            {

                int _detectedTile = _gameController.area[Mathf.RoundToInt(pos.x), i];

                if ((_detectedTile >= 14) && (_detectedTile <= 18))
                {
                    continue;
                }

                else
                {
                    _destinationPosition = new Vector2(transform.localPosition.x, _gameController._boardOffset.y - (i) * 0.62f);
                    determEnd(_detectedTile, direction);
                    _animationActive = true;
                    return _detectedTile;
                }
            }
        }

        if (direction == "down")
        {
            for (int i = Mathf.RoundToInt(pos.y) + 1; i <= 9; i++)
            {

                int _detectedTile = _gameController.area[Mathf.RoundToInt(pos.x), i];

                if ((_detectedTile >= 14) && (_detectedTile <= 18))
                {
                    continue;
                }

                else
                {
                    _destinationPosition = new Vector2(transform.localPosition.x, _gameController._boardOffset.y - (i) * 0.62f);
                    determEnd(_detectedTile, direction);
                    _animationActive = true;
                    return _detectedTile;
                }
            }
        }


        if (direction == "left")
        {
            for (int i = Mathf.RoundToInt(pos.x) - 1; i >= 0; i--)
            {

                int _detectedTile = _gameController.area[i, Mathf.RoundToInt(pos.y)];

                if ((_detectedTile >= 14) && (_detectedTile <= 18))
                {
                    continue;
                }


                else
                {
                    _destinationPosition = new Vector2(_gameController._boardOffset.x + (i) * 0.62f, transform.localPosition.y);
                    determEnd(_detectedTile, direction);
                    _animationActive = true;
                    return _detectedTile;
                }
            }
        }

        if (direction == "right")
        {
            for (int i = Mathf.RoundToInt(pos.x) + 1; i <= 9; i++)
            {

                int _detectedTile = _gameController.area[i, Mathf.RoundToInt(pos.y)];

                if ((_detectedTile >= 14) && (_detectedTile <= 18))
                {
                    continue;
                }

                else
                {
                    _destinationPosition = new Vector2(_gameController._boardOffset.x + (i) * 0.62f, transform.localPosition.y);
                    determEnd(_detectedTile, direction);
                    _animationActive = true;
                    return _detectedTile;
                }
            }
        }
        return -1;
    }

    public void setPosition(Vector2 pos, Vector2 areaPos)
    {
        _position = pos;
        _areaPosition = areaPos;
        transform.localPosition = pos;
    }

    public void SetSorting()
    {
        child.renderer.sortingOrder = Mathf.RoundToInt(_areaPosition.y)+10;
    }

    public void updatePosition()
    {
        // Stops the slide sound started in returnLastObject.
        _gameController.myAudioSource.Stop();

        _position = transform.localPosition;

        // Inverse of the placement formula: with offset.x = -2.79 and local x = -1.55, column =
        // 1.24 / 0.62 = 2.
        _areaPosition = new Vector3((((transform.localPosition.x - _gameController._boardOffset.x) / 0.62f)), ((_gameController._boardOffset.y - transform.localPosition.y) / 0.62f), 0.0f);


        _currentTileValue = _gameController.area[Mathf.RoundToInt(_areaPosition.x), Mathf.RoundToInt(_areaPosition.y)];


        //===============
        // Sorting by row
        //===============
         child.renderer.sortingOrder = Mathf.RoundToInt(_areaPosition.y) + 10;

        //===============
        // Arrows - affect moving of the objects
        //===============




        if (_currentTileValue == matchingColour)
        {
            // Checked first, so a matching colour wins even inside the 4 to 8 range. The piece is
            // locked, drawn at order 1, pushed 1 unit back in z, and its cell set to 14 so other
            // pieces pass over it.
            _gameController.matchings--;
            _gameController.MoaiPutCorrect();
            _canBeMoved = false;
            child.renderer.sortingOrder = 1;
            transform.Translate(0f, 0f, 1f);
            _gameController.area[Mathf.RoundToInt(_areaPosition.x), Mathf.RoundToInt(_areaPosition.y)] = 14;
            _myAnimator.SetTrigger("correct");

            AudioSource.PlayClipAtPoint(_gameController.sounds[1], transform.localPosition);
        }


        else if (_currentTileValue >= 10 && _currentTileValue <= 13)
        {


            // An arrow redirects the piece into a new slide from this cell: 10 down, 11 left, 12
            // right, 13 up. When determEnd found the arrow blocked, the piece stays put and the
            // moving flag stays cleared.
            if (!_blockedByArrow)
            {
                if (_currentTileValue == 10)
                {
                    returnLastObject(_areaPosition, "down");
                }
                if (_currentTileValue == 11)
                {
                    returnLastObject(_areaPosition, "left");
                }
                if (_currentTileValue == 12)
                {
                    returnLastObject(_areaPosition, "right");
                }
                if (_currentTileValue == 13)
                {
                    returnLastObject(_areaPosition, "up");
                }
            }

            if (!_blockedByArrow)
            {
                _gameController.moaiMoving = true;
            }
            
        }


        else if (_currentTileValue >= 4 && _currentTileValue <= 8)
        {
            // Any non-matching tile from 4 to 8 is a wrong placement and locks the piece.
            _canBeMoved = false;
            _gameController.MoaiPutWrong();
            _myAnimator.SetTrigger("incorrect");

            AudioSource.PlayClipAtPoint(_gameController.sounds[0], transform.localPosition);
        }

        else
        {

            // Marks the cell with 9, which determEnd treats as a stop-one-short tile.
            _gameController.area[Mathf.RoundToInt(_areaPosition.x), Mathf.RoundToInt(_areaPosition.y)] = 9;

        }

    }

    void OnMouseDown()
    {

        // Refused while this or any other piece is moving, after the piece is locked, or when a
        // hint blocks it.
        if (!_isMoving && !_gameController.moaiMoving && _canBeMoved && !IsBlockedByHint())
        {
            _heldDown = true;
            _mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        }

    }

    void OnMouseUp()
    {
        if (_heldDown)
        {
            _heldDown = false;
            _isMoving = false;
            _gameController.moaiMoving = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        _gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<rapanuiController>();
        _myAnimator = GetComponentInChildren<Animator>();
        child = transform.GetChild(0);
    }

    // Update is called once per frame
    void Update()
    {


        if (_animationActive)
        {
            // Moves at 4 local units per second; MoveTowards lands exactly on the target, so the
            // equality check succeeds.
            transform.localPosition = Vector2.MoveTowards(transform.localPosition, _destinationPosition, 4.0f * Time.deltaTime);
            if (transform.localPosition == _destinationPosition)
            {
                _animationActive = false;
                _isMoving = false;
                _gameController.moaiMoving = false;
                updatePosition();

                // updatePosition may start a follow-on slide from an arrow; checking
                // _animationActive again delays the hint notification until the final stop.
                if (notifController && !_animationActive)
                {
                    _gameController.HintMovedNotify();
                    notifController = false;
                }
            }
        }


        if (Input.GetMouseButton(0) && _heldDown)
        {

            Vector3 _currentMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3 _mouseDelta = _currentMousePosition - _mousePosition;

            // Horizontal swipes take priority; vertical is checked only when horizontal movement
            // is 0.4 or less. returnLastObject clears _heldDown, so one press yields one slide.
            if (Mathf.Abs(_mouseDelta.x) > 0.4f)
            {
                if ((_mouseDelta.x < 0.0f)&& CanMove(2))
                {
                    returnLastObject(_areaPosition, "left");

					_gameController.HintMoveNotify();  
					notifController = true;
                }
                if ((_mouseDelta.x > 0.0f) && CanMove(3))
                {
                    returnLastObject(_areaPosition, "right");

					_gameController.HintMoveNotify();  
					notifController = true;
                }
            }
            else if (Mathf.Abs(_mouseDelta.y) > 0.4f)
            {
                if ((_mouseDelta.y < 0.0f) && CanMove(1))
                {
                    returnLastObject(_areaPosition, "down");

					_gameController.HintMoveNotify();  
					notifController = true;
                }
                if ((_mouseDelta.y > 0.0f) && CanMove(0))
                {
                    returnLastObject(_areaPosition, "up");

					_gameController.HintMoveNotify();  
					notifController = true;
                }

            }

            // Set on every frame the press is held, even if no slide started; OnMouseUp clears
            // both flags.
            _isMoving = true;
            _gameController.moaiMoving = true;
        }
    }

    bool CanMove(int dir)
    {
        // Outside hint mode every direction is allowed.
        return !HintHelper.IsHintsInGame || s_currentMoveDirection == dir;
    }
}
