using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using VelveVio;
using MiroZa;

//////////////////////////////////////////////////////////////////////////
//Logo Page				 												//
//////////////////////////////////////////////////////////////////////////
public class UILogoPage : MonoBehaviour
{
    public PlayMovie movie;
    public UITexture grade19;
    public GameObject logo;

    void Awake()
    {
#if !UNITY_EDITOR
        Debug.unityLogger.logEnabled = false;
#else
        Debug.unityLogger.logEnabled = true;
#endif
        int reso = PlayerPrefs.GetInt("Resolution", 1);
        if (reso == 0)
        {
            CommonUtil.SetResolution(1280f, 720f);
        }
        else if (reso == 1)
        {
            CommonUtil.SetResolution(1920f, 1080f);
        }
        else if (reso == 2)
        {
            CommonUtil.SetResolution(2560f, 1440f);
        }
        else
        {
            CommonUtil.SetResolution(1280f, 720f);
        }

        grade19.gameObject.SetActive(false);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        StartCoroutine("runGrade");
    }

    void EndReached(VideoPlayer vp)
    {
        StartCoroutine("runGrade");
    }

    IEnumerator runGrade()
    {
        yield return new WaitForSeconds(3f);

        logo.SetActive(false);

        grade19.gameObject.SetActive(true);

        //페이드 인
        float t = 0.5f;
        while (t > 0f)
        {
            grade19.color = Color.Lerp(Color.white, Color.black, t * 2f);
            t -= Time.deltaTime;
            yield return null;
        }
        grade19.color = Color.white;
        yield return new WaitForSeconds(2f);
        //페이드 아웃
        t = 0.5f;
        while (t > 0f)
        {
            grade19.color = Color.Lerp(Color.black, Color.white, t * 2f);
            t -= Time.deltaTime;
            yield return null;
        }
        grade19.color = Color.black;


        SceneManager.LoadScene("Patcher");
        yield break;
    }
}
