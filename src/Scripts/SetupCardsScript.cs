/*
 * On start, hands this scene's deck object to the LoadingData on the object tagged Loading and
 * fills the gallery.
 */
using UnityEngine;

public class SetupCardsScript : MonoBehaviour
{

  public GameObject Loading;
  public GameObject MainDeckObj;

  void Start()
  {
    Loading = GameObject.FindGameObjectWithTag("Loading");
    if (Loading){
      Loading.GetComponent<LoadingData>().GaleryCanvas = MainDeckObj;
      Loading.GetComponent<LoadingData>().ShowCardsGallery();
    }
  }
}
