/*
 * Runs a single-topic lesson panel. Choosing a topic by index plays its narration clip, starts the
 * character's talking animation, shows that topic's image and remembers the index so the video
 * button can play the matching clip. The other handlers switch between the dialogue view, the
 * player view and the video view, stopping audio and releasing the render texture as they go.
 * myIndex is the shared state: it is -1 until a topic is chosen and again after reset, and the
 * video handler does nothing while it is -1.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class DanxiangPanel_M : MonoBehaviour
{
    #region 单相

    //声音
    public AudioSource myAudio;
    public AudioClip[] myClip;

    //视频
    public VideoClip[] myVideoClip;

    //功能
    public GameObject myObj;
    public GameObject[] imageObj;
    public GameObject fromObj;
    public GameObject playerObj;

    //视频
    public VideoPlayer myVideo;
    public GameObject videoObj;

    public RenderTexture myRender;
    #endregion

    /// <summary>
    /// -1 means no topic is chosen; OnClickShowMov checks this before it indexes myVideoClip.
    /// </summary>
    private int myIndex = -1;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //点击按钮-----------------------
    public void OnClickButton(int index)
    {
        // Frees the video render texture, so a frame left from an earlier video is discarded
        // before the new topic starts.
        myRender.Release();
        myIndex = index;
        myObj.GetComponent<Animator>().Play("Stand");
        myObj.GetComponent<Animator>().SetBool("Bool01", true);

        myObj.GetComponent<Animator>().Play("001");
        // index must be valid for myClip; for example, index 3 needs at least four clips assigned.
        myAudio.clip = myClip[index];
        myAudio.Play();

        // Hides the earlier topic's image. Images exist only for some topics, so indices past
        // imageObj's end get no image.
        for (int i = 0; i < imageObj.Length; i++)
        {
            imageObj[i].SetActive(false);
        }
        if (index < imageObj.Length)
        {
            imageObj[index].SetActive(true);
        }
        // Topic 2 uses a different animation: it clears Bool01 and plays "000" with Bool00 in
        // place of "001".
        if (index == 2)
        {
            myObj.GetComponent<Animator>().SetBool("Bool01", false);
            myObj.GetComponent<Animator>().Play("Stand");
            myObj.GetComponent<Animator>().SetBool("Bool00",true);
            myObj.GetComponent<Animator>().Play("000");
        }

        fromObj.SetActive(false);
        playerObj.SetActive(true);
        videoObj.SetActive(false);
    }

    //对话线路
    public void OnClickShowFrom()
    {
        myRender.Release();
        fromObj.SetActive(true);
        playerObj.SetActive(false);
        videoObj.SetActive(false);
        myAudio.Stop();
    }

    //点击回复按钮
    public void OnClickRestButton()
    {
        myRender.Release();
        myAudio.Stop();
        // Clears both bools that OnClickButton may have set before it forces Stand.
        myObj.GetComponent<Animator>().SetBool("Bool01", false);
        myObj.GetComponent<Animator>().SetBool("Bool00", false);
        myObj.GetComponent<Animator>().Play("Stand");

        fromObj.SetActive(false);
        playerObj.SetActive(true);
        myIndex = -1;
        imageObj[0].SetActive(false);
        imageObj[1].SetActive(false);

        videoObj.SetActive(false);
    }

    //点击显示视频按钮
    public void OnClickShowMov()
    {
        // Video clips are paired with topics by the same index, so topic 1 plays myVideoClip[1].
        if (myIndex >= 0)
        {
            videoObj.SetActive(true);
            fromObj.SetActive(false);
            myVideo.clip = myVideoClip[myIndex];
            myVideo.Play();
        }
    }
}
