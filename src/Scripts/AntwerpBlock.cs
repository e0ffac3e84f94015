/*
 * Drag-and-drop puzzle piece. Dragging follows the pointer, a quick tap cycles to the next sprite
 * in elements, and release snaps the hook to the board grid. A piece inside the board is reported
 * through BlockPut; one poking outside is pulled back to its spawner, shrinking and fading, and
 * then reports itself gone. A shared static counter keeps the last touched piece in front.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class AntwerpBlock : MonoBehaviour
{
    public List<SpriteRenderer> elements;
    public AudioClip clickSound;
    /// <summary>
    /// Reference point snapped to the grid on release; the whole piece moves by the hook's snap
    /// delta.
    /// </summary>
    public Transform hook;

    private Vector3 startMousePosition;
    private Vector3 startBlockPosition;

    /// <summary>
    /// Seconds since the last press, increased every frame; a release under 0.15 counts as a tap.
    /// </summary>
    private float tapTimer;
    private int activeElement;

    private AntwerpController controller;

    /// <summary>
    /// Set when the piece is dropped outside the board; Update then pulls it toward owner, scaling
    /// and fading against startDistance.
    /// </summary>
    private bool destroy;
    public AntwerpBlockSpawner owner;
    private float startDistance;

    private static int sortingOrder = 0;

    void Start()
    {
        controller = GameObject.Find("controller").GetComponent<AntwerpController>();
    }

    void Update()
    {
        tapTimer += Time.deltaTime;
        
        if (destroy)
        {
            // dt is the fraction of the return path left: with startDistance 4 and distance 1, the
            // sprite shows at quarter scale and quarter opacity.
            float distance = Vector2.Distance(transform.position, owner.transform.position);
            float dt       = distance / startDistance;
            transform.position = Vector2.MoveTowards(transform.position, owner.transform.position, 1);
            elements[activeElement].transform.localScale = new Vector2(dt, dt);
            elements[activeElement].color = new Color (1, 1, 1, dt);
            if(distance < 0.1f)
            {
                owner.BlockDestroyed();
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// True after the controller accepted the last placement; while hints are in the game, this
    /// locks the piece against all input.
    /// </summary>
    private bool m_hintPutOk = false;
    public void OnMouseDown()
    {
        if (HintNotAllow()) return;
        if (Global.instance.userDataManager.SoundEnabled && (clickSound != null))
        {
            AudioSource.PlayClipAtPoint(clickSound, Vector3.zero);
        }
        MoveToForeground();
        startMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        startBlockPosition = transform.position;
        tapTimer = 0;
    }

    public void OnMouseDrag()
    {
        if (HintNotAllow()) return;
        Vector3 newMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 mouseDelta = newMousePosition - startMousePosition;
        transform.position = mouseDelta + startBlockPosition;
    }

    bool HintNotAllow()
    {
        return HintHelper.IsHintsInGame && m_hintPutOk;
    }

    public void OnMouseUp()
    {
        if (HintNotAllow()) return;

        bool rotated = false;
        // A release within 0.15 s of the press rotates to the next element, wrapping past the end:
        // with 4 elements, index 3 goes to 0.
        if (tapTimer < 0.15)
        {
            elements[activeElement].gameObject.SetActive(false);
            if (++activeElement == elements.Count)
            {
                activeElement = 0;
            }
            elements[activeElement].gameObject.SetActive(true);
            MoveToForeground();
            rotated = true;
            transform.position -= CalcOffsetAfterRotation();

            // Reported right after rotation; if the piece then stays inside the board, BlockPut is
            // called again after snapping.
            m_hintPutOk = controller.BlockPut(this);
        }

        // Snaps the hook to the nearest grid point measured from BoardOffset: with BoardOffset.x
        // 0.5, grid 1 and hook x 2.8, round(2.3) is 2, giving 2.5, so the piece shifts by -0.3.
        Vector3 offset = hook.position - controller.BoardOffset;
        offset.x = Mathf.Round(offset.x / controller.GridSize) * controller.GridSize + controller.BoardOffset.x;
        offset.y = Mathf.Round(offset.y / controller.GridSize) * controller.GridSize + controller.BoardOffset.y;
        transform.position += offset - hook.position;

        if (CheckIfOutside())
        {
            startDistance = Vector2.Distance(transform.position, owner.transform.position);
            destroy = true;
            FindObjectsOfType<AntwerpBlockSpawner>().ToList().ForEach(v => v.m_hintBlocked = false);
        }
        else
        {
            // A drag ends with a second click, while a tap already clicked on press and plays none
            // here.
            if (!rotated && Global.instance.userDataManager.SoundEnabled && (clickSound != null))
            {
                AudioSource.PlayClipAtPoint(clickSound, Vector3.zero);
            }
            m_hintPutOk = controller.BlockPut(this);
        }
    }

    bool CheckIfOutside()
    {
        const float epsilon = 0.01f;
        Vector3 pos = elements[activeElement].transform.position;
        Bounds bounds = elements[activeElement].bounds;
        Vector3 tl = pos - bounds.extents;
        Vector3 br = pos + bounds.extents;

        if (tl.x + epsilon < controller.BoardArea.min.x ||
            br.x - epsilon > controller.BoardArea.max.x ||
            tl.y + epsilon < controller.BoardArea.min.y ||
            br.y - epsilon > controller.BoardArea.max.y)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the signed overhang of the active sprite past the board on each axis, so subtracting
    /// it moves the piece back in. A left edge at -5.3 against a minimum of -5 gives x -0.3, and
    /// the piece moves right 0.3.
    /// </summary>
    Vector3 CalcOffsetAfterRotation()
    {
        Vector3 pos = elements[activeElement].transform.position;
        Bounds bounds = elements[activeElement].bounds;
        Vector3 tl = pos - bounds.extents;
        Vector3 br = pos + bounds.extents;

        Vector3 offset = Vector2.zero;

        if (tl.x - controller.BoardArea.min.x < 0)
        {
            offset.x = tl.x - controller.BoardArea.min.x;
        }
        if (br.x - controller.BoardArea.max.x > 0)
        {
            offset.x = br.x - controller.BoardArea.max.x;
        }

        if (tl.y - controller.BoardArea.min.y < 0)
        {
            offset.y = tl.y - controller.BoardArea.min.y;
        }
        if (br.y - controller.BoardArea.max.y > 0)
        {
            offset.y = br.y - controller.BoardArea.max.y;
        }

        return offset;
    }

    /// <summary>
    /// Each call raises the shared counter and lowers z to match; a counter of 10 gives z
    /// -0.000001.
    /// </summary>
    void MoveToForeground()
    {
        elements[activeElement].sortingOrder = ++sortingOrder;
        transform.position = new Vector3(transform.position.x, transform.position.y, -sortingOrder * 0.0000001f);
    }
}
