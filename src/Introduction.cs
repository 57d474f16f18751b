/*
 * Plays the opening cutscene while the next level streams in, then loads the main menu. Start
 * builds the text styles and launches EngageEvent, which runs a timed script of movement,
 * animation speeds, sounds, screen effects and story lines. SetStoryText resets a typewriter
 * buffer that DrawStoryText grows by one character per 25 ms. OnGUI draws a full-screen click area
 * that jumps to the loading display, then any overlay, an optional logo and the story text. Once
 * streamed level 2 can load, OnGUI stops the coroutine and loads MainMenu.
 */
using System;
using System.Collections;
using UnityEngine;

public class Introduction : MonoBehaviour
{
    public GameObject deadGuy;
    /// <summary>
    /// The target text for the typewriter; while it is null, nothing is drawn.
    /// </summary>
    private string fullStoryText;
    /// <summary>
    /// The prefix of fullStoryText revealed so far; it is reset to empty whenever new text is set.
    /// </summary>
    private string curStoryText;
    private float storyTimer;
    /// <summary>
    /// Its x and y are where the first line starts; x centers the full text's width on the screen.
    /// </summary>
    private Rect storyRect;
    public Font storyFont;
    public Font smallStoryFont;
    public AudioClip breathing;
    public AudioClip dying;
    private GUIStyle style;
    private GUIStyle loadingLabelStyle;
    private bool showLogo;
    private bool showPct;
    /// <summary>
    /// When true, every drawn line gets a translucent white backing so it can be read against the
    /// scene.
    /// </summary>
    private bool legiblizeStoryText;
    private Texture2D logo;
    /// <summary>
    /// Full-screen tint drawn over the scene; while it equals Color.clear, no overlay is drawn.
    /// </summary>
    private Color overlayColor = Color.clear;

    /// <summary>
    /// Called from OnGUI, which can run several times a frame, so growth is tied to elapsed time:
    /// at most one character per 0.025 s, so a 40-character line takes about 1 s.
    /// </summary>
    private void DrawStoryText()
    {
        if (this.fullStoryText == null)
        {
            return;
        }
        if (Time.time - this.storyTimer > 0.025f && this.curStoryText.Length < this.fullStoryText.Length)
        {
            this.storyTimer = Time.time;
            this.curStoryText = this.fullStoryText.Substring(0, this.curStoryText.Length + 1);
        }
        Vector2 curPos = new Vector2(this.storyRect.x, this.storyRect.y);
        // Each line is measured and placed below the previous one at its own height, so text with
        // newlines stacks without wrapping.
        string[] lines = this.curStoryText.Split(new char[] { '\n' });
        foreach (string line in lines)
        {
            GUIContent content = new GUIContent(line);
            Vector2 sz = this.style.CalcSize(content);
            Rect labelRect = new Rect(curPos.x, curPos.y, sz.x, sz.y);
            if (this.legiblizeStoryText)
            {
                EUtils.fillRect(labelRect, new Color(1f, 1f, 1f, 0.3f));
            }
            GUI.Label(labelRect, content, this.style);
            curPos = new Vector2(curPos.x, curPos.y + sz.y);
        }
    }

    private IEnumerator EngageEvent()
    {
        GameObject cameraObject = GameObject.Find("Main Camera");
        Camera camera = cameraObject.camera;
        AudioSource audio = this.deadGuy.audio;
        audio.clip = this.breathing;
        audio.loop = true;
        audio.Play();
        this.legiblizeStoryText = true;
        this.SetStoryText("One year ago today, my husband died of fright.");
        this.deadGuy.animation.Play("run");
        float runTime = 4f;
        float moveAmtPerFrame = 0.04f;
        // Parenting the camera to the character makes it follow the run.
        camera.transform.parent = this.deadGuy.transform;
        // The character moves a fixed 0.04 units per fixed step, so distance depends on the
        // timestep: 4 s at 0.02 s per step is 200 steps, or 8 units.
        while (runTime > 0f)
        {
            yield return new WaitForFixedUpdate();
            runTime -= Time.fixedDeltaTime;
            this.deadGuy.transform.Translate(0f, -moveAmtPerFrame, 0f);
        }

        this.deadGuy.animation["die"].speed = 0.4f;
        this.deadGuy.animation.Play("die");
        this.SetStoryText("Nobody knows why. Police ruled it an accident.");
        float orgCameraKeepMovingTime = 3f;
        float cameraKeepMovingTime = orgCameraKeepMovingTime;
        float timeTilSfx = 2.5f;
        audio.loop = false;
        while (cameraKeepMovingTime > 0f)
        {
            yield return new WaitForFixedUpdate();
            // The camera backs away while still facing a point one unit above the character.
            camera.transform.Translate(0f, moveAmtPerFrame / 100f, -moveAmtPerFrame);
            camera.transform.LookAt(this.deadGuy.transform.position + new Vector3(0f, 1f, 0f));
            cameraKeepMovingTime -= Time.fixedDeltaTime;
            // timeTilSfx counts down. The first time it is at or below zero, it is set to -1, so
            // the dying sound plays exactly once, about 2.5 s into the 3 s pull-back.
            if (timeTilSfx <= 0f && timeTilSfx > -1f)
            {
                timeTilSfx = -1f;
                audio.PlayOneShot(this.dying);
            }
            else
            {
                timeTilSfx -= Time.fixedDeltaTime;
            }
        }

        this.deadGuy.animation["die"].speed = 0.2f;
        yield return new WaitForSeconds(2.5f);
        this.legiblizeStoryText = false;
        this.SetStoryText("But that morning, he'd left a note for me.");
        camera.GetComponent<GrayscaleEffect>().enabled = true;
        camera.cullingMask = 256;
        this.deadGuy.animation["die"].speed = 0f;
        yield return new WaitForSeconds(3f);
        this.deadGuy.animation["die"].speed = 0.2f;
        this.SetStoryText("It said that after he died...");
        float orgFallTime = 4f;
        float fallTime = orgFallTime;
        // rampOffset rises from 0 to 1 as fallTime runs out: Lerp(1,0,4/4) is 0 at the start and
        // Lerp(1,0,0) is 1 at the end.
        while (fallTime > 0f)
        {
            yield return new WaitForFixedUpdate();
            fallTime -= Time.fixedDeltaTime;
            camera.GetComponent<GrayscaleEffect>().rampOffset = Mathf.Lerp(1f, 0f, fallTime / orgFallTime);
        }

        this.SetStoryText("... I should wait one year");
        yield return new WaitForSeconds(2f);
        this.SetStoryText("... and then visit him at the cemetery.");
        yield return new WaitForSeconds(2f);
        float textFade = 1f;
        // The text alpha fades from 1 to 0 over about a second by rewriting the color of the
        // shared style.
        while (textFade > 0f)
        {
            yield return new WaitForFixedUpdate();
            this.style.normal.textColor = new Color(this.style.normal.textColor.r, this.style.normal.textColor.g, this.style.normal.textColor.b, textFade);
            textFade -= Time.fixedDeltaTime;
        }
        // Empty text leaves an empty buffer, so nothing is drawn until the next call.
        this.SetStoryText(string.Empty);
        yield return new WaitForSeconds(1f);
        float orgFadeToBlackTime = 1f;
        float fadeToBlackTime = orgFadeToBlackTime;
        // The overlay's alpha climbs from 0 to 1 over one second, covering the scene in dark blue.
        while (fadeToBlackTime > 0f)
        {
            yield return new WaitForFixedUpdate();
            fadeToBlackTime -= Time.fixedDeltaTime;
            this.overlayColor = new Color(0f, 0f, 0.1f, Mathf.Lerp(1f, 0f, fadeToBlackTime / orgFadeToBlackTime));
        }

        // Animation, effect and text color are reset. showPct then shows the loading label, and
        // OnGUI hands off to the menu load from there.
        this.deadGuy.animation.Stop("die");
        this.deadGuy.animation["die"].speed = 1f;
        camera.GetComponent<GrayscaleEffect>().enabled = false;
        this.style.normal.textColor = new Color(0.7f, 0.7f, 0.7f, 1f);
        this.showPct = true;
    }

