/*
 * Shows the "start_panel" ad once, as soon as AdServices reports it can be shown. It hides that ad
 * when this object is destroyed.
 */
using UnityEngine;
using CalneNor;

public class PanelAdController : MonoBehaviour
{
    public bool animationOnClose;

    private bool panelAdShowing;

    public PanelAdController()
    {
        animationOnClose = false;
        panelAdShowing = false;
    }

	// Update is called once per frame
	void Update ()
    {
        if(!panelAdShowing)
        {
            if (AdServices.CanShowAd("start_panel"))
            {
                AdServices.ShowAd("start_panel");
                panelAdShowing = true;
            }
        }
	}

    void OnDestroy()
    {
        // Only an ad this component showed is hidden.
        if(panelAdShowing == true)
            AdServices.HidePanelAd(animationOnClose);
    }
}
