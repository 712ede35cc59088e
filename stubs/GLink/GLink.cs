// Stand-in for the Naver Cafe SDK's GLink (the in-game community widget): there is no cafe to open on
// this machine, so executeHome only prints what it would open (as Application.OpenURL prints its address,
// past the scripts' switch of Unity's logger); the widget position is kept.
using UnityEngine;

public class GLink
{
	static GLink s_Instance;

	bool widgetOnLeft;
	int widgetHeightPercent;

	public static GLink sharedInstance()
	{
		if (s_Instance == null)
			s_Instance = new GLink();
		return s_Instance;
	}

	public void setWidgetStartPosition(bool isLeft, int heightPercentage)
	{
		widgetOnLeft = isLeft;
		widgetHeightPercent = heightPercentage;
	}

	public void executeHome()
	{
		System.Console.Out.WriteLine("[GLink] cafe home (cafe " + GLinkConfig.CafeId + ", widget " + (widgetOnLeft ? "left" : "right") + " at " + widgetHeightPercent + "%): nothing to open on this machine");
	}
}