    private void OnGUI()
    {
        // A click anywhere skips straight to the loading display; the coroutine keeps running
        // until the level can load.
        if (GUI.Button(new Rect(0f, 0f, Screen.width, Screen.height), string.Empty, this.style))
        {
            this.showPct = true;
        }
        if (this.overlayColor != Color.clear)
        {
            EUtils.fillRect(new Rect(0f, 0f, Screen.width, Screen.height), this.overlayColor);
        }
        if (this.showLogo)
        {
            GUI.DrawTexture(new Rect((Screen.width - this.logo.width) / 2, (Screen.height - this.logo.height) / 2, this.logo.width, this.logo.height), this.logo);
        }
        this.DrawStoryText();
        if (this.showPct)
        {
            // Progress is floored to a whole percent, so 0.999 reads as 99% and only a fully
            // streamed level shows "Loading...".
            int nPct = Mathf.FloorToInt(Application.GetStreamProgressForLevel(2) * 100f);
            string str = string.Empty;
            if (nPct == 100)
            {
                str = "Loading...";
            }
            else
            {
                str = "Still Downloading... " + nPct + "%";
            }

            Vector2 sz = this.loadingLabelStyle.CalcSize(new GUIContent(str));
            GUI.Label(new Rect(Screen.width - (sz.x + 10f), Screen.height - (sz.y + 10f), sz.x, sz.y), str, this.loadingLabelStyle);

            // This is checked on every GUI pass while showPct is on. Stopping by name works
            // because Start started the coroutine by name.
            if (Application.CanStreamedLevelBeLoaded(2))
            {
                StopCoroutine("EngageEvent");
                Application.LoadLevel("MainMenu");
            }
        }
    }

    protected void SetStoryText(string text)
    {
        // The default offset of 1 puts the text one fifth of the way down the screen.
        this.SetStoryText(text, 1f);
    }

    protected void SetStoryText(string text, float offset)
    {
        this.fullStoryText = text;
        this.curStoryText = string.Empty;
        this.storyTimer = Time.time;
        Vector2 sz = this.style.CalcSize(new GUIContent(this.fullStoryText));
        // The text is centered horizontally on its measured width, and offset moves it down in
        // fifths of the screen height: offset 2 on a 600-pixel screen gives y=240.
        this.storyRect = new Rect((Screen.width - sz.x) / 2f, Screen.height / 5f * offset, sz.x, sz.y);
    }

    /// <summary>
    /// The styles are built before the coroutine starts because the coroutine's first SetStoryText
    /// measures text with style.
    /// </summary>
    private void Start()
    {
        this.style = new GUIStyle();
        this.style.font = this.storyFont;
        this.style.normal.textColor = new Color(0.2f, 0.2f, 0.2f);
        this.style.alignment = TextAnchor.MiddleLeft;

        this.loadingLabelStyle = new GUIStyle();
        this.loadingLabelStyle.normal.textColor = new Color(0f, 0f, 0f, 0.7f);

        GameObject daltavikObj = GameObject.Find("Daltavik");
        // The logo is only available when a "Daltavik" object exists in the scene.
        if (daltavikObj)
        {
            this.logo = daltavikObj.GetComponent<Daltavik>().logo;
        }
        StartCoroutine("EngageEvent");
    }
}
