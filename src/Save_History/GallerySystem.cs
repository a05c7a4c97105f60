/*
 * Holds the full CardInfo list; CompareModeScript refers to it as MainDeckObj.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;


public class GallerySystem : MonoBehaviour
{
    public List<CardInfo> AllCards;
}
