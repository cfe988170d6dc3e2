/*
 * Handles scene-level actions: it quits the standalone player on Escape, raises OnPlayerHit when a
 * collider with the Airplane's tag enters this trigger, passes FinishLevel on to
 * Airplane.WinLevel, and loads scenes by build index.
 */
using UnityEngine;
using UnityEngine.Events;



public class Action : MonoBehaviour
{
    Airplane player;
    bool quitable;
    public UnityEvent OnPlayerHit;

    void Start()
    {
        player = FindObjectOfType<Airplane>();
        quitable = Application.platform == RuntimePlatform.WindowsPlayer ||
        Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer;
    }

    private void Update()
    {
        if(quitable && Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(player && other.transform.tag == player.transform.tag)
        {
            OnPlayerHit.Invoke();
        }
    }

    public void FinishLevel()
    {
        player.WinLevel();
    }

    public void StartScene(int index)
    {
        // Any index at or past the build-settings scene count is logged and ignored.
        if (index >= UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings)
        {
            Debug.LogError("invalid scene " + index);
            return;
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(index);
    }
}
