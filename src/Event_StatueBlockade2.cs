/*
 * Drives the second statue raise/lower puzzle. When the "StatueBlockade2Active" flag changes, it
 * turns on the Bookstand children. DoEvent stores a switch name and starts a cutscene. Unless the
 * puzzle is done, the cutscene blocks controls and saving, shows the event camera, bumps a toggle
 * counter and sets a "StatueRaiseLower_" flag for the switch. It then checks five barrier flags;
 * when all are set, it marks the puzzle done and sets five switch flags to -1 before releasing
 * saving and autosaving.
 */
using System.Collections;
using UnityEngine;

public class Event_StatueBlockade2 : StateFlagHandler
{
    public GameObject eventCamera;
    private int nTimesActivated;
    private string curSwitchName;

    /// <summary>
    /// Any value of this flag, zero included, turns on every direct child named Bookstand; other
    /// children are skipped.
    /// </summary>
    public override void OnStateFlagChanged(string stateFlag, int val)
    {
        if (stateFlag == "StatueBlockade2Active")
        {
            foreach (Transform child in transform)
            {
                if (child.gameObject.name != "Bookstand")
                {
                    continue;
                }
                child.gameObject.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// The stored name is read after the first wait, so a second call while a cutscene runs changes
    /// which switch flag the earlier coroutine sets.
    /// </summary>
    public void DoEvent(string switchName)
    {
        this.curSwitchName = switchName;
        StartCoroutine(this.EngageEvent());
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
        // Once the puzzle is done, further switches do nothing.
        if (GameState.instance.GetStateFlag("StatueRaiseLowerPuzzle2_Done") != 1)
        {
            GameObject mainCamera = GameObject.Find("Main Camera");
            InputDrive.instance.controlsEnabled--;
            GameState.instance.saveAllowed--;
            // While nTimesActivated is zero, the cutscene waits 1.5 s before switching cameras.
            if (this.nTimesActivated == 0)
            {
                yield return new WaitForSeconds(1.5f);
            }
            this.switchCameras(mainCamera, this.eventCamera, false);
            // This counter is only incremented here; no message depends on it, unlike the first
            // blockade.
            int nTimesToggled = GameState.instance.GetStateFlag("nTimesStatuesToggled2");
            GameState.instance.SetStateFlag("nTimesStatuesToggled2", nTimesToggled + 1);
            GetComponentInChildren<AudioSource>().Play();
            GameState.instance.SetStateFlag("StatueRaiseLower_" + this.curSwitchName, 1);
            // The event camera stays on for 3.6 s, then the view and controls are restored.
            yield return new WaitForSeconds(3.6f);
            this.switchCameras(mainCamera, this.eventCamera, true);
            InputDrive.instance.controlsEnabled++;
            // The puzzle is solved only when every one of these five barrier flags is above zero.
            if (GameState.instance.GetStateFlag("StatueLowered_StatueBarrier10") > 0 && GameState.instance.GetStateFlag("StatueLowered_StatueBarrier13") > 0 && GameState.instance.GetStateFlag("StatueLowered_StatueBarrier14") > 0 && GameState.instance.GetStateFlag("StatueLowered_StatueBarrier15") > 0 && GameState.instance.GetStateFlag("StatueLowered_StatueBarrier18") > 0)
            {
                GameState.instance.SetStateFlag("StatueRaiseLowerPuzzle2_Done", 1);
                MyGUI.instance.SetMessageText("Got it!");
                yield return new WaitForSeconds(5f);
                // These switch flags are reset together five seconds after the success message,
                // followed by a single sound.
                GameState.instance.SetStateFlag("StatueRaiseLower_e", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_f", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_g", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_h", -1);
                GameState.instance.SetStateFlag("StatueRaiseLower_die2", -1);
                GetComponentInChildren<AudioSource>().Play();
                yield return new WaitForSeconds(1f);
                MyGUI.instance.SetMessageText("And now they're giving up and going away.");
            }

            // Saving is released on both paths, balancing the decrement at the start.
            GameState.instance.saveAllowed++;
            GameState.instance.AutoSave();

            yield break;
        }

    }
}
