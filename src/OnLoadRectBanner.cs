/*
 * Resizes this popup to 700x700 once the rectangle banner has loaded, either at enable time or
 * later through AdsManager.OnBannerLoad; otherwise it destroys the rect banner.
 */
using UnityEngine;

public class OnLoadRectBanner : MonoBehaviour 
{
	bool bAdLoaded = false;
	void Awake()
    {
		
	}
	
	
	void ExpandPopup()
	{
        bAdLoaded = true;
        GetComponent<RectTransform>().sizeDelta = new Vector2(700.0f, 700.0f);
    }

	void OnEnable()
	{
        
		AdsManager.OnBannerLoad += ExpandPopup;
        if(AdsManager.Instance.bRectBannerLoaded == true)
        {
            GetComponent<RectTransform>().sizeDelta = new Vector2(700.0f, 700.0f);
        }
        else{
          AdsManager.Instance.DestroyRectBanner();
        }
	}

	void OnDisable()
	{
		// Unsubscribes so that a disabled popup is not resized by later loads.
		AdsManager.OnBannerLoad -= ExpandPopup;
	}

}
