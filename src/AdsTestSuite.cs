/*
 * Unity test panel that fills a dropdown with every ad location name, starts an ad at the chosen
 * location and refreshes two timeout labels each frame. A flag is set only when AdServices.ShowAd
 * returns true. Update then logs once, when the service state leaves SHOWING_AD, whether the ad
 * completed, and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CalneNor;

public class AdsTestSuite : MonoBehaviour
{
    public Text forced_ads_timeout;
    public Text forced_location_branch_end_timeout;
    public Dropdown locations;
    bool is_showing_ad;

    // Use this for initialization
    void Start()
    {
        is_showing_ad = false;

        locations.ClearOptions();

        var location_names = new List<string>();

        // Options are added in array order, so the dropdown index maps directly back into
        // AdLocation.all_locations in ShowAd.
        for (int i = 0; i < AdLocation.all_locations.Length; i++)
        {
            location_names.Add(AdLocation.all_locations[i]);
        }

        locations.AddOptions(location_names);
    }

    public void ShowAd()
    {
        if (AdServices.ShowAd(AdLocation.all_locations[locations.value], null))
        {
            is_showing_ad = true;

            Debug.Log("AdsTestSuite|Show Ad| Starting ad at location: " + AdLocation.all_locations[locations.value]);
        }
        else
        {
            Debug.Log("AdsTestSuite|Show Ad| Failed to start ad at location: " + AdLocation.all_locations[locations.value]);
        }
    }

    public void HidePanelAd()
    {
        AdServices.HidePanelAd();
    }

    public void updateTimeoutText()
    {
        // The ".##" format shows at most two decimals, e.g. 3.456 becomes "3.46".
        forced_ads_timeout.text = "Foreced Ads Timeout: " + (AdServices.forced_ads_timeout).ToString(".##");
        forced_location_branch_end_timeout.text = "Forced Location Branch End Timeout: " + (AdServices.forced_location_branch_end_timeout).ToString(".##");

    }

    void Update()
    {
        updateTimeoutText();

        if (is_showing_ad && AdServices.state != AdServices.AD_SERVICES_STATE.SHOWING_AD)
        {
            if (AdServices.ad_completed)
            {
                Debug.Log("AdsTestSuite|Show Ad| Closing ad with completed");
            }
            else
            {
                Debug.Log("AdsTestSuite|Show Ad| Closing ad without completion");
            }

            is_showing_ad = false;
        }
    }
}
