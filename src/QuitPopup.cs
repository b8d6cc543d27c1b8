/*
 * Quits the application, logging the call first, when the quit button is clicked or the Escape key
 * is pressed.
 */
using UnityEngine;

public class QuitPopup : MonoBehaviour
{
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnClick_QuitGame();
        }
    }

    public void OnClick_QuitGame()
    {
        Debug.Log("## Application.Quit() called ##");
        Application.Quit();
    }
}
