/*
 * Builds one tutorial page from a JSON node: localized text, one spawned TutorialHighlight per
 * entry in "highlights", and a centred or bottom-anchored placement. Button handlers forward to
 * the owning Tutorial, which handles paging and closing. Init must run before any click, because
 * the Tutorial reference is only set there.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TutorialPage : MonoBehaviour
{
    public GameObject highlightPrefab;
    public Transform highlightParent;
    public Text tutorialText;
    public Button nextButton;
    public Button prevButton;

    private Tutorial tutorial;
    private List<TutorialHighlight> highlights;

    public void Init(Tutorial tutorialParent, JSONNode tutorialPageNode)
    {
        // A new list is made on each Init, so calling it again forgets earlier highlights without
        // destroying them.
        highlights = new List<TutorialHighlight>();
        tutorial = tutorialParent;
        // The key gets a "Tutorial/" prefix, so text "intro" looks up "Tutorial/intro".
        tutorialText.text = I2.Loc.ScriptLocalization.Get("Tutorial/" + tutorialPageNode["text"].Value);

        foreach(JSONNode highlightNode in tutorialPageNode["highlights"].AsArray)
        {
            GameObject go = Instantiate(highlightPrefab);
            // SetParent keeps the world position by default, which can change the local scale, so
            // the scale is reset to one just after.
            go.transform.SetParent(highlightParent);
            go.transform.localScale = Vector3.one;
            TutorialHighlight highlight = go.GetComponent<TutorialHighlight>();
            // Init may destroy this highlight's object when its target is missing.
            highlight.Init(highlightNode);
            highlights.Add(highlight);
        }

        // Any value other than "center", a missing one included, takes the bottom-anchored branch.
        if(tutorialPageNode["position"].Value == "center")
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            // Centred on the parent, then raised 200 units.
            rectTransform.localPosition = new Vector2(0f, 200f);
        }
        else
        {
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0.5f, 0f);
            rectTransform.anchorMax = new Vector2(0.5f, 0f);
            rectTransform.pivot = new Vector2(0.5f, 0f);

            // Anchored at the bottom centre, with y set to the negative of the parent Tutorial's
            // offsetMin.y; for example, offsetMin.y 50 gives y = -50.
            rectTransform.localPosition = new Vector2(0f, -tutorial.GetComponent<RectTransform>().offsetMin.y);
        }
    }

    public void NextClick()
    {
        tutorial.NextPage();
    }

    public void PreviousClick()
    {
        tutorial.PreviousPage();
    }

    public void CloseClick()
    {
        tutorial.Close();
    }

}
