/*
 * Shows GameManager's shared banner ad whenever this object is enabled, unless the stored
 * removeadd flag equals 1, and hides it again when the object is disabled.
 */
using UnityEngine;

public class ADMobBanner : MonoBehaviour
{
    private void OnEnable()
    {
        if(EncryptedPlayerPrefs.GetInt("removeadd", 0) == 1)
        {
            return;
        }
        if (GameManager.Instance.bannerView != null)
        {
            GameManager.Instance.bannerView.Show();
        }
    }

    void OnDisable()
    {
        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.bannerView != null)
            {
                GameManager.Instance.bannerView.Hide();
            }
        }
    }
}
