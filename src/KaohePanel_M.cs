/*
 * Runs an assessment panel. Starting it plays the narration and the talking animation. The buttons
 * in myButtonS become interactable only when Update sees that narration has finished, and Update
 * then restarts the talking animation. waitingForNarration is the flag shared by the start, poll
 * and reset handlers. Reset stops audio and video, makes the buttons non-interactable again and
 * restores the player view. The remaining two handlers switch between the dialogue view and the
 * video view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class KaohePanel_M : MonoBehaviour
{
    //音频
    public AudioSource myAudio;
    public Button[] myButtonS;
    /// <summary>
    /// Set by OnClickKaoHe and cleared either by Update after the narration ends or by
    /// OnClickRestButton.
    /// </summary>
    private bool waitingForNarration;

    //功能
    public GameObject myObj;
    public GameObject fromObj;
    public GameObject playerObj;
    public GameObject movObj;

    //视频
    public VideoPlayer myVideo;
    public RenderTexture myRender;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Polled each frame because narration has no end callback; clearing waitingForNarration
        // makes the unlock run once.
        if (waitingForNarration)
        {
            if (!myAudio.isPlaying)
            {
                for (int i = 0; i < myButtonS.Length; i++)
                {
                    myButtonS[i].interactable = true;
                }

                myObj.GetComponent<Animator>().Play("Stand");
                myObj.GetComponent<Animator>().SetBool("Bool01", true);

                myObj.GetComponent<Animator>().Play("001");
                waitingForNarration = false;
            }
        }
    }

    //点击考核按钮
    public void OnClickKaoHe()
    {
        myRender.Release();
        // Plays whatever clip is already assigned to myAudio; this method assigns none.
        myAudio.Play();
        waitingForNarration = true;
        myObj.GetComponent<Animator>().SetBool("Bool01", true);
        myObj.GetComponent<Animator>().Play("001");
    }

    //回复按钮点击
    public void OnClickRestButton()
    {
        myAudio.Stop();
        for (int i = 0; i < myButtonS.Length; i++)
        {
            myButtonS[i].interactable = false;
        }
        // Cleared so that Update, seeing the audio stopped, does not unlock the buttons that were
        // just disabled.
        waitingForNarration = false;
        myObj.GetComponent<Animator>().SetBool("Bool01", false);
        myObj.GetComponent<Animator>().Play("Stand");
        fromObj.SetActive(false);
        playerObj.SetActive(true);

        movObj.SetActive(false);

        // Stops the video before its render texture is released.
        myVideo.Stop();
        myRender.Release();
    }


    //对话连线
    public void OnClickShowFrom()
    {
        fromObj.SetActive(true);
        movObj.SetActive(false);
        playerObj.SetActive(false);
        myVideo.Stop();
        myRender.Release();
    }

    //点击视频按钮
    public void OnClickShowMov()
    {
        movObj.SetActive(true);
        fromObj.SetActive(false);
        // The player view stays on beside the video here, whereas OnClickShowFrom hides it.
        playerObj.SetActive(true);
        // Plays the clip already assigned to myVideo.
        myVideo.Play();
    }
}
