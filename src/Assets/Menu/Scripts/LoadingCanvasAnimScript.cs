/*
 * Switches the active top-level canvas based on the enablecanvas code set by the menu buttons.
 * ReadyGame turns on the chosen canvas and turns off the other three. For battle and compare, it
 * first calls LoadCompareDecks on that canvas's CompareModeScript. A code other than -1, 0, 1 or 2
 * leaves every canvas as it was.
 */
using UnityEngine;

public class LoadingCanvasAnimScript : MonoBehaviour
{
    public GameObject GameCanvas;
    public GameObject HomeCanvas;
    public GameObject DeckCompareCanvas;
    public GameObject BattleCanvas;
    /// <summary>
    /// Starts at -1, so a ReadyGame call before any button press shows the home canvas.
    /// </summary>
    public int enablecanvas = -1;
    public void ReadyGame()
    {
        if(enablecanvas == 1)
        {
            HomeCanvas.SetActive(false);
            GameCanvas.SetActive(true);
            DeckCompareCanvas.SetActive(false);
            BattleCanvas.SetActive(false);
        }
        else if(enablecanvas == -1)
        {
            HomeCanvas.SetActive(true);
            GameCanvas.SetActive(false);
            DeckCompareCanvas.SetActive(false);
            BattleCanvas.SetActive(false);
        }
        else if(enablecanvas == 0)
        {
            // The decks are loaded before the canvas is activated, so the battle view opens with
            // its data already filled.
            BattleCanvas.GetComponent<CompareModeScript>().LoadCompareDecks();
            HomeCanvas.SetActive(false);
            GameCanvas.SetActive(false);
            DeckCompareCanvas.SetActive(false);
            BattleCanvas.SetActive(true);
        }
        else if(enablecanvas == 2)
        {
            DeckCompareCanvas.GetComponent<CompareModeScript>().LoadCompareDecks();
            HomeCanvas.SetActive(false);
            GameCanvas.SetActive(false);
            DeckCompareCanvas.SetActive(true);
            BattleCanvas.SetActive(false);
        }
    }
}
