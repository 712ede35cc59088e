/*
 * Gates the terms-agreement screen: the agree button stays disabled until both the personal-info
 * and game-service toggles are checked. The toggle callbacks set two state flags, and Update
 * recomputes the button state from them every frame. Confirming hides this screen and starts the
 * lobby connection through UIServerSelect_mobile.
 */
using UnityEngine;

public class UIAccessTerms : MonoBehaviour
{
    int                         infoState = 0;                              // 0:미정, 1:성공
    int                         serviceState = 0;                           // 0:미정, 1:성공

    public UIToggle             infoToggle;
    public UIToggle             serviceToggle;

    public UIButton             agreeButton;
    
    string personalInfo = "PersonalInfoAgree";
    string gameService  = "GameServiceAgree";

    void Awake()
    {
        // Both fields start at 0, so this disables the button at startup.
        if( infoState == 0 || serviceState == 0 )
        {
            agreeButton.isEnabled = false;
            infoState = 0;
            serviceState = 0;
        }
    }

    void Update()
    {
        if( infoState == 1 && serviceState == 1 )
        {
            agreeButton.isEnabled = true;
        }

        // 버튼 체크를 판단해 활성화
        else if( infoState == 0 || serviceState == 0 )
        {
            agreeButton.isEnabled = false;
        }
    }

    // 개인정보 동의여부 체크
    public void OnClickPersonalInfoAgree()
    {
        // Mirrors the toggle's current value, so unchecking withdraws agreement.
        if( infoToggle.value == true )
        {
            infoState = 1;
        }
        else
        {
            infoState = 0;
        }
    }

    // 게임이용약관 동의여부 체크
    public void OnClickGameServiceAgree()
    {
        if( serviceToggle.value == true )
        {
            serviceState = 1;
        }
        else
        {
            serviceState = 0;
        }
    }

    public void OnClickAllAgree()
    {
        // The check is repeated here, so a press does nothing unless both items are agreed.
        if( infoState == 1 && serviceState == 1 )
        {
            this.gameObject.SetActive(false);
            UIServerSelect_mobile.instance.backgroundObj.SetActive(true);
            UIServerSelect_mobile.instance.connectPage.SetActive(true);
            UIServerSelect_mobile.instance.ConnectLobby();
        }
    }
}
