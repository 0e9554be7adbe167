/*
 * Runs one level's timer, sound, buttons and end screens. Start restores the sound setting from
 * PlayerPrefs, sends every button click to OnButtonClk, sets the countdown from
 * MenuPage.levelClicked and starts timerCount, which restarts itself once a second. Update runs
 * every frame. It reads the slider value in UISlider.values for engine audio, and it reads the
 * static flags gamefinishScripts.comp and PlayerCollisionDetect.dead to show the completion or
 * crash panels. timerCount shows the time-out panel when the count reaches zero. Most end and
 * scene-change paths call the static Reset, which clears those flags and several PlayerPrefs keys
 * so they do not fire again in the next level.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

using UnityEngine.UI;


using System;






public class NewBehaviourScript1 : MonoBehaviour {
    public GameObject CanvasPanel;
    public UILabel Timer, levels;

    public GameObject PlayBtn, pauseBtn, cameraView;

    /// <summary>
    /// Seconds remaining. timerCount lowers it before showing it, so for level 1 the label first
    /// reads 79, not 80.
    /// </summary>
    float timeLeft;

    public GameObject MoreGames;
    public Camera Cameras1;

    public GameObject viewpoint;

    public GameObject mainScreenPanel, GameOverPanel;

    public GameObject radarpanel;
    /// <summary>
    /// Toggles between 1 and 2. With 1, the next camera press moves viewpoint to CameraPosB. With
    /// 2, it moves viewpoint to CameraPosA.
    /// </summary>
    int cameraSlot = 1;
    bool viewChange;
    public GameObject aircraft;

    public GameObject TimeOutpanel, gameOverpanel, FinishPanel;
    public GameObject ReloadBtn, NextBtn, MainMenuBtn, moreGamesBtn2;
    /// <summary>
    /// Crash is set when the plane crashes, and it stops timerCount from also showing the time-out
    /// screen.
    /// </summary>
    bool Crash, TimeOver;

    public GameObject musicBg, gameOver, levelComp, timeOut;

    public GameObject engineSound;
    /// <summary>
    /// This keeps the level's starting time, while timeLeft counts down from it.
    /// </summary>
    float startTime;
    public GameObject soundoffBtn, soundonBtn;
    int lelo, kjs;
    public UILabel levelComp2;
    public GameObject btn, uptxt, downtxt, CameraPosA, CameraPosB;

    public GameObject wheel, alllevels, allbuttons, mainmenuAll, moregamesAll;

    /// <summary>
    /// ended goes from 0 to 1 at the first completion or crash, and every end branch checks it, so
    /// only one end screen is shown per level.
    /// </summary>
    int ended = 0;


    void Start() {

        // Keeps the device screen awake while the level runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        ended = 0;

        aircraft.SetActive(true);

        // An unset "snd" key reads as 0, so sound starts muted until the player turns it on.
        if (PlayerPrefs.GetInt("snd") == 0)
        {

            AudioListener.volume = 0;

            soundonBtn.SetActive(false);

            soundoffBtn.SetActive(true);
        }

        else
        {

            AudioListener.volume = 1;

            soundonBtn.SetActive(true);

            soundoffBtn.SetActive(false);
        }

        // These three keys are overwritten with fixed values at the start of every level.
        PlayerPrefs.SetInt("cameraposCount", 2);

        PlayerPrefs.SetInt("camera", 0);

        PlayerPrefs.SetInt("comp", 2);

        // All these objects share one handler, which dispatches on the GameObject's name. An
        // object whose name matches no case does nothing when clicked.
        UIEventListener.Get(mainmenuAll).onClick += OnButtonClk;
        UIEventListener.Get(moregamesAll).onClick += OnButtonClk;

        UIEventListener.Get(pauseBtn).onClick += OnButtonClk;

        UIEventListener.Get(PlayBtn).onClick += OnButtonClk;

        UIEventListener.Get(cameraView).onClick += OnButtonClk;

        UIEventListener.Get(MoreGames).onClick += OnButtonClk;

        UIEventListener.Get(ReloadBtn).onClick += OnButtonClk;

        UIEventListener.Get(NextBtn).onClick += OnButtonClk;

        UIEventListener.Get(MainMenuBtn).onClick += OnButtonClk;

        UIEventListener.Get(moreGamesBtn2).onClick += OnButtonClk;

        UIEventListener.Get(soundoffBtn).onClick += OnButtonClk;

        UIEventListener.Get(soundonBtn).onClick += OnButtonClk;

        UIEventListener.Get(btn).onClick += OnButtonClk;

        // A level number outside 1 to 9 leaves timeLeft at 0. The timer then shows -1 and times
        // out after one second.
        if (MenuPage.levelClicked == 1)
        {

            timeLeft = 80;


        }
        else if (MenuPage.levelClicked == 2)
        {

            timeLeft = 160;

        }
        else if (MenuPage.levelClicked == 3)
        {

            timeLeft = 240;

        }
        else if (MenuPage.levelClicked == 4)
        {

            timeLeft = 320;

        }
        else if (MenuPage.levelClicked == 5)
        {

            timeLeft = 400;

        }
        else if (MenuPage.levelClicked == 6)
        {



            timeLeft = 450;

        }
        else if (MenuPage.levelClicked == 7)
        {

            timeLeft = 500;



        }
        else if (MenuPage.levelClicked == 8)
        {

            timeLeft = 550;

        }
        else if (MenuPage.levelClicked == 9)
        {

            timeLeft = 600;

        }


        // Copied before timerCount starts lowering timeLeft, so postStarData can compare the time
        // left against the full time.
        startTime = timeLeft;

        // Started by name, so timerCount can start a fresh copy of itself the same way each
        // second.
        StartCoroutine("timerCount");



        levels.text = "Level " + MenuPage.levelClicked.ToString();



    }


    void OnButtonClk(GameObject obj)
    {

        Debug.Log(" " + obj.name);

        switch (obj.name)
        {

            // Audio is muted only if the player has sound on, so resuming never unmutes a player
            // who chose silence. timeScale 0 also stalls the WaitForSeconds in timerCount, which
            // freezes the countdown.
            case "pauseBtn":

                if (PlayerPrefs.GetInt("snd") == 1)
                {

                    AudioListener.volume = 0;
                }

                PlayBtn.SetActive(true);

                pauseBtn.SetActive(false);

                Time.timeScale = 0;

                print("enter the switch pause");

                break;






            case "playBtn":

                if (PlayerPrefs.GetInt("snd") == 1)
                {

                    AudioListener.volume = 1;
                }

                PlayBtn.SetActive(false);

                pauseBtn.SetActive(true);

                Time.timeScale = 1;

                print("enter the switch play");

                break;



            // Each press moves viewpoint to the other stored pose and flips cameraSlot.
            case "cameraBtn":
                if (cameraSlot == 1)
                {
                    viewpoint.transform.position = CameraPosB.transform.position;

                    viewpoint.transform.rotation = CameraPosB.transform.rotation;

                    cameraSlot = 2;
                }

                else if (cameraSlot == 2)
                {
                    viewpoint.transform.position = CameraPosA.transform.position;

                    viewpoint.transform.rotation = CameraPosA.transform.rotation;


                    cameraSlot = 1;
                }

                break;




            // timeScale persists across scene loads, so it is set back to 1 in case a pause or end
            // screen left it at 0.
            case "mainmenu":

                Reset();

                Time.timeScale = 1f;
                Application.LoadLevel("MainMenu");


                break;



            // Swaps which of uptxt and downtxt is shown. If neither is active, nothing changes.
            case "btn":

                if (uptxt.activeSelf)
                {

                    downtxt.SetActive(true);

                    uptxt.SetActive(false);

                }

                else if (downtxt.activeSelf)
                {

                    downtxt.SetActive(false);

                    uptxt.SetActive(true);

                }
                break;






            // soundoffBtn is the visible button while muted, so pressing it turns sound on and
            // stores 1.
            case "soundOffBtn":

                soundoffBtn.SetActive(false);

                soundonBtn.SetActive(true);

                AudioListener.volume = 1;

                PlayerPrefs.SetInt("snd", 1);

                break;






            case "soundOnBtn":

                AudioListener.volume = 0;

                soundoffBtn.SetActive(true);

                soundonBtn.SetActive(false);

                PlayerPrefs.SetInt("snd", 0);

                break;






            // levelClicked is raised before the load, so the next Start picks the next level's
            // time and label.
            case "NextButton":

                Reset();


                PlayerPrefs.SetInt("reload", 1);

                Time.timeScale = 1;

                MenuPage.levelClicked++;

                print("level clicked :" + MenuPage.levelClicked);

                StartCoroutine("loadScene", "_Loading");

                break;


            // Reloads the same level through the _Loading scene. loadScene sets timeScale back to
            // 1.
            case "tryagain":

                print("reload");

                Reset();


                PlayerPrefs.SetInt("reload", 1);

                StartCoroutine("loadScene", "_Loading");

                break;



            case "MoreGBtn":

                Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");

                break;

        }

    }




    /// <summary>
    /// Rewrites the '|'-separated "starData" string with this level's stars in slot levelClicked -
    /// 1. The string's field count is kept. With nothing saved, the nine null entries join as empty
    /// fields, so finishing level 2 with 3 stars stores "|3|||||||".
    /// </summary>
    void postStarData()
    {

        string savedData = string.Empty;
        string[] list = new string[9];


        savedData = PlayerPrefs.GetString("starData");

        if (savedData != string.Empty)
        {

            // Split keeps empty fields, so "1||" yields three entries and the stored field count
            // is kept.
            list = savedData.Split("|".ToCharArray());


            Debug.Log(list.Length);
        }




        // third is a third of the starting time. For level 1, startTime is 80 and third is 27, so
        // a timeLeft of 20 gives 1 star, 40 gives 2 and 70 gives 3. If no branch
        // matches, the slot is written empty.
        int third = Mathf.RoundToInt(startTime / 3.0f);

        string starCount = string.Empty;

        if (third >= timeLeft)
        {

            starCount = "1";
        }

        else if (third * 2 >= timeLeft && third < timeLeft)
        {

            starCount = "2";
        }


        else if (third * 3 >= timeLeft && third * 2 < timeLeft)
        {

            starCount = "3";
        }

        string result = string.Empty;


        for (int i = 0; i < list.Length; i++)
        {
            // Only the current level's slot is replaced. Every other slot is copied back
            // unchanged.
            if (i == MenuPage.levelClicked - 1)
            {

                result += starCount;
            }

            else
            {
                result += list[i];
            }


            // A separator goes between entries but not after the last one.
            if (i < list.Length - 1)
            {

                result += "|";
            }

        }


        Debug.Log("result" + result);



        PlayerPrefs.SetString("starData", result);

    }
    void Update()
    {

        // An unset "music" key reads as 0, so background music stays off until that key is set to
        // a non-zero value.
        if (PlayerPrefs.GetInt("music") == 0)
        {

            musicBg.GetComponent<AudioSource>().enabled = false;


        }
        else {

            musicBg.GetComponent<AudioSource>().enabled = true;

        }

        if (PlayerPrefs.GetInt("snd") == 0)
        {

            engineSound.GetComponent<AudioSource>().enabled = false;


        }
        else
        {

            // The engine is audible only when the slider value is above 0.1 and the level has not
            // ended. Pitch is the slider value plus 1, so 0.5 gives 1.5.
            if ((UISlider.values > 0.1) && (ended == 0))
            {

                engineSound.GetComponent<AudioSource>().volume = 1f;
            }
            else
            {
                engineSound.GetComponent<AudioSource>().volume = 0f;

            }

            engineSound.GetComponent<AudioSource>().enabled = true;

            engineSound.GetComponent<AudioSource>().pitch = UISlider.values + 1;

        }


        // postStarData runs before ended is set, so it scores the timeLeft at the moment of
        // finishing. The "level" key is then set to one past the current level.
        if (gamefinishScripts.comp && (ended == 0))
        {
            postStarData();

            ended = 1;

            aircraft.SetActive(false);

            PlayerPrefs.SetInt("level", MenuPage.levelClicked + 1);

            levelComp2.text = "Level  " + MenuPage.levelClicked.ToString() + "  Completed";

            Debug.Log("Code worked ");

            if (PlayerPrefs.GetInt("snd") == 0)
            {
                levelComp.GetComponent<AudioSource>().enabled = false;

                musicBg.GetComponent<AudioSource>().enabled = false;

                engineSound.GetComponent<AudioSource>().enabled = false;

            }
            else
            {
                levelComp.GetComponent<AudioSource>().enabled = true;

                musicBg.GetComponent<AudioSource>().enabled = false;

                engineSound.GetComponent<AudioSource>().enabled = false;
            }
            // Level 9 has no next level, so this branch shows alllevels and hides both Next and
            // Reload. Unlike the other branch, it neither calls Reset nor sets timeScale to 0.
            if (MenuPage.levelClicked == 9)
            {

                alllevels.SetActive(true);

                allbuttons.SetActive(false);

                mainScreenPanel.SetActive(false);

                GameOverPanel.SetActive(true);

                FinishPanel.SetActive(false);

                radarpanel.SetActive(false);

                NextBtn.SetActive(false);

                ReloadBtn.SetActive(false);

                gamefinishScripts.comp = false;


                wheel.SetActive(false);

                CanvasPanel.SetActive(true);

            }
            else
            {

                mainScreenPanel.SetActive(false);

                GameOverPanel.SetActive(true);

                FinishPanel.SetActive(true);

                radarpanel.SetActive(false);

                NextBtn.SetActive(true);

                ReloadBtn.SetActive(false);

                // Cleared here so the completion branch cannot run again.
                gamefinishScripts.comp = false;

                wheel.SetActive(false);

                CanvasPanel.SetActive(true);

                // Reset is called before the freeze, so the static flags are already clear when
                // the player picks Next or Main Menu.
                Reset();
                Time.timeScale = 0;

            }










        }


        // Crash and ended are both set here, so timerCount's time-out branch and the completion
        // branch cannot show a second screen.
        if (PlayerCollisionDetect.dead && (ended == 0))
        {

            Crash = true;

            ended = 1;

            aircraft.SetActive(false);

            if (PlayerPrefs.GetInt("snd") == 0)
            {

                gameOver.GetComponent<AudioSource>().enabled = false;

                musicBg.GetComponent<AudioSource>().enabled = false;

                engineSound.GetComponent<AudioSource>().enabled = false;


            }

            else
            {
                gameOver.GetComponent<AudioSource>().enabled = true;

                musicBg.GetComponent<AudioSource>().enabled = false;

                engineSound.GetComponent<AudioSource>().enabled = false;
            }

            CanvasPanel.SetActive(true);

            mainScreenPanel.SetActive(false);


            radarpanel.SetActive(false);


            GameOverPanel.SetActive(true);
            FinishPanel.SetActive(false);
            gameOverpanel.SetActive(true);
            PlayerCollisionDetect.dead = false;

            wheel.SetActive(false);

            Time.timeScale = 0;

            Reset();




        }






    }

    /// <summary>
    /// Each run lowers timeLeft, shows it, then waits one scaled second. If time remains, it starts
    /// a new copy of itself. Otherwise it shows the time-out screen unless the plane has crashed or
    /// an end screen is already up. This branch does not set ended.
    /// </summary>
    IEnumerator timerCount()
    {

        timeLeft--;

        Timer.text = timeLeft.ToString();
        yield return new WaitForSeconds(1);


        if (timeLeft > 0)
        {

            StartCoroutine("timerCount");


        }
        else if (!Crash && ended == 0)
        {

            if (PlayerPrefs.GetInt("snd") == 0)
            {

                gameOver.GetComponent<AudioSource>().enabled = false;



                musicBg.GetComponent<AudioSource>().enabled = false;

                engineSound.GetComponent<AudioSource>().enabled = false;


            }
            else
            {
                gameOver.GetComponent<AudioSource>().enabled = true;



                musicBg.GetComponent<AudioSource>().enabled = false;

                engineSound.GetComponent<AudioSource>().enabled = false;

            }

            mainScreenPanel.SetActive(false);

            GameOverPanel.SetActive(true);
            TimeOutpanel.SetActive(true);

            radarpanel.SetActive(false);

            CanvasPanel.SetActive(true);

            wheel.SetActive(false);



            Reset();

            Time.timeScale = 0;

            print("timer on");

        }


    }


    /// <summary>
    /// Starts the asynchronous load first, then resets state while the load runs. timeScale is set
    /// to 1 so a paused or ended game does not stall the next scene.
    /// </summary>
    IEnumerator loadScene(string loadscene) {

        System.GC.Collect();

        AsyncOperation async = Application.LoadLevelAsync(loadscene);


        print("level clicked :" + MenuPage.levelClicked);

        // Reset clears the reload pref that the caller set for the loading scene, so it is put back.
        int reload = PlayerPrefs.GetInt("reload");

        Reset();

        PlayerPrefs.SetInt("reload", reload);


        Time.timeScale = 1;

        yield return async;
    }


    /// <summary>
    /// Static, so it can be called without an instance. It clears the flags shared with
    /// PlayerCollisionDetect and gamefinishScripts, zeroes the static slider value and writes fixed
    /// values to the listed PlayerPrefs keys.
    /// </summary>
    public static void Reset()
    {

        PlayerCollisionDetect.dead = false;

        gamefinishScripts.comp = false;

        PlayerPrefs.SetInt("time", 0);

        PlayerPrefs.SetFloat("values", 0);

        PlayerPrefs.SetInt("playIt", 0);

        PlayerPrefs.SetInt("dead", 0);

        PlayerPrefs.SetInt("camera", 0);

        PlayerPrefs.SetInt("resets", 1);

        PlayerPrefs.SetInt("reload", 0);


        UISlider.values = 0;

        Debug.Log("Reset called");

        PlayerCollisionDetect.dead = false;

        gamefinishScripts.comp = false;

    }
}
