using UnityEngine;
using UnityEngine.UI;

public class ReturnButton_M : MonoBehaviour
{
    public GameObject lastObj;
    public GameObject myObj;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Activates lastObj before hiding myObj; if myObj holds this script, the script is disabled
    /// afterwards.
    /// </summary>
    public void OnClickReturnButton()
    {
        lastObj.SetActive(true);
        myObj.SetActive(false);
    }
}
