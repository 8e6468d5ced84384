using UnityEngine;
using UnityEngine.UI;

public class SecondPanel_M : MonoBehaviour
{
    //更换界面
    public AudioSource myAudio;
    public GameObject myPanel;
    public GameObject nextPanel;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickButton()
    {
        // Plays the switch sound first; myAudio must stay active after myPanel is hidden or it
        // will be cut off.
        myAudio.Play();
        nextPanel.SetActive(true);
        myPanel.SetActive(false);
    }
}
