/*
 * Button handler that restarts the level, hides the menu, removes the next-level and weapon
 * buttons after short delays and plays two sounds.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class RestartButtonScript : MonoBehaviour {

    public void Restart()
    {
        UIScript.Get().RestartLevel();
        UIScript.Get().HideMenu();
        GoToNextLevelButtonScript.Get().DeActivateButton(0.1f);
        WeaponButtonsManager.Get().RemoveFromScreen(0.2f);
        MasterAudio.PlaySound("click", 0.4f);
        MasterAudio.PlaySound("node_aimed", 0.3f, 0.4f);
    }
}
