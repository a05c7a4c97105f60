using UnityEngine;
using UnityEngine.UI;

public class FpsSet : MonoBehaviour
{
    public int FPS = 120;
    private float FPScount;
    public Text FpsText;
    // Start is called before the first frame update
    void Start()
    {
        // Kept across scene loads so the frame cap and counter stay active.
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = FPS;
    }

    // Update is called once per frame
    void Update()
    {
        // This is the rate of one frame only, e.g. a 0.008 s frame shows 125.
        FPScount = 1f / Time.deltaTime;
        if (FpsText)
        {
            FpsText.text = ((int)FPScount).ToString();
        }
        
    }
}
