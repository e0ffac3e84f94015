/*
 * Builds a puzzle level from XML and judges each placed block. Start picks the level text, and
 * LoadLevel lays out a square grid of gem prefabs, gives each spawner its stock, and starts the
 * hint sequence. ShowHint places and fades in a spawner's hint outline. BlockPut runs after each
 * drop: it checks the block against the current hint, moves on to the next hint, and ends the
 * level once every stock is empty and the uncovered gems all share one tag. Finish grants
 * achievements and fades to the next scene.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using UnityEngine;

public class AntwerpController : HintHelper
{
    public List<TextAsset> levels;
    public List<Transform> gemsPrefabs;

    public AntwerpBlockSpawner aSpawner;
    public AntwerpBlockSpawner bSpawner;
    public AntwerpBlockSpawner cSpawner;
    public AudioClip completeSound;

    public Transform gemsParent;

    private string visibleGemTag;
    /// <summary>
    /// Upper bound for the smallest gem animation delay; LoadLevel lowers it.
    /// </summary>
    private float minDelay = 10;
    private bool earnedAchievementOnFinish;

    /// <summary>
    /// Filled row by row, so gems[0] is the top-left gem, which ShowHint uses for gem size.
    /// </summary>
    private List<Transform> gems = new List<Transform>();

    private AntwerpBoard board;

    public float GridSize { get; private set; }
    public Vector3 BoardOffset { get; private set; }
    public Bounds BoardArea { get; private set; }

    void Start()
    {
        Button.Find("common_back_btn").clicked += OnBackBtnClicked;
        Button.Find("common_reload_btn").clicked += OnReloadBtnClicked;

        var data = levels[LevelSelectController.levelToLoad].text;

        LoadLevel(data);
    }

    void LoadLevel(string data)
    {
        board = AntwerpBoard.Parse(data);

        bool isHardLevel = (LevelSelectController.levelToLoad == 6 && Global.instance.achievementManager.IsEarned("Antwerp_finish") && !Global.instance.achievementManager.IsEarned("Antwerp_heart"));

        // Four cells span the fixed board width, so 8 rows give 0.5 and GridSize 0.6. GridSize
        // times the row count is always 4.8, which matches BoardArea's 4.8 square placed right and
        // down from gemsParent.
        float gemScale = 4 / (float)board.rows.Count;

        GridSize = 1.2f * gemScale;
        BoardOffset = gemsParent.transform.position;

        BoardArea = new Bounds(BoardOffset + new Vector3(2.4f, -2.4f, 0), new Vector3(4.8f, 4.8f, 0));

        for (var r = 0; r < board.rows.Count; r++)
        {
            // Every row is read up to the first row's length, so a shorter row throws.
            for (var c = 0; c < board.rows[0].Length; c++)
            {
                var x = board.rows[r][c];
                var strId = x.ToString();
                // Each cell is one digit character, shifted by the level index and wrapped into 0
                // to 7. For example, digit 3 on level 6 gives (3 + 6 - 1) % 8 = 0. A non-digit
                // character makes int.Parse throw.
                var gemId = (int.Parse(strId) + LevelSelectController.levelToLoad - 1) % 8;

                // In this case gem 7 becomes prefab 8, so gemsPrefabs needs at least nine entries.
                if (isHardLevel && gemId == 7)
                {
                    gemId = 8;
                }

                var gemTransform = Instantiate(gemsPrefabs[gemId]) as Transform;

                gemTransform.name = "gem_" + c + "_" + r;
                gemTransform.parent = gemsParent;
                // Centre of the cell, with columns going right and rows going down. With GridSize
                // 1.2, column 1 of row 0 is placed at (1.8, -0.6).
                gemTransform.localPosition = GridSize*(new Vector3(c, -r, 0) + new Vector3(1, -1, 0)*0.5f);
                gemTransform.localScale = Vector3.one*gemScale;

                gems.Add(gemTransform);

                // The delay grows with x + y in world space, 0.1 s per unit, so gems start
                // animating in a diagonal sweep.
                var delay = (gemTransform.position.x + 3)*1 + (gemTransform.position.y + 3)*1;
                delay *= 0.1f;

                if (minDelay > delay)
                    minDelay = delay;

                StartCoroutine(AnimateGem(gemTransform, delay));

                // Called once per gem with the running minimum, so the last call uses the smallest
                // delay of the whole board plus 0.2 s.
                GetComponent<AudioSource>().PlayDelayed(minDelay + 0.2f);
            }
        }

        // Stocks are zeroed first. A later block entry of the same type overwrites an earlier one.
        aSpawner.AvailableBlocks = bSpawner.AvailableBlocks = cSpawner.AvailableBlocks = 0;
        aSpawner.spawnScale = bSpawner.spawnScale = cSpawner.spawnScale = gemScale;

        foreach (var block in board.blocks)
        {
            switch (block.type)
            {
                case "a":
                    aSpawner.AvailableBlocks = block.nr;
                    break;
                case "b":
                    bSpawner.AvailableBlocks = block.nr;
                    break;
                case "c":
                    cSpawner.AvailableBlocks = block.nr;
                    break;
            }
        }

        // A spawner whose type has no block entry is hidden through DestroyIt.
        if (!board.blocks.Any(v => v.type.Equals("a")))
        {
            aSpawner.DestroyIt();
        }

        if (!board.blocks.Any(v => v.type.Equals("b")))
        {
            bSpawner.DestroyIt();
        }

        if (!board.blocks.Any(v => v.type.Equals("c")))
        {
            cSpawner.DestroyIt();
        }

        // Gives the hint count to HintHelper and schedules the first ShowNextHint 1.5 s after
        // loading.
        m_hintsCount = board.hints.Count;
        m_moveToDuration = 0.3f;
        Invoke("ShowNextHint", 1.5f);
    }

    /// <summary>
    /// Same value as the gem scale computed in LoadLevel.
    /// </summary>
    public float GetScale()
    {
        return 4/(float)board.rows.Count;
    }

    /// <summary>
    /// Turns the hint outline to the hint's rotation and moves it to the hinted cell's centre plus
    /// an offset for that type and rotation. The offset is measured in gem sprite sizes, with a
    /// 0.05 times scale margin. It then fades both hint sprites in to full alpha over 0.5 s.
    /// </summary>
    public override void ShowHint(int hintNumber)
    {
        base.ShowHint(hintNumber);

        var hint = board.hints[hintNumber];

        var spawn = GetCurSpawner(hint.type);
        // Vector3.forward keeps z at 1. Any type and rotation pair not listed below leaves x and y
        // at 0.
        var offset = Vector3.forward;

        var scale = 4 / (float)board.rows.Count;

        var room = spawn.m_hintBigRenderer.bounds.size * scale;


        spawn.GetHintBigComponent().rotation = Quaternion.Euler(0, 0, hint.rot);

        var size = gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size;


        // For rotation 0, every type shifts half a gem left and half a gem up from the cell
        // centre, which lands on the cell's top-left corner. The other rotations shift by 1.5 or
        // 2.5 gems, depending on the outline's rotated shape.
        if (hint.type == "a")
        {
            if (hint.rot == 0)
            {
                offset.x = -gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x / 2 - 0.05f * scale;
                offset.y = gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2 + 0.05f * scale;
            }
            else if (hint.rot == 90)
            {
                offset.x = -size.x * 1.5f - 0.05f * scale;
                offset.y = -size.y * 1.5f - 0.05f * scale;
            }
            else if (hint.rot == 180)
            {
                offset.x = gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x * 1.5f + 0.05f * scale;
                offset.y = -gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.y * 1.5f - 0.05f * scale;
            }
            else if (hint.rot == 270)
            {
                offset.x = gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x * 1.5f + 0.05f * scale;
                offset.y = gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2 + 0.05f * scale;
            }
            else
            {
                Debug.LogError("Bad Hint");
            }
        }
        else if (hint.type == "b")
        {
            if (hint.rot == 0)
            {
                offset.x = -gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x / 2 - 0.05f * scale;
                offset.y = gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2 + 0.05f * scale;
            }
            else if (hint.rot == 90)
            {
                offset.x = -size.x / 2 - 0.05f * scale;
                offset.y = -size.y * 2.5f - 0.05f * scale;
            }
            else
            {
                Debug.LogError("Bad Hint");
            }
        }
        else if (hint.type == "c")
        {
            if (hint.rot == 0)
            {
                offset.x = -gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x / 2 - 0.05f * scale;
                offset.y = gems[0].GetComponentInChildren<SpriteRenderer>().bounds.size.y / 2 + 0.05f * scale;
            }
            else if (hint.rot == 90)
            {
                offset.x = -size.x / 2 - 0.05f * scale;
                offset.y = -size.y * 1.5f - 0.05f * scale;
            }
        }
        else
        {
            Debug.LogError("bad hint");
        }

        spawn.m_hintBigRenderer.transform.position = GridSize * (new Vector3(hint.x, -hint.y, 0) + new Vector3(1, -1, 0) * 0.5f) + gemsParent.transform.position + offset;


        CorData data = new CorData();
        data.fadeDuration = 0.5f;
        data.f = 1;
        data.spRenderer = new SpriteRenderer[] {spawn.m_hintRenderer, spawn.m_hintBigRenderer};

        // Started by name, so NextHintEnding can stop this fade-in with StopCoroutine("Fade").
        StartCoroutine("Fade", data);

    }

    /// <summary>
    /// Logs an error and returns null for any type other than "a", "b" or "c".
    /// </summary>
    private AntwerpBlockSpawner GetCurSpawner(string type)
    {
        switch (type)
        {
            case "a":
                return aSpawner;
                
            case "b":
                return bSpawner;

            case "c":
                return cSpawner;
            default:
                Debug.LogError("bad state");
                break;
        }

        return null;
    }

    IEnumerator AnimateGem(Transform gem, float delay)
    {
        yield return new WaitForSeconds(delay);


        var animator = gem.GetComponentInChildren<Animator>();
        animator.SetTrigger("play");
    }

    /// <summary>
    /// Waits a second first if an achievement was just earned. It then plays the sound and starts a
    /// 2 s fade to the scene, marks the level complete, and plays the tag-named animation on the
    /// uncovered gems.
    /// </summary>
    IEnumerator Finish(string scene)
    {
        if (earnedAchievementOnFinish)
            yield return new WaitForSeconds(1);

        if (Global.instance.userDataManager.SoundEnabled && completeSound != null)
        {
            AudioSource.PlayClipAtPoint(completeSound, this.transform.position);
        }

        if (scene == "Brain")
        {
            BrainBoard.ShowAnimation = true;
        }

        Global.instance.fader.FadeToScene(scene, 2f);

        Global.instance.userDataManager.SetLevelCompleted();

        AnimateGems(visibleGemTag);
    }

    /// <summary>
    /// Returns false only when hints are on and the dropped block misses the hint outline. With
    /// hints off, it always returns true. The win check runs whether or not the placement matched.
    /// </summary>
    public bool BlockPut(AntwerpBlock block)
    {
        bool locationError = false;

        if (HintHelper.IsHintsInGame)
        {
            // Walks the children of the big hint outline. Each child's position must lie inside
            // some active collider of the block, or the drop fails.
            foreach (Transform bounds in block.owner.GetHintBigComponent())
            {
                var isCrossInBounds = false;

                foreach (var col in block.GetComponentsInChildren<Collider2D>())
                {
                    if (col.gameObject.activeInHierarchy)
                    {
                        if (bounds != block.owner.GetHintBigComponent() && col.OverlapPoint(bounds.position))
                        {
                            isCrossInBounds = true;
                        }
                    }
                }

                if (!isCrossInBounds)
                {
                    locationError = true;
                    break;
                }
            }

            if (!locationError)
            {
                FindObjectsOfType<AntwerpBlockSpawner>().ToList().ForEach(v => v.m_hintBlocked = false);

                // Uses m_hintNumber - 1 as the index of the hint currently shown, so that hint's
                // spawner is faded out before the next hint appears.
                StartCoroutine(NextHintEnding(GetCurSpawner(board.hints[m_hintNumber - 1].type)));
            }
        }

        // The level is won only when all three stocks are empty and CheckSolution passes. Hints
        // are then switched off for the rest of the scene.
        if (aSpawner.AvailableBlocks == 0 && bSpawner.AvailableBlocks == 0 && cSpawner.AvailableBlocks == 0 && CheckSolution())
        {
            // Check achievements
            HintHelper.IsHintsInGame = false;
            if (!Global.instance.achievementManager.IsEarned("Antwerp_cut") && CheckForCutAchievement())
            {
                Global.instance.achievementManager.Earn("Antwerp_cut");
                earnedAchievementOnFinish = true;
            }
                

            // Level 15 unlocks the finish achievement only the first time. That first finish goes
            // to the Brain scene, and every other finish goes to LevelSelect.
            if (LevelSelectController.levelToLoad == 15 && !Global.instance.achievementManager.IsEarned("Antwerp_finish"))
            {
                Global.instance.achievementManager.Earn("Antwerp_finish");
                earnedAchievementOnFinish = true;

                StartCoroutine("Finish", "Brain");
            }
            else
            {
                StartCoroutine("Finish", "LevelSelect");
            }
        }


        return !locationError;
    }

    IEnumerator NextHintEnding(AntwerpBlockSpawner curBlock)
    {
        CorData data = new CorData();
        data.fadeDuration = 0.3f;
        data.f = 0;
        data.spRenderer = new SpriteRenderer[] {curBlock.m_hintRenderer, curBlock.m_hintBigRenderer};

        // Stops any fade-in that is still running, so the two fades don't fight over alpha. It
        // then waits for the 0.3 s fade-out before asking for the next hint.
        StopCoroutine("Fade");

        yield return StartCoroutine("Fade", data);

        ShowNextHint();

        yield return 0;
    }

    private void AnimateGems(string name)
    {
        foreach (var gem in gems)
        {
            if (gem.tag == name)
            {
                var animator = gem.GetComponentInChildren<Animator>();
                animator.SetTrigger(gem.tag);
            }
        }
    }

    /// <summary>
    /// Solved means the uncovered gems are exactly the gems of one tag. Any 2D collider at a gem's
    /// centre counts as covering it. If the gems are tagged X, X, Y and blocks cover only Y, the
    /// visible tag is X and the check passes.
    /// </summary>
    bool CheckSolution()
    {
        visibleGemTag = null;

        // The first uncovered gem in row order sets the tag every other uncovered gem must share.
        foreach (var gem in gems)
            if (visibleGemTag == null && !Physics2D.OverlapPoint(gem.position))
                visibleGemTag = gem.tag;

        foreach (var gem in gems)
        {

            var collider = Physics2D.OverlapPoint(gem.position);

            if (!collider && visibleGemTag == null)
                visibleGemTag = gem.tag;

            // Fails on a covered gem of the visible tag, or on an uncovered gem of any other tag.
            if ((collider && visibleGemTag == gem.tag) || (!collider && visibleGemTag != gem.tag))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Records that this level was solved leaving visibleGemTag uncovered, then counts the stored
    /// flags for tags antwerp_gem_1 to antwerp_gem_9 on this level. More than one means the same
    /// level has been solved with two different gem tags left showing.
    /// </summary>
    private bool CheckForCutAchievement()
    {
        Global.instance.userDataManager.SetBool("Antwerp_cut_" + LevelSelectController.levelToLoad + "_" + visibleGemTag, true);

        var count = 0;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_1", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_2", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_3", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_4", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_5", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_6", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_7", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_8", false))
            count++;

        if (Global.instance.userDataManager.GetBool("Antwerp_cut_" + (LevelSelectController.levelToLoad) + "_antwerp_gem_9", false))
            count++;

        if (count>1)
            return true;

        return false;
    }

    /// <summary>
    /// The button is disabled only when the fader is idle. Hints are switched off either way before
    /// going back to LevelSelect.
    /// </summary>
    void OnBackBtnClicked(string tag)
    {
        if (Global.instance.fader.state == FadeInOut.State.Normal)
        {
            Button.Find("common_back_btn").disabled = true;
        }

        HintHelper.IsHintsInGame = false;
        Global.instance.fader.FadeToScene("LevelSelect");
    }
    /// <summary>
    /// Same as going back, except it reloads the current scene by name.
    /// </summary>
    void OnReloadBtnClicked(string tag)
    {
        if (Global.instance.fader.state == FadeInOut.State.Normal)
        {
            Button.Find("common_reload_btn").disabled = true;
        }

        HintHelper.IsHintsInGame = false;
        Global.instance.fader.FadeToScene(Application.loadedLevelName);
    }
}
