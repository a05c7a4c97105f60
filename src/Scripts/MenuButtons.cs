/*
 * Swaps a text label between two colors on press and release, for menu buttons.
 */
using UnityEngine;
using TMPro;

public class MenuButtons : MonoBehaviour
{
     public Color ColorDown;
     public Color ColorUp;
     public TextMeshProUGUI TextComponnent;

     public void FingerDown()
     {
          TextComponnent.color = ColorDown;
     }

     public void FingerUp()
     {
          TextComponnent.color = ColorUp;
     }
}
