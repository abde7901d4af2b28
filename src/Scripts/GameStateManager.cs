/*
 * Controls pausing, the end of a round and the end screen. EndGame sets the gameEnded flag on
 * every object tagged "Knife Part", on the slicing component and on the object line. playEndScreen
 * records the best score, shows the round's score and schedules the end screen. Escape toggles
 * pause through Pause and Resume while canPause is true. The static GamePaused flag is read by
 * KnifePart, so all scripts share one pause state.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameStateManager : MonoBehaviour
{
    [SerializeField] float timeBeforeScreen = 4f;

    [SerializeField] GameObject endScreen;
    [SerializeField] GameObject pauseScreen;

    [SerializeField] Slicing gameSlice;
    [SerializeField] ObjectLine objLine;

    [SerializeField] TMP_Text currentScoreLine;
    [SerializeField] TMP_Text maxScoreLine;

    [SerializeField] bool canPause = true;
    /// <summary>
    /// Static, so it keeps its value across scene loads until Resume or Pause sets it again.
    /// </summary>
    public static bool GamePaused;

    [SerializeField] SoundManager soundManager;

    public void EndGame()
    {
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Knife Part");
        foreach (GameObject obj in objects)
        {
            obj.GetComponent<KnifePart>().gameEnded = true;
        }
        gameSlice.gameEnded = true;
        objLine.gameEnded = true;

    }

    public void playEndScreen()
    {
        // Resuming first sets timeScale back to 1, which lets the scaled WaitForSeconds in
        // ShowEndScreen run out. It also hides the pause screen, and clearing canPause next stops
        // Escape from pausing again.
        Resume();
        canPause = false;
        // The best score is compared and stored before the current score is reset below. A score
        // of 7 against a best of 5 shows "Score: 7" and "Best Score: 7", and then currentScore
        // becomes 0.
        if (SettingsManager.currentScore > SettingsManager.highScore)
        {
            SettingsManager.highScore = SettingsManager.currentScore;
        }
        currentScoreLine.text = "Score: " + SettingsManager.currentScore.ToString();
        maxScoreLine.text = "Best Score: " + SettingsManager.highScore.ToString();
        SettingsManager.currentScore = 0;
        StartCoroutine(ShowEndScreen());
    }

    IEnumerator ShowEndScreen()
    {
        yield return new WaitForSeconds(timeBeforeScreen);
        soundManager.playSound(0);
        endScreen.SetActive(true);
        
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && canPause)
        {
            soundManager.playSound(0);
            if (GamePaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }

        }

    }

    public void Resume()
    {
        pauseScreen.SetActive(false);
        Time.timeScale = 1f;
        GamePaused = false;
    }

    public void Pause()
    {
        pauseScreen.SetActive(true);
        // A timeScale of 0 freezes Time.deltaTime and any scaled waits until Resume sets it back
        // to 1.
        Time.timeScale = 0f;
        GamePaused = true;
    }
}
