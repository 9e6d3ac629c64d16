using UnityEngine;

/// <summary>
/// Writes the same label to every text mesh, e.g. front and back faces.
/// </summary>
public class KeyLabel : MonoBehaviour {

    public TextMesh[] textMesh = new TextMesh[2];

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {

	}

    public void ChangeLable(string s)
    {
        for (int i = 0; i < textMesh.Length; i++)
        {
            textMesh[i].text = s;
        }
    }

}
