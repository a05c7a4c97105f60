/*
 * Closes the about window by deactivating the object this sits on.
 */
using UnityEngine;

public class AboutButton : MonoBehaviour
{
    // Disable about window
    public void ExitAbout()
    {
        gameObject.SetActive(false);
    }

}
