/*
 * Holds the text where the battle's winner message is written.
 */
using TMPro;
using UnityEngine;

public class Finish : MonoBehaviour
{
    public TextMeshProUGUI PlayerWinText;
}
