/*
 * Once a banner is reported, lifts this RectTransform's bottom edge a single time by 16% of screen
 * height (172.8 at 1080) and re-initialises each Joystick.
 */
using UnityEngine;

public class BannerFixxxer : MonoBehaviour
{

	bool bannerized = false;
	void Update ()
	{
		if (AMConfigsParser.AMBuildParamsInside.hasBanner)
		{
			if (!bannerized)
			{
				RectTransform rt=GetComponent<RectTransform>();
				rt.offsetMin+=new Vector2(0,Screen.height*0.16f);
				foreach (Joystick j in Joystick.Instances)
				{
					j.Initialise();
				}
				bannerized=true;
			}
		}
	}
}
