/*
 * Runs the boss fight once the "Event_FinalPortal" state flag is set to a positive value. It
 * spawns a lackey at every sibling named LackeySpawnSpot and a boss at every BossSpawnSpot, then
 * switches the main camera's music to the fight track. It polls until no boss is alive, fades the
 * music, turns on the exit door, sets the completion flag and autosaves. Saving is held off for
 * the whole coroutine by a saveAllowed decrement at the start and an increment at the end.
 */
using System;
using System.Collections;
using UnityEngine;

public class Event_FinalPortal : StateFlagHandler
{
    public GameObject lackeyTemplate;
    public GameObject bossTemplate;
    public GameObject exitDoor;
    public AudioClip bgm;
    private GameObject[] bossMonsters;

    /// <summary>
    /// Only a positive value for this exact flag starts the sequence; a zero or negative value, or
    /// any other flag, is ignored.
    /// </summary>
    public override void OnStateFlagChanged(string stateFlag, int val)
    {
        if (stateFlag == "Event_FinalPortal" && val > 0)
        {
            StartCoroutine(this.DoEvent1());
        }
    }

    private IEnumerator DoEvent1()
    {
        // Saving stays blocked from here until the increment at the very end, so no save can land
        // mid-fight; because it is a counter, holds from other events stack with this one.
        GameState.instance.saveAllowed--;
        MyGUI.instance.SetMessageText("It's activated. Something's happening... I can sort of sense it... Uh oh...\n\nI think it has bodyguards.");
        do
        {
            yield return new WaitForFixedUpdate();
        }
        while (MyGUI.instance.IsMessaging());
        // Spots are counted first so the array can be sized exactly; the second pass walks the
        // same children in the same order to fill it. With no spots, the array is empty.
        int nLackeys = 0;
        foreach (Transform child in transform.parent)
        {
            if (child.gameObject.name == "LackeySpawnSpot")
            {
                nLackeys++;
            }
        }
        GameObject[] lackeys = new GameObject[nLackeys];
        int idx = 0;
        foreach (Transform child in transform.parent)
        {
            if (child.gameObject.name == "LackeySpawnSpot")
            {
                lackeys[idx++] = (GameObject)Instantiate(this.lackeyTemplate, child.transform.position, child.transform.rotation);
            }
        }
        int nBosses = 0;
        foreach (Transform child in transform.parent)
        {
            if (child.gameObject.name == "BossSpawnSpot")
            {
                nBosses++;
            }
        }
        // If there are no boss spots, bosses is empty and the wait loop below ends after its first
        // check.
        GameObject[] bosses = new GameObject[nBosses];
        idx = 0;
        foreach (Transform child in transform.parent)
        {
            if (child.gameObject.name == "BossSpawnSpot")
            {
                bosses[idx++] = (GameObject)Instantiate(this.bossTemplate, child.transform.position, child.transform.rotation);
            }
        }
        MyGUI.instance.SetMessageText("This might get stressful...");
        // The music plays through the main camera's AudioSource, so that object must exist and
        // carry one.
        GameObject camera = GameObject.Find("Main Camera");
        AudioSource cameraAudio = camera.GetComponent<AudioSource>();
        cameraAudio.clip = this.bgm;
        cameraAudio.loop = true;
        cameraAudio.volume = 1f;
        cameraAudio.Play();
        bool diedEarly = false;
        float timeSpent = 0f;
        bool bossAlive = false;
        // Checks every quarter second. bossAlive is reset on each pass, so the loop ends as soon
        // as every boss is destroyed or reports IsDead.
        do
        {
            bossAlive = false;
            yield return new WaitForSeconds(0.25f);
            timeSpent += 0.25f;
            foreach (GameObject boss in bosses)
            {
                // Under Unity's overloaded equality a destroyed boss compares equal to null, so it
                // counts as gone.
                if (boss != null && !boss.GetComponent<Monster>().IsDead())
                {
                    bossAlive = true;
                    break;
                }
            }
            // When the hero dies, the music stops at once and diedEarly skips the fade below.
            if (Hero.instance.IsDead())
            {
                diedEarly = true;
                cameraAudio.Stop();
                cameraAudio.volume = 1f;
            }
        }
        while (bossAlive);
        if (!diedEarly)
        {
            // vol counts down from 1 to 0 over one second of fixed steps, and the source volume
            // drops by the same amount; with a 0.02 s step that takes 50 steps.
            float vol = 1f;
            while (vol > 0f)
            {
                yield return new WaitForFixedUpdate();
                vol -= Time.fixedDeltaTime;
                cameraAudio.volume -= Time.fixedDeltaTime;
            }
            cameraAudio.Stop();
            // Volume is put back to 1 after stopping, so the next clip on this camera source
            // starts at full volume.
            cameraAudio.volume = 1f;
        }
        this.exitDoor.SetActiveRecursively(true);
        MyGUI.instance.SetMessageText("Got it! Piece of cake. And now to blow this joint...");
        do
        {
            yield return new WaitForFixedUpdate();
        }
        while (MyGUI.instance.IsMessaging());
        // The completion flag is set before saving is re-enabled, so the autosave records it.
        GameState.instance.SetStateFlag("Event_FinalPortal_Complete", 1);
        GameState.instance.saveAllowed++;
        GameState.instance.AutoSave();
    }
}
