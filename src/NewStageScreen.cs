/*
 * Builds a title from text plus the upcoming level number and flies its letters in one at a time
 * as NGUI labels. Each letter waits for its tween to finish before the next appears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewStageScreen : MonoBehaviour
{
    public string text;

    List<GameObject> letterGameObject = new List<GameObject>();
    char[] letter;

    // Use this for initialization
    void Start()
    {
        // With 2 levels beaten and text "Stage", the title becomes "Stage 3".
        text = text + " " + (FindObjectOfType<LevelManager>().levelsBeat + 1).ToString();
        letter = text.ToCharArray();

        StartCoroutine(WordFlashCoroutine());
    }

    IEnumerator WordFlashCoroutine()
    {
        int letterSize = 75;
        // Centres the row: for 7 characters, startX is -(75*7)/2 = -262 after integer division,
        // and letter i sits at startX + 75*i.
        int startX = -(letterSize * letter.Length) / 2;

        for (int i = 0; i < letter.Length; i++)
        {
            // Spaces create no label but keep their slot, leaving a gap.
            if (letter[i].ToString() == " ") continue;
            GameObject g = NGUITools.AddChild(FindObjectOfType<UIRoot>().gameObject, (GameObject)Resources.Load("StageText"));
            g.transform.localPosition = new Vector3(startX + i * letterSize, Screen.height / 4, 0);
            g.GetComponent<UILabel>().text = letter[i].ToString();

            letterGameObject.Add(g);

            TweenPosition tweenPos = g.GetComponent<TweenPosition>();
            // Each letter slides in from 300 units left of its final spot, a quarter of the screen
            // height above centre.
            tweenPos.from = new Vector3(startX + i * letterSize, Screen.height / 4, 0) - Vector3.right * 300;
            tweenPos.to = new Vector3(startX + i * letterSize, Screen.height / 4, 0);

            yield return new WaitForSeconds(g.GetComponent<UITweener>().duration);

        }

        yield return new WaitForSeconds(2);

    }
}
