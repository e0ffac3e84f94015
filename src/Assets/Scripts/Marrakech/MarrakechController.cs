/*
 * Runs one level of a circle-rotation puzzle. The level text chosen by
 * LevelSelectController.levelToLoad is parsed into a MarrakechBoard. Its init grid becomes
 * playable circles under boardParent, and its target grid becomes a small display-only copy under
 * previewBoardParent. All circles start blocked; each hint unblocks and animates one circle, and
 * every CircleRotated call re-blocks them all, advances the hint and tests the board. The test
 * reads the tag of the collider found at each grid position, and a solved board awards
 * achievements and starts the Finish coroutine that fades to the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MarrakechController : HintHelper
{
    public AudioClip completeSound;
    public Transform boardParent;
    public Transform previewBoardParent;
    public List<TextAsset> levels;
    public List<Transform> circlePrefabs;
    /// <summary>
    /// Filled by LoadLevel with the playable circles only, row by row; Start replaces any list
    /// assigned in the inspector.
    /// </summary>
    public List<Transform> circles;
    public bool won = false;

    MarrakechBoard board;
    /// <summary>
    /// Counts CircleRotated calls; a solve within 4 rotations earns the Marrakech_wonder
    /// achievement.
    /// </summary>
    private int timesRotated;
    /// <summary>
    /// Set when a solve earns an achievement, which makes Finish wait 1 s before fading.
    /// </summary>
    bool earnedAchievementOnFinish = false;
    /// <summary>
    /// The circle the current hint unblocked; null until the first hint is shown.
    /// </summary>
    MarrakechCircle m_hintCircle;

    void Start()
    {
        circles = new List<Transform>();
        Button.Find("common_back_btn").clicked += OnBackBtnClicked;
        Button.Find("common_reload_btn").clicked += OnReloadBtnClicked;
      
        string data = levels [LevelSelectController.levelToLoad].text;
        LoadLevel (data);
    }
    
    void LoadLevel(string data)
    {	
        board = MarrakechBoard.Parse(data);    

       for (int y = 0; y < board.init.Count ; y++)
           for (int x = 0; x < board.init[y].Length ; x++) {

                // Row y is shifted right by |0.5y - 1| and rows are 0.85 apart, so row 0 shifts by
                // 1, row 1 by 0.5, row 2 by 0 and row 4 by 1 again. GetCircle and CheckSolution
                // repeat this formula, so all three must change together.
                Vector3 pos = new Vector3(x + Mathf.Abs(0.5f * y - 1f), -y * 0.85f, 0);
               Transform g = Instantiate(SelectCirclePrefab(board.target[y][x])) as Transform;
                g.parent = previewBoardParent;
               g.localPosition = pos;
               // The preview copy loses its collider and MarrakechCircle component, so it is
               // display-only and Physics2D.OverlapPoint in CheckSolution cannot find it.
               Destroy(g.collider2D);
               Destroy(g.GetComponent<MarrakechCircle>());

                g = Instantiate(SelectCirclePrefab(board.init[y][x])) as Transform;
                g.parent = boardParent;
                g.localPosition = pos;
                circles.Add(g);
           }

        // Scaling comes after placement, so the preview keeps the board's local layout shrunk to
        // 35%.
        previewBoardParent.localScale = new Vector3(0.35f, 0.35f, 1f);
        // Every circle starts blocked; PlayNewHintAnimation is the only place that unblocks one,
        // the hinted circle.
        circles.ForEach(v => v.GetComponent<MarrakechCircle>().m_hintBlockedMove = true);

        m_hintsCount = board.hints.Count;
        m_moveToDuration = 0.3f;
        // Invoked by method name, so renaming ShowNextHint would stop the first hint from
        // appearing.
        Invoke("ShowNextHint", 1.5f);
    }

    public override void ShowHint(int hintNumber)
    {
        base.ShowHint(hintNumber);

        var hint = board.hints[hintNumber];

        var old = m_hintCircle;
        m_hintCircle = GetCircle(hint.x, hint.y);

        // If the next hint targets the same circle its animation restarts at once; a different
        // circle waits 0.7 s.
        if (m_hintCircle == old)
        {
            PlayNewHintAnimation();
        }
        else
            Invoke("PlayNewHintAnimation", 0.7f);
    }

    void PlayNewHintAnimation()
    {
        m_hintCircle.GetComponentInChildren<Animator>().SetBool("fadeInOut", true);
        // WILL ALLOW USER INTO ROTATE CIRCLE 
        m_hintCircle.m_hintBlockedMove = false;
    }

    MarrakechCircle GetCircle(int x, int y)
    {
       // Recomputes the layout position of cell (x, y). Aggregate then keeps whichever circle's
       // offset from its parent is nearest by squared distance, so no exact match is needed; with
       // an empty circles list Aggregate throws.
       Vector3 act =  new Vector3(x + Mathf.Abs(0.5f * y - 1f), -y * 0.85f, 0);
      return  circles.Aggregate((v1, v2) => (v1.position -  v1.parent.position - act).sqrMagnitude < (v2.position - v2.parent.position - act).sqrMagnitude ? v1 : v2).GetComponent<MarrakechCircle>();
    }

    IEnumerator Finish(string scene)
    {
        if (earnedAchievementOnFinish)
        {
            yield return new WaitForSeconds(1f);
        }

        if (Global.instance.userDataManager.SoundEnabled && completeSound != null)
            AudioSource.PlayClipAtPoint(completeSound, transform.position);

        // Only the Brain scene gets BrainBoard.ShowAnimation, set before the fade starts.
        if (scene == "Brain")
            BrainBoard.ShowAnimation = true;

        Global.instance.fader.FadeToScene(scene, 2.75f, false);
        Global.instance.userDataManager.SetLevelCompleted();
        // The level is marked completed and the circles animate while the fade runs.
        AnimateCircles();
    }
    
    public void CircleRotated()
    {
        timesRotated++;
        // Each rotation re-blocks every circle, so only the circle unblocked by the next hint can
        // be rotated.
        circles.ForEach(v => v.GetComponent<MarrakechCircle>().m_hintBlockedMove = true);
       

        // A rotation stops the hint animation and advances to the next hint only after a hint has
        // been shown.
        if (m_hintCircle != null)
        {
          
            m_hintCircle.GetComponentInChildren<Animator>().SetBool("fadeInOut", false);
            ShowNextHint();
        }
        
        //Check to see if last rotated circle has matched to the appropriate position
        Debug.LogWarning(CheckSolution() + "::");
        if (CheckSolution()) // we need to check the solution here
        {
            won = true;
            IsHintsInGame = false;
            if (timesRotated <= 4)
            {
                if (!Global.instance.achievementManager.IsEarned("Marrakech_wonder"))
                {
                    Global.instance.achievementManager.Earn("Marrakech_wonder");
                    earnedAchievementOnFinish = true;
                }
            }
            // Index 15 is treated as the last level. It leads to the Brain scene only the first
            // time Marrakech_finish is earned, and otherwise to LevelSelect like every other
            // level.
            bool lastLevel = LevelSelectController.levelToLoad == 15;
            if (lastLevel && !Global.instance.achievementManager.IsEarned("Marrakech_finish"))
            {
                Global.instance.achievementManager.Earn("Marrakech_finish");
                // if the last level has been completed, lock the achievement down to make sure it is displayed properly
                earnedAchievementOnFinish = true;
                StartCoroutine("Finish", "Brain");
            }
            else
                StartCoroutine("Finish", "LevelSelect");
        }
    }

    IEnumerator AnimateBlock(Transform block, float delay)
    {
        yield return new WaitForSeconds(delay);
        block.GetComponentInChildren<Animator>().SetTrigger("play");
    }

    Transform SelectCirclePrefab(char letter)
    {
        Transform g = null;
        // Letters 'a' to 'd' pick circlePrefabs 0 to 3; any other character returns null.
        switch (letter)
        {
            case 'a' : g = circlePrefabs[0]; break;
            case 'b' : g = circlePrefabs[1]; break;
            case 'c' : g = circlePrefabs[2]; break;
            case 'd' : g = circlePrefabs[3]; break;
        }
        return g;
   }

    void AnimateCircles()
    {
        foreach (Transform t in circles)
        {
            // The delay grows with x and falls with y, so circles further right and lower start
            // later in a diagonal sweep. A circle at world position (2, -1) starts after 0.75 s.
            float diag = (t.position.x - t.position.y) * 0.25f;
            StartCoroutine(AnimateBlock(t, diag));
        }
    }

    bool CheckSolution()
    {
        for (int y = 0; y < board.target.Count; y++)
            for (int x = 0; x < board.target[y].Length; x++)
            {
                // Converts the cell's layout position from boardParent space to world space and
                // takes the collider there. That circle's tag must equal marrakech_circle_ plus
                // the target letter, and the first mismatch returns false.
                var worldPosistion = boardParent.TransformPoint(new Vector3(x + Mathf.Abs(0.5f * y - 1f), y * -0.85f, 0));
                var should = "marrakech_circle_" + board.target[y][x];
                var value = Physics2D.OverlapPoint(worldPosistion);
                if (value.tag != should)
                    return false;
            }
      
            return true;
	}
		
	void OnBackBtnClicked (string tag)
	{
		// The button is disabled only while the fader is idle; hints stop and the LevelSelect fade
		// starts either way.
		if (Global.instance.fader.state == FadeInOut.State.Normal) 
		{
			Button.Find("common_back_btn").disabled = true;
		}
        IsHintsInGame = false;
		Global.instance.fader.FadeToScene ("LevelSelect", 0f, false);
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
}
