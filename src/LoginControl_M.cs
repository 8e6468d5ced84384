using UnityEngine;
using UnityEngine.UI;

public class LoginControl_M : MonoBehaviour
{
    public InputField usernameInput;  // 用户名输入框  
    public InputField passwordInput;  // 密码输入框  

    public GameObject nextUiObj;   // 登录后显示的界面  
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickButtonLogin()
    {
        // Only checks that both fields are non-empty; no credential is compared.
        if (usernameInput.text.Length != 0 && passwordInput.text.Length != 0)
        {
            nextUiObj.SetActive(true);
            // Hiding this object hides the login screen that holds this script.
            gameObject.SetActive(false);
        }
    }
}
