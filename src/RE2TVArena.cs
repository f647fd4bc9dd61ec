/*
 * Builds a horizontal row of buttons, one per arena level from RE2LevelManager, and tracks which
 * level is selected for loading. A level is selected by clicking its button, or during each
 * frame's check when its button lies within 0.1 units of the center marker. The selected button is
 * enlarged, and the play handler loads that arena level.
 */
using UnityEngine;
using UnityEngine.UI;
using RE2Utility;
public class RE2TVArena : MonoBehaviour
{
    public ScrollRect scrollRect;
    public Button buttPrefab;
    Button[] butts;

    public RectTransform center;


    public int currentLevel;

    void GenerateButtons()
    {
        butts = new Button[Singleton<RE2LevelManager>.Instance.arenaLevels.Length];
        for (int i = 0; i < Singleton<RE2LevelManager>.Instance.arenaLevels.Length; i++)
        {
            butts[i] = GenerateButton(Singleton<RE2LevelManager>.Instance.arenaLevels[i], i);
        }
        GridLayoutGroup group = GetComponent<GridLayoutGroup>();
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 endOffset = rect.offsetMax;
        // Width grows with the level count, e.g. four levels with 200-wide cells give an x offset
        // of 800.
        endOffset.x = group.cellSize.x * Singleton<RE2LevelManager>.Instance.arenaLevels.Length;
        rect.offsetMax = endOffset;
    }

    Button GenerateButton(RE2LevelManager.RE2Level level, int index)
    {
        Button b = Instantiate(buttPrefab);
        b.transform.SetParent(transform);
        b.transform.localPosition = Vector3.zero;
        b.transform.localScale = Vector3.one;
        b.transform.localRotation = Quaternion.identity;
        Text text = b.GetComponentInChildren<Text>();
        if (text)
        {
            text.text = level.name;
        }
        b.image.sprite = level.image;
        b.onClick.AddListener(() =>
        {
            // index is a method parameter, so each listener keeps its own level number.
            SelectLevel(index);
        });
        return b;
    }

    public void SelectLevel(int i)
    {
        currentLevel = i;
        CenteringAndZooming(i);
    }

    void CenteringAndZooming(int i)
    {
        foreach (var b in butts)
        {
            b.transform.localScale = Vector3.one * 1;
        }

        // All buttons are reset to scale 1 first, so only the selected one is enlarged to 1.25.
        butts[i].transform.localScale = Vector3.one * 1.25f;
        float pos = i / butts.Length;
        Canvas.ForceUpdateCanvases();
    }

    public void OnPlayButtonClick()
    {
        Singleton<RE2LevelManager>.Instance.arenaLevels[currentLevel].Load();
    }

    void Start()
    {
        GenerateButtons();
    }

    void Update()
    {
        for (int i = 0; i < butts.Length; i++)
        {

            if (Vector3.Distance(butts[i].transform.position, center.position) < 0.1f)
            {
                SelectLevel(i);
            }
        }
    }
}
