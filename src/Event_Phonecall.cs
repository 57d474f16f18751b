/*
 * Runs a scripted phone call the first time the hero enters this trigger. It proceeds only if the
 * inventory swap from phone1 to phone2 succeeds. The ring then repeats every 2.5 seconds until the
 * "AnsweredPhone" flag becomes nonzero. After that comes a fixed series of messages, each waited
 * on until finished, while the phone item moves on to phone3 and then phone4. Saving is blocked
 * from the first swap until the closing flag is set and an autosave runs.
 */
using System.Collections;
using UnityEngine;

public class Event_Phonecall : MonoBehaviour
{
    public AudioClip phoneSfx;

    private void OnTriggerEnter(Collider byWho)
    {
        // The flag is set before the coroutine runs. If ReplaceItem later returns false, nothing
        // plays and the event does not start again.
        if (GameState.instance.GetStateFlag("Event_Phonecall") == 0 && byWho.gameObject == Hero.instance.gameObject)
        {
            GameState.instance.SetStateFlag("Event_Phonecall", 1);
            StartCoroutine(this.EngageEvent());
            return;
        }
    }

    protected IEnumerator EngageEvent()
    {
        // ReplaceItem's result gates the whole call; if the swap fails, the coroutine ends at once
        // and saving is never blocked.
        if (Inventory.instance.ReplaceItem("phone1", "phone2"))
        {

            GameState.instance.saveAllowed--;
            AudioSource audio = Hero.instance.GetComponent<AudioSource>();
            MyGUI.instance.SetMessageText("Uh... my phone is ringing!");
            audio.clip = this.phoneSfx;
            audio.Play();
            float timeWaited = 0f;
            float totalTimeWaited = 0f;
            // timeWaited measures the ring interval and resets on each re-ring, while
            // totalTimeWaited only grows. Once it passes 10 s, the hint is set again on every
            // fixed step until the phone is answered.
            do
            {
                yield return new WaitForFixedUpdate();
                timeWaited += Time.fixedDeltaTime;
                totalTimeWaited += Time.fixedDeltaTime;
                if (timeWaited > 2.5f)
                {
                    audio.clip = this.phoneSfx;
                    audio.Play();
                    timeWaited = 0f;
                }
                if (totalTimeWaited > 10f)
                {
                    MyGUI.instance.SetHintText("Find your phone in your inventory and answer it!");
                }
            }
            while (GameState.instance.GetStateFlag("AnsweredPhone") == 0);
            // The hint is cleared only when it could have been shown, that is, when the wait ran
            // past 10 s.
            if (totalTimeWaited > 10f)
            {
                MyGUI.instance.SetHintText(null);
            }
            // Once the call is answered, the item moves to phone3 and is deselected, and the ring
            // stops before the dialogue begins.
            Inventory.instance.ReplaceItem("phone2", "phone3");
            Inventory.instance.DeselectItem();
            audio.Stop();
            MyGUI.instance.SetMessageText("Hello?");
            // Each wait loop holds the next line back until the current message is done, which
            // keeps the conversation in order.
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (MyGUI.instance.IsMessaging());
            // The caller's lines pass extra arguments to SetMessageText; the player's lines use
            // the one-argument form.
            MyGUI.instance.SetMessageText("Hey babe. You came to my after-party!", -1f, "boyfriend", false);
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (MyGUI.instance.IsMessaging());
            MyGUI.instance.SetMessageText("Who is this? Christopher? Is this a joke? That's not funny.");
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (MyGUI.instance.IsMessaging());
            MyGUI.instance.SetMessageText("I can't be a prank call because you have no cell reception.\n\nI called to warn you that things aren't going according to plan.", -1f, "boyfriend", false);
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (MyGUI.instance.IsMessaging());
            MyGUI.instance.SetMessageText("...", 1f);
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (MyGUI.instance.IsMessaging());
            MyGUI.instance.SetMessageText("Look, there's a wave of demonic energy up ahead...", -1f, "boyfriend", false);
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (MyGUI.instance.IsMessaging());
            MyGUI.instance.SetMessageText("... so you're claiming you're Christopher, and you're alive?");
            do
            {
                yield return new WaitForFixedUpdate();
            }
            while (MyGUI.instance.IsMessaging());
            // This last line is not waited on. The item moves to phone4 and the end flag is set at
            // once, then saving is released and an autosave runs.
            MyGUI.instance.SetMessageText("You need holy power to fight demonic energy. There's a pious grave nearby, see if you can... <color=ff0000>&lt;click&gt;", -1f, "boyfriend", false);
            Inventory.instance.ReplaceItem("phone3", "phone4");
            GameState.instance.SetStateFlag("Event_Phonecall_End", 1);
            GameState.instance.saveAllowed++;
            GameState.instance.AutoSave();
        }
        yield break;
    }
}
