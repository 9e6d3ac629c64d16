/*
 * Plays a sprite-sheet animation by moving the shared material's texture offset through a
 * rows-by-columns grid at framesPerSecond, wrapping to frame 0 after the last cell. Reset returns
 * the animation to frame 0.
 */
using UnityEngine;

public class AnimatedMat : MonoBehaviour
{
    public int columns = 2;
    public int rows = 2;
    public float framesPerSecond = 10f;

    private int index;
    private float time;

    void Start()
    {
        Vector2 size = new Vector2(1f / columns, 1f / rows);
        // Because this changes sharedMaterial, every renderer that uses this material shows the
        // same frame.
        GetComponent<Renderer>().sharedMaterial.SetTextureScale ("_MainTex", size);
    }

    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;
        if(time >= 1.0F / this.framesPerSecond) {
            time = 0f;
            index++;
            if (index >= rows * columns)
            {
                index = 0;
            }



            // Integer division gives the row: with 2 columns and 2 rows, index 3 gives x = 1.5 - 1
            // = 0.5 and y = 1 / 2 = 0.5.
            Vector2 offset = new Vector2((float)index / columns - (index / columns), (index / columns) / (float)rows);
            GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
        }
    }

    public void Reset() {
        time = 0f;
        index = 0;



        Vector2 offset = new Vector2((float)index / columns - (index / columns), (index / columns) / (float)rows);
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
    }
}
