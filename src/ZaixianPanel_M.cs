/*
 * Works as a chat-style panel. A toggle switches the speaker between teacher and student, changing
 * both the line prefix and the button sprite. Sending appends the input, with the current prefix,
 * as a new line of the transcript text. Two further handlers show and hide myObj.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZaixianPanel_M : MonoBehaviour
{
    public GameObject myObj;
    public InputField myInput;
    public Text myText;
    public Button myButton;
    public Sprite teacherSprite;
    public Sprite studentSprite;
    /// <summary>
    /// False means teacher, which matches the initial speakerPrefix value.
    /// </summary>
    private bool isStudent;
    private string speakerPrefix = "教师:";
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickShowObj()
    {
         myObj.SetActive(true);
    }

    public void OnClickOffObj()
    {
        myObj.SetActive(false);
    }

    public void OnClickSend()
    {
        // Empty input adds nothing to the transcript.
        if (myInput.text.Length != 0)
        {
            myText.text += speakerPrefix +myInput.text + "\n";
            // Turns a typed literal backslash-n into a real line break; for example, typing a\nb
            // shows as two lines.
            myText.text = myText.text.Replace("\\n", "\n");
        }
    }


    public void OnClickSetSprite()
    {
        // The button sprite shows the current speaker.
        isStudent = !isStudent;
        if (isStudent)
        {
            speakerPrefix = "学生:";
            myButton.GetComponent<Image>().sprite = studentSprite;
        }
        else
        {
            speakerPrefix = "教师:";
            myButton.GetComponent<Image>().sprite = teacherSprite;
        }
    }
}
