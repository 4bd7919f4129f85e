/*
 * Sets the colour and text of a TextMesh shown above a character and shrinks it at start.
 */
using UnityEngine;

public class OverHeadNameHandler : MonoBehaviour {

    [SerializeField]
    private TextMesh textBox;

    // Use this for initialization
    void Start () {

        // A scale of 1/128 with a character size of 64 gives an effective size of 0.5.
        textBox.transform.localScale = new Vector3(0.0078125f, 0.0078125f, 0.0078125f);

        textBox = textBox.GetComponent<TextMesh>();
        textBox.characterSize = 64;            
    }


    public void SetColor(Color acolor) {
        textBox.color = acolor;
    }

    public void SetText(string atext) {
        textBox.text = atext;
    }

}
