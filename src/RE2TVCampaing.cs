/*
 * Lists the campaign levels as vertical buttons and drives the detail panel for the chosen level.
 * Awake builds one button per level from RE2LevelManager and selects level 0. SelectLevel shows
 * the level's image and then either a coming-soon message, a locked message or the play button.
 * The play handler clears the save manager's pending-load flag and loads the selected level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RE2Utility;

public class RE2TVCampaing : MonoBehaviour
{
    /// <summary>
    /// Level indices above this value count as not yet available.
    /// </summary>
    const int AVAILABLE_LEVELS = 1;

    public Button buttPrefab;
    List<Button> butts;
    public GameObject playButton;
    public GameObject comingSoon;
    public Image levelImage;

    UnityEngine.Events.UnityAction action;

    public int currentLevel;

    string[] dates = new string[]
    {
        "10.02.2015",
        "11.20.2015",
        "11.20.2015",
        "12.11.2015",
        "12.25.2015"
    };

    void GenerateButtons(RE2LevelManager.RE2Level[] levels)
    {
        butts = new List<Button>();
        for (int i = 0; i < levels.Length; i++)
        {
            butts.Add(GenerateButton(levels[i], i));
        }
        RecalculateOffset(levels.Length);
    }

    void RecalculateOffset(float length)
    {
        GridLayoutGroup group = GetComponent<GridLayoutGroup>();
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 endOffset = Vector2.zero;
        // Example: five levels with 100-high cells give a bottom offset of -500; x is set to 0.
        endOffset.y = -group.cellSize.y * length;
        rect.offsetMin = endOffset;
    }

    Button GenerateButton(RE2LevelManager.RE2Level level, int index)
    {
        Button b = Instantiate(buttPrefab);
        b.transform.SetParent(transform);
        b.transform.localPosition = Vector3.zero;
        b.transform.localScale = Vector3.one;
        Text text = b.GetComponentInChildren<Text>();
        if (text)
        {
            text.text = Localizator.GetString(level.name);
        }
        b.onClick.AddListener(() =>
        {
            SelectLevel(index);
        });
        return b;
    }

    Button GenerateButton(string txt)
    {
        Button b = Instantiate(buttPrefab);
        b.transform.SetParent(transform);
        b.transform.localPosition = Vector3.zero;
        b.transform.localScale = Vector3.one;
        Text text = b.GetComponentInChildren<Text>();
        if (text)
        {
            text.text = txt;
        }
        return b;
    }

    public void SelectLevel(int i)
    {
        levelImage.sprite = Singleton<RE2LevelManager>.Instance.campaingLevels[i].image;
        currentLevel = i;
        // Example: i = 2 shows the coming-soon text followed by entry 1 of dates, while indices 0
        // and 1 go on to the unlock check.
        if (i > AVAILABLE_LEVELS)
        {
            comingSoon.SetActive(true);
            playButton.SetActive(false);
            comingSoon.GetComponentInChildren<Text>().text =Localizator.GetString("comingsoon") + "\n" + dates[i - 1];
            return;
        }

        // An available level beyond unlockedLevel shows the locked text instead of the play
        // button.
        if (i > Singleton<RE2LevelManager>.Instance.unlockedLevel)
        {
            comingSoon.SetActive(true);
            playButton.SetActive(false);
            comingSoon.GetComponentInChildren<Text>().text = Localizator.GetString("Forest_smokechaser_locked");
            return;
        }

        playButton.SetActive(true);
        comingSoon.SetActive(false);
    }

    public void OnPlayButtonClick()
    {
        RE2SaveManager.Instance.hasGameToLoad = false;
        Singleton<RE2LevelManager>.Instance.campaingLevels[currentLevel].Load();
    }

    void Awake()
    {
        ShowAvailableLevels();
        SelectLevel(0);
    }

    void Update()
    {

    }

    void ShowAvailableLevels()
    {
        GenerateButtons(Singleton<RE2LevelManager>.Instance.campaingLevels);
    }
}
