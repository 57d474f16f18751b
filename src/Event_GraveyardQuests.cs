/*
 * Plays a short cutscene the first time the hero enters this trigger. It takes away controls and
 * saving, optionally changes the music and switches to the event camera. It spawns one monster at
 * the spawn spot after two seconds and shows two timed messages. It then restores the main camera,
 * controls and saving, and autosaves.
 */
using System.Collections;
using UnityEngine;

public class Event_GraveyardQuests : MonoBehaviour
{
    public GameObject eventCamera;
    public Transform monsterSpawnSpot;
    public GameObject monsterTemplate;
    public AudioClip bgm;

    private void OnTriggerEnter(Collider byWho)
    {
        // The flag is set before the coroutine starts, so later entries do not replay the event,
        // even after a saved flag is loaded.
        if (GameState.instance.GetStateFlag("Event_GraveyardQuest_TriggerStart") == 0 && byWho.gameObject == Hero.instance.gameObject)
        {
            GameState.instance.SetStateFlag("Event_GraveyardQuest_TriggerStart", 1);
            StartCoroutine(this.EngageEvent());
            return;
        }
    }

    /// <summary>
    /// The camera and its AudioListener are toggled together, so only one of the two listeners is
    /// active at a time.
    /// </summary>
    private void switchCameras(GameObject mainCamera, GameObject eventCamera, bool useMainCamera)
    {
        mainCamera.GetComponent<Camera>().enabled = useMainCamera;
        mainCamera.GetComponent<AudioListener>().enabled = useMainCamera;
        eventCamera.GetComponent<Camera>().enabled = !useMainCamera;
        eventCamera.GetComponent<AudioListener>().enabled = !useMainCamera;
    }

    protected IEnumerator EngageEvent()
    {
        InputDrive.instance.controlsEnabled--;
        GameState.instance.saveAllowed--;
        // The music change is optional; with no bgm assigned, the current track keeps playing.
        if (this.bgm)
        {
            GameObject.Find("Bgm").GetComponent<Bgm>().SetBgm(this.bgm);
        }
        GameObject mainCamera = GameObject.Find("Main Camera");
        this.switchCameras(mainCamera, this.eventCamera, false);
        MyGUI.instance.SetMessageText("That grave is sparkly. That's not a stock tombstone feature...", 3.5f);
        yield return new WaitForSeconds(2f);
        Instantiate(this.monsterTemplate, this.monsterSpawnSpot.position, this.monsterSpawnSpot.rotation);
        yield return new WaitForSeconds(2f);
        MyGUI.instance.SetMessageText("But that skeleton swimming up out of the ground is a more pressing problem.");
        yield return new WaitForSeconds(3f);
        // Controls and saving are restored only after the view returns to the main camera; each
        // increment matches the decrement at the start.
        this.switchCameras(mainCamera, this.eventCamera, true);
        InputDrive.instance.controlsEnabled++;
        GameState.instance.saveAllowed++;
        GameState.instance.AutoSave();
    }
}
