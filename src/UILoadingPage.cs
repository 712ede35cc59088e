/*
 * Drives a loading screen that persists across scenes, fed by
 * StarGateManager.instance.loadingProgress. Each frame Update shows the page while a load is
 * running or isShow is set, and writes progress to the label, slider and a sliding icon; otherwise
 * it hides root. Show picks a random picture only when root is inactive, so the picture stays
 * fixed while the page remains up.
 */
using UnityEngine;


public class UILoadingPage : MonoSingleton<UILoadingPage> 
{
	public UIAtlas[] arrAtlas;

	public GameObject           root;              //GameObject

	public UISlider Loading_Gauge;
	public UILabel label_rate;

    public UISprite LoadingImg;

    public GameObject Loading_Icon;

	public bool isShow = false;


	public GameObject ScreenBack;

	public UILoadingPage()
    {

	}

	public void ShowScreenBack(bool active)
	{
        if(null!=ScreenBack)
        {
		    ScreenBack.SetActive(active);
        }
	}

	void Start()
    {
		DontDestroyOnLoad(gameObject);

		// Starts hidden unless a load is already under way.
		if(null==StarGateManager.instance.loadingProgress)
		{
			root.SetActive(false);
		}
	}

	// --------------------------------------------------------------------------------------
	/**
	 * @brief ShowLoadingPage
	 * @return void
	 */
	public void Show()
	{
        if (!root.activeSelf)
        {
            // Weighted pick over cumulative thresholds with bands of 5, 5, 15, 15, 20, 20, 10 and
            // 10 percent; for example 0.3 passes 0.25 but not 0.4, so it picks arrAtlas[10].
            // arrAtlas needs at least 15 entries.
            float atlasRandom = Random.Range(0.0f, 1.0f);
            if (atlasRandom < 0.05f)
            {
                LoadingImg.atlas = arrAtlas[2];
                LoadingImg.spriteName = "loading3";
            }
            else if (atlasRandom < 0.1f)
            {
                LoadingImg.atlas = arrAtlas[8];
                LoadingImg.spriteName = "loading9";
            }
            else if (atlasRandom < 0.25f)
            {
                LoadingImg.atlas = arrAtlas[9];
                LoadingImg.spriteName = "loading10";
            }
            else if (atlasRandom < 0.4f)
            {
                LoadingImg.atlas = arrAtlas[10];
                LoadingImg.spriteName = "loading11";
            }
            else if (atlasRandom < 0.6f)
            {
                LoadingImg.atlas = arrAtlas[11];
                LoadingImg.spriteName = "loading12";
            }
            else if (atlasRandom < 0.8f)
            {
                LoadingImg.atlas = arrAtlas[12];
                LoadingImg.spriteName = "loading13";
            }
            else if (atlasRandom < 0.9f)
            {
                LoadingImg.atlas = arrAtlas[13];
                LoadingImg.spriteName = "loading14";
            }
            else
            {
                LoadingImg.atlas = arrAtlas[14];
                LoadingImg.spriteName = "loading15";
            }

            // Resizes the sprite to the chosen picture's native size.
            LoadingImg.MakePixelPerfect();
        }

        root.SetActive( true );
    }

    // --------------------------------------------------------------------------------------
    /**
     * @brief HideLoadingPage
     * @return void
     */
    public void Hide()
	{
		root.SetActive( false );
	}



	void Update()
	{
        // isShow keeps the page up with no load running, and then it reads 0%.
        if(null!=StarGateManager.instance.loadingProgress || isShow)
        {
            Show();

			if(null==StarGateManager.instance.loadingProgress)
			{
				label_rate.text = "0%";

				Loading_Gauge.value = 0;
				// The icon slides along y = -276 from x = -400 to 400 by a 0 to 1 fraction; 0
				// keeps it at the left end.
				Loading_Icon.transform.localPosition = Vector3.Lerp(new Vector3(-400, -276, 0), new Vector3(400, -276, 0), 0);
			}
			else
			{
				// isDone wins over the progress value, so a finished load always shows 100%.
				if(true==StarGateManager.instance.loadingProgress.isDone)
				{
					label_rate.text = "100%";

					Loading_Gauge.value = 1.0f;
					Loading_Icon.transform.localPosition = Vector3.Lerp(new Vector3(-400, -276, 0), new Vector3(400, -276, 0), 1.0f);
				}
				else
				{
					// For example, progress 0.456 shows 45.6% and puts the icon at x = -400 + 800
					// × 0.456 = -35.2.
					label_rate.text = (StarGateManager.instance.loadingProgress.progress * 100).ToString("F1") + "%";

					Loading_Gauge.value = StarGateManager.instance.loadingProgress.progress;

					Loading_Icon.transform.localPosition = Vector3.Lerp(new Vector3(-400, -276, 0), new Vector3(400, -276, 0), Loading_Gauge.value);
				}
			}

        }
        else
        {
            Hide();
        }
	}
}
