/*
 * Remembers the object tagged Card that last entered this 2D trigger. It clears that reference
 * whenever any Card leaves.
 */
using UnityEngine;

public class CardsField : MonoBehaviour
{
    public GameObject CardToAdd;
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Card"))
        {
            CardToAdd = col.gameObject;
        }
    }
    private void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Card"))
        {
            // This clears the reference even when the leaving Card is not the one stored.
            CardToAdd = null;
        }
    }
}
