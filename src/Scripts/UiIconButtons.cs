/*
 * Tints an icon image with one color while pressed and another on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiIconButtons : MonoBehaviour
{
     public Color ColorDown;
     public Color ColorUp;
     public Image ImageComponnent;

     public void FingerDown()
     {
          ImageComponnent.color = ColorDown;
     }

     public void FingerUp()
     {
          ImageComponnent.color = ColorUp;
     }
}
