/*
 * Main-menu button handlers. Exit quits the application, and the About buttons show the note or
 * play its exit animation. Each navigation button sets a code on LoadingCanvasAnimScript (1 deck
 * builder, -1 home, 2 compare, 0 battle) that its ReadyGame later uses to choose a canvas.
 */
using UnityEngine;

public class HomeButtons : MonoBehaviour
{
    public GameObject AboutNote;
    public LoadingCanvasAnimScript loading;
    public void ExitGame()
    {
        Application.Quit();
    }

    public void AboutClicked()
    {
        AboutNote.SetActive(true);
    }

    public void AboutExitBut()
    {
        AboutNote.GetComponent<Animator>().Play("AboutExit", 0);
    }

    public void DeckBuilderBut()
    {
        loading.enablecanvas = 1;
    }
    public void HomeButton()
    {
        loading.enablecanvas = -1;
    }
    public void DeckCompareButton()
    {
        loading.enablecanvas = 2;
    }
    public void BattleButton()
    {
        loading.enablecanvas = 0;
    }
}
