/*
 * Shows the loading canvas and plays LoadingNow on the first Animator among its children.
 */
using UnityEngine;

public class LoadingsScript : MonoBehaviour
{
    public GameObject LoadingCanvas;
    public void LoadingStartAnim()
    {
        LoadingCanvas.SetActive(true);
    }
    public void LoadingGameAnim()
    {
        LoadingCanvas.GetComponentInChildren<Animator>().Play("LoadingNow", 0);
    }
}
