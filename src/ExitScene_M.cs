using UnityEngine;

public class ExitScene_M : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //点击退出按钮
    public void OnClickButtonExit()
    {
        // Has no effect in the editor; only a built player exits.
        Application.Quit();
    }
}
