/*
 * Plays the cutscene for one switch of the first statue raise/lower puzzle. DoEvent stores the
 * switch name and starts the coroutine. Unless the puzzle is already done, the coroutine blocks
 * controls and saving, shows the event camera and sets a "StatueRaiseLower_" flag named after the
 * switch. Afterwards it checks five barrier flags; when all are set, it marks the puzzle done and
 * sets five switch flags to -1. Saving is then released and an autosave runs.
 */
using System.Collections;
using UnityEngine;

public class Event_StatueBlockade1 : MonoBehaviour
{
    public GameObject eventCamera;
    private string curSwitchName;

    /// <summary>
    /// curSwitchName is read only after the first wait, so a second call during a running event
    /// changes which flag the earlier coroutine sets.
    /// </summary>
    public void DoEvent(string switchName)
    {
        this.curSwitchName = switchName;
        StartCoroutine(this.EngageEvent());
    }

    /// <summary>
    /// Quadratic ease-out: t/d runs from 0 to 1 while the result goes from b to b+c. For t=1, d=2,
    /// b=0, c=10, t becomes 0.5 and the result is -10*0.5*(-1.5)=7.5.
    /// </summary>
    private static double ease(double t, double b, double c, double d)
    {
        t /= d;
        return -c * t * (t - 2) + b;
    }

    private void switchCameras(GameObject mainCamera, GameObject eventCamera, bool useMainCamera)
    {
        mainCamera.GetComponent<Camera>().enabled = useMainCamera;
        mainCamera.GetComponent<AudioListener>().enabled = useMainCamera;
        eventCamera.GetComponent<Camera>().enabled = !useMainCamera;
        eventCamera.GetComponent<AudioListener>().enabled = !useMainCamera;
    }

    protected IEnumerator EngageEvent()
    {
        // Once the puzzle is done, no switch plays the cutscene or blocks anything.
        if (GameState.instance.GetStateFlag("StatueRaiseLowerPuzzle1_Done") != 1)
        {
            GameObject mainCamera = GameObject.Find("Main Camera");
            InputDrive.instance.controlsEnabled--;
            GameState.instance.saveAllowed--;
            yield return new WaitForSeconds(1f);
            // The count is read before it is bumped, so only the first toggle ever gets the extra
            // delay and the message.
            int nTimesToggled = GameState.instance.GetStateFlag("nTimesStatuesToggled1");
            Debug.Log("Toggled: " + nTimesToggled);
            this.switchCameras(mainCamera, this.eventCamera, false);
            if (nTimesToggled == 0)
            {
                yield return new WaitForSeconds(1.5f);
                MyGUI.instance.SetMessageText("Hey, the statues are moving!");
            }
            GameState.instance.SetStateFlag("nTimesStatuesToggled1", nTimesToggled + 1);
            GetComponentInChildren<AudioSource>().Play();
            GameState.instance.SetStateFlag("StatueRaiseLower_" + this.curSwitchName, 1);
            // The event camera stays on for 3.6 s before the view and controls are handed back.
            yield return new WaitForSeconds(3.6f);
            this.switchCameras(mainCamera, this.eventCamera, true);
            InputDrive.instance.controlsEnabled++;
            // The puzzle counts as solved only when all five named barrier flags are above zero.
            if (GameState.instance.GetStateFlag("StatueLowered_Statue1Barrier3") > 0 && GameState.instance.GetStateFlag("StatueLowered_Statue1Barrier4") > 0 && GameState.instance.GetStateFlag("StatueLowered_Statue1Barrier5") > 0 && GameState.instance.GetStateFlag("StatueLowered_Statue1Barrier6") > 0 && GameState.instance.GetStateFlag("StatueLowered_Statue1Barrier7") > 0)
            {
                GameState.instance.SetStateFlag("StatueRaiseLowerPuzzle1_Done", 1);
                MyGUI.instance.SetMessageText("Ha, that did it.");
                yield return new WaitForSeconds(5f);
                // The five switch flags are set to -1 together five seconds after the success
                // message, and the sound plays once for all of them.
                GameState.instance.SetStateFlag("StatueRaiseLower_a", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_b", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_c", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_d", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_die1", -1);
                GetComponentInChildren<AudioSource>().Play();
                yield return new WaitForSeconds(1f);
                MyGUI.instance.SetMessageText("And now they're all going away!");
            }

            // Saving is released on both the solved and unsolved paths, matching the decrement
            // above.
            GameState.instance.saveAllowed++;
            GameState.instance.AutoSave();

            yield break;
        }

    }
}
