/*
 * With no save, it shows start and hides this menu; otherwise it hides each stage after the first
 * whose best time is unset.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject[] stages;

    public GameObject start;

    private void Start()
    {
        if (!GameManager.Load())
        {
            start.SetActive(true);
            gameObject.SetActive(false);
            return;
        }


        for(int i = 1; i < stages.Length; i++)
        {
            if(GameManager.GetTime(i) < 0)
            {
                stages[i].SetActive(false);
            }
        }
    }

    public void ClearSave()
    {
        GameManager.ResetSaves();
        // Rerunning Start after a clear finds no key, so it switches to start.
        Start();
    }
}
