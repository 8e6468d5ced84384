/*
 * Runs a self-study panel with two animated characters. Each of three handlers plays one narration
 * clip, moves both characters into a matching animation and shows one of two pairs among four
 * objects. Only the first handler sets waitingForNarration, so Update makes myButton01 and
 * myButton02 interactable once that clip ends. Reset stops the audio, makes the two buttons
 * non-interactable again, restores the pair of objects 0 and 3, and clears every animation bool so
 * both characters return to Stand.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZixuePanel_M : MonoBehaviour
{
    //声音
    public AudioSource myAudio;
    /// <summary>
    /// Needs at least three clips, because the handlers use indices 0, 1 and 2.
    /// </summary>
    public AudioClip[] myClip;
    //按钮
    public Button myButton01;
    public Button myButton02;

    //功能
    public GameObject myObj01;
    public GameObject myObj02;

    /// <summary>
    /// Needs at least four entries: objects 0 and 3 are shown together, as are objects 1 and 2.
    /// </summary>
    public GameObject[] objs;

    private bool waitingForNarration;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Polled each frame because audio has no finish event; clearing waitingForNarration makes
        // the unlock run once.
        if (waitingForNarration)
        {
            if (!myAudio.isPlaying)
            {
                myButton01.interactable = true;
                myButton02.interactable = true;
                waitingForNarration = false;
            }
        }
    }

    //点击按钮事件--------
    public void OnClickButton01()
    {
        myAudio.clip= myClip[0];
        myAudio.Play();
        // Only this handler starts the wait for the unlock; the clips played by OnClickButton02
        // and OnClickButton03 do not.
        waitingForNarration = true;

        myObj01.GetComponent<Animator>().SetBool("Bool01", true);
        myObj01.GetComponent<Animator>().Play("001");

        myObj02.GetComponent<Animator>().SetBool("Bool01", true);
        myObj02.GetComponent<Animator>().Play("001");

        objs[0].SetActive(true);
        objs[1].SetActive(false);
        objs[2].SetActive(false);
        objs[3].SetActive(true);
    }

    public void OnClickButton02()
    {
        myAudio.clip = myClip[1];
        myAudio.Play();

        // Bool03 and state "003" belong to the second topic. Bools are not cleared between
        // handlers, so several can stay true until OnClickRestButton clears them.
        myObj01.GetComponent<Animator>().SetBool("Bool03", true);
        myObj01.GetComponent<Animator>().Play("003");

        myObj02.GetComponent<Animator>().SetBool("Bool03", true);
        myObj02.GetComponent<Animator>().Play("003");

        // Shows objects 1 and 2 and hides objects 0 and 3, the reverse of the other two handlers.
        objs[0].SetActive(false);
        objs[1].SetActive(true);
        objs[2].SetActive(true);
        objs[3].SetActive(false);
    }

    public void OnClickButton03()
    {
        myAudio.clip = myClip[2];
        myAudio.Play();

        myObj01.GetComponent<Animator>().SetBool("Bool02", true);
        myObj01.GetComponent<Animator>().Play("002");

        myObj02.GetComponent<Animator>().SetBool("Bool02", true);
        myObj02.GetComponent<Animator>().Play("002");

        objs[0].SetActive(true);
        objs[1].SetActive(false);
        objs[2].SetActive(false);
        objs[3].SetActive(true);
    }

    //点击回复按钮事件
    public void OnClickRestButton()
    {
        // Clearing waitingForNarration after stopping audio keeps Update from unlocking the buttons
        // straight away.
        myAudio.Stop();
        myButton01.interactable = false;
        myButton02.interactable = false;
        waitingForNarration = false;
        objs[0].SetActive(true);
        objs[1].SetActive(false);
        objs[2].SetActive(false);
        objs[3].SetActive(true);
        // Clears all three bools that the handlers set before forcing Stand, on each character in
        // turn.
        myObj01.GetComponent<Animator>().SetBool("Bool01", false);
        myObj01.GetComponent<Animator>().SetBool("Bool02", false);
        myObj01.GetComponent<Animator>().SetBool("Bool03", false);
        myObj01.GetComponent<Animator>().Play("Stand");

        myObj02.GetComponent<Animator>().SetBool("Bool01", false);
        myObj02.GetComponent<Animator>().SetBool("Bool02", false);
        myObj02.GetComponent<Animator>().SetBool("Bool03", false);
        myObj02.GetComponent<Animator>().Play("Stand");
    }
}
