/*
 * Progress screen that each frame rewrites the level, experience, money, kill and death texts from
 * RE2GameManager. It also rebuilds one RE2UIElement for each entry in the manager's Elements
 * array.
 */
using UnityEngine;
using UnityEngine.UI;
using RE2Utility;
using System.Collections.Generic;

public class RE2UIProgressPanel : MonoBehaviour {
    public Text levelText;
    public Text expText;
    public Text moneyText;

    public Text killsText;
    public Text deathsText;

    public Slider expSlider;

    public RE2UIElement elementPrefab;
    public RectTransform elementPivot;

    List<RE2UIElement> elements = new List<RE2UIElement>();

	// Use this for initialization
	void Start () {
        UpdateInfo();
	}
	
	// Update is called once per frame
	void Update () {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        // Level is stored from 0, so it is shown plus one.
        levelText.text = Localizator.GetString("Level") + " " + (RE2GameManager.Level + 1);

        // Below level 10 the next level's threshold is shown; the slider reads Level + 1, or at the
        // sheet's last level that level's own threshold, so it shows full.
        if (RE2GameManager.Level < 10)
        {
            expText.text = RE2GameManager.Instance.EXP + "/" + RE2GameManager.Instance.expSheet.levels[RE2GameManager.Level + 1].criteria;
        }
        else
        {
            expText.text = RE2GameManager.Instance.EXP.ToString();
        }
        // For example, 50 EXP against a 200 threshold gives 0.25; past that threshold the value
        // exceeds 1, and the slider caps it.
        expSlider.value = RE2GameManager.Instance.EXP / RE2GameManager.Instance.expSheet.levels[System.Math.Min(RE2GameManager.Level + 1, RE2GameManager.Instance.expSheet.levels.Length - 1)].criteria;

        moneyText.text = Localizator.GetString("money") +": "+ RE2GameManager.Money;
        killsText.text = Localizator.GetString("kills") + ": "+ RE2GameManager.KillsTotal;
        deathsText.text = Localizator.GetString("deaths") + ": " + RE2GameManager.DeathsTotal;

        // Because UpdateInfo runs from Update, the element entries are destroyed and instantiated
        // again every frame.
        GenerateElements();
    }

    void DestroyElements()
    {
        if (elements.Count > 0) {
            foreach (var p in elements)
                Destroy(p.gameObject);
            // A fresh list replaces the old one; Destroy takes effect at the end of the frame, so
            // old entries linger until then.
            elements = new List<RE2UIElement>();
        }
    }

    void GenerateElements()
    {
        DestroyElements();

        for (int i = 0; i < RE2GameManager.Instance.Elements.Length; i++)
        {
            elements.Add(GenerateElement(i));
        }
    }

    RE2UIElement GenerateElement(int index)
    {
        RE2UIElement ob = Instantiate(elementPrefab);

        // SetParent keeps world position by default, so local position and scale are reset
        // afterwards to sit on the pivot at unit scale.
        ob.transform.SetParent(elementPivot.transform);
        ob.transform.localPosition = Vector3.zero;
        ob.transform.localScale = Vector3.one;

        ob.toggler.isOn = RE2GameManager.Instance.Elements[index].collected;
        ob.img.sprite = RE2GameManager.Instance.Elements[index].icon;
        ob.text.text = RE2GameManager.Instance.Elements[index].name;
            
        return ob;
    }
}
