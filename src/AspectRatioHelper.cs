/*
 * Keeps the sibling AspectRatioFitter's ratio equal to the Image sprite's width over height, on
 * Awake and every editor frame; a 200×100 sprite gives 2.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AspectRatioHelper : MonoBehaviour {

	AspectRatioFitter fitter;
	Image img;

	void Awake()
	{
		Do();
	}

	void Do()
	{
		fitter = GetComponent<AspectRatioFitter>();
		img = GetComponent<Image>();
		
		if(img.sprite != null)
		{
			float ratio = img.sprite.rect.width/img.sprite.rect.height;
			fitter.aspectRatio = ratio;
		}
	}

	void Update()
	{
		if(Application.isEditor)
		{
			Do();
		}
	}
}
