/*
 * Gives out draggable blocks while its stock lasts, and shows this spawner's hint sprites. A press
 * creates a block at the spawner, hands it to the shared "blocks" parent, and passes the press,
 * then every drag and release, on to it. The stock drives the counter display and the "visibility"
 * animator flag. While hints are on, every spawner shares one block flag, so only the spawner
 * whose hint is showing can start one drag at a time. The controller later clears that flag and
 * fades the hint away.
 */
using System.Linq;
using UnityEngine;

public class AntwerpBlockSpawner : MonoBehaviour
{
    public Transform blockPrefab;
    public Counter counter;
    public float spawnScale;

    private Animator animator;
    private int availableBlocks;
    private Transform blocksParent;
    private AntwerpBlock spawnedBlock;

    /// <summary>
    /// Set on every spawner as soon as any of them spawns a block, and cleared on all of them when
    /// the block matches the hint.
    /// </summary>
    [HideInInspector]
    public bool m_hintBlocked;

    public SpriteRenderer m_hintRenderer;
    public SpriteRenderer m_hintBigRenderer;

    /// <summary>
    /// Each assignment pushes the new count to the counter and sets the "visibility" flag, which is
    /// true only while the count is above zero.
    /// </summary>
    public int AvailableBlocks
    {
        get { return availableBlocks; }
        set
        {
            Debug.Log(name + ":::" + AvailableBlocks);
            availableBlocks = value;

            counter.Number = availableBlocks;
            animator.SetBool("visibility", availableBlocks > 0);
        }
    }

    /// <summary>
    /// Removes the Animator and makes the sprite fully transparent. The controller calls this for a
    /// block type the level never lists.
    /// </summary>
    public void DestroyIt()
    {
        Destroy(GetComponent<Animator>());
        GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// Both hint sprites start hidden. The big one gets the small one's colour with alpha 0, so any
    /// tint it had is replaced.
    /// </summary>
    void Awake()
    {
        animator = GetComponent<Animator>();


        Color col = m_hintRenderer.color;
        col.a = 0;
        m_hintRenderer.color = col;

        m_hintBigRenderer.color = col;
    }

    void Start()
    {
        blocksParent = GameObject.Find("blocks").transform;
        // By the time this half-second delay ends, every Start has run, including the
        // controller's, which parses the board that GetScale reads.
        Invoke("SetScale", 0.5f);
    }

    private void SetScale()
    {
        var scale = GameObject.Find("controller").GetComponent<AntwerpController>().GetScale();

        m_hintBigRenderer.transform.localScale *= scale;
    }

    public Transform GetHintComponent()
    {
        return m_hintRenderer.transform;
    }


    public Transform GetHintBigComponent()
    {
        return m_hintBigRenderer.transform;
    }

    /// <summary>
    /// Returns true only when hints are on and either this spawner's hint is faded (alpha 0.1 or
    /// less) or spawning is blocked. With hints off, spawning is never refused here.
    /// </summary>
    bool HintMoveNotAllow()
    {
        bool ps = GetHintComponent().GetComponent<SpriteRenderer>().color.a > 0.1f;
        return HintHelper.IsHintsInGame && (!ps || m_hintBlocked);
    }

    void OnMouseDown()
    {
        if (AvailableBlocks > 0 && !HintMoveNotAllow())
        {
            // Blocks every spawner before the new block exists, so a second press elsewhere can't
            // start another drag.
            FindObjectsOfType<AntwerpBlockSpawner>().ToList().ForEach(v => v.m_hintBlocked = true);

            AvailableBlocks--;

            var blockComponent = Instantiate(blockPrefab, transform.position, Quaternion.identity) as Transform;

            spawnedBlock = blockComponent.GetComponent<AntwerpBlock>();
            spawnedBlock.transform.localScale = Vector3.one * spawnScale;
            spawnedBlock.owner = this;

            spawnedBlock.transform.parent = blocksParent;

            // Unity keeps sending drag and release events to the object that was pressed, which is
            // this spawner and not the new block. Those events are forwarded below.
            spawnedBlock.OnMouseDown();
        }
    }

    void OnMouseDrag()
    {
        if (spawnedBlock != null)
        {
            spawnedBlock.OnMouseDrag();
        }
    }

    /// <summary>
    /// The reference is cleared after release, so later drags on the spawner do nothing until the
    /// next successful press.
    /// </summary>
    void OnMouseUp()
    {
        if (spawnedBlock != null)
        {
            spawnedBlock.OnMouseUp();
            spawnedBlock = null;
        }
    }

    public void BlockDestroyed()
    {
        AvailableBlocks++;
    }
}
