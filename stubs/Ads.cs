// Stand-in for the ad service (not the service itself): no ad is fetched or shown; each interstitial
// asked for is counted and logged.
using UnityEngine;

public class Ads : MonoBehaviour
{
    public int interstitialsShown;

    public void StartInterstitial()
    {
        interstitialsShown++;
        Debug.Log("Interstitial ad shown");
    }
}
