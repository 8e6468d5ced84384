using UnityEngine;
using UnityEngine.UI;

public class ThreePanel_M : MonoBehaviour
{
    public GameObject[] myObjs;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hides every panel, then shows only the one at index; index must be within myObjs.
    /// </summary>
    public void OnClickButton(int index)
    {
        for (int i = 0; i < myObjs.Length; i++)
        {
            myObjs[i].SetActive(false);
        }
        myObjs[index].SetActive(true);
    }
}
