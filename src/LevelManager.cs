/*
 * Tracks level progress. NextLevel counts beaten levels, grows the per-room bonus challenge points
 * and advances the stage scene every levelsPerStage levels. AddCloakedFigures spawns the figures
 * configured for the upcoming level and gives each its dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {

    [System.Serializable]
    public class CloakedFigure
    {
        public int level;
        public Vector2 position;
        [TextArea]
        public string dialog;

    }

    public List<CloakedFigure> cloakedFigures = new List<CloakedFigure>();

    public int bonusChallengPointsPerLevel;
    public int levelsPerStage;

    [HideInInspector]
    public int bonusChallengePointsPerRoom;
    [HideInInspector]
    public int stageSceneNumber;
    [HideInInspector]
    public int levelsBeat;

    public GameObject cloakedFigure;

	// Use this for initialization
	void Start ()
    {
        // Only one LevelManager is kept: a newly started extra copy destroys itself.
        if (FindObjectsOfType(typeof(LevelManager)).Length > 1)
        {
            DestroyImmediate(gameObject);
        }

	    stageSceneNumber = Application.loadedLevel;
	}
	
    public void NextLevel()
    {
        bonusChallengePointsPerRoom += bonusChallengPointsPerLevel;
        levelsBeat++;

        // Each time the count of beaten levels reaches a multiple of levelsPerStage, the stage
        // scene moves on by one.
        if (levelsBeat % levelsPerStage == 0)
        {
            // With levelsPerStage 3, beating levels 3 and 6 moves the stage on; levelsPerStage
            // must not be 0, since integer modulo by zero throws.
            stageSceneNumber++;
        }
    }
    public void AddCloakedFigures()
    {
        foreach (CloakedFigure c in cloakedFigures)
        {
            // levelsBeat + 1 is the level about to be played, so with 2 levels beaten, figures set
            // to level 3 appear; several may match.
            if (c.level == levelsBeat + 1)
            {
                GameObject cloakedFigureInstance;

                // Position y maps to world z, and each figure is placed at height 0 with no
                // rotation.
                cloakedFigureInstance = (GameObject)Instantiate(cloakedFigure, new Vector3(c.position.x,0, c.position.y), Quaternion.Euler(Vector3.zero));

                cloakedFigureInstance.GetComponent<MessageBox>().text = c.dialog;
            }
        }
    }
}
