using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class Tutorial : MonoBehaviour {

	public GameObject tutorialPagePrefab;
	public Transform pageParent;

	private List<TutorialPage> pages;
	private int currentPage;

	public void Init(JSONNode tutorialNode){
		pages = new List<TutorialPage>();
		currentPage = 0;

		// Set tutorial position to a properly spot
		RectTransform rectTransform = GetComponent<RectTransform>();
		rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0f);

		// Go through all tutorial pages under an array of tutorial JSONNode
		for(int i = 0; i < tutorialNode["pages"].Count; i++){
			GameObject tutorialObj = Instantiate(tutorialPagePrefab);
			tutorialObj.transform.SetParent(pageParent);
			tutorialObj.transform.localScale = Vector3.one;

			TutorialPage page = tutorialObj.GetComponent<TutorialPage>();
			page.Init(this, tutorialNode["pages"][i]);
			pages.Add(page);

			UpdateButtonStates();

			// Only show the first tutorial page
			if(i > 0){
				tutorialObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Updates visibility of the previous button (hidden on the first page)
	/// </summary>
	public void UpdateButtonStates(){
		if(currentPage == 0){
			pages[currentPage].prevButton.gameObject.SetActive(false);
		}
		else{
			pages[currentPage].prevButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Changes to next page by deactivating current page and activating the next one
	/// </summary>
	public void NextPage(){
		if(currentPage < pages.Count - 1){ // There's more pages after this one
			pages[currentPage].gameObject.SetActive(false);
			currentPage++;
			pages[currentPage].gameObject.SetActive(true);
		}
		else{ // Last page was closed => no more pages left
			Close();
		}

		UpdateButtonStates();
	}


	/// <summary>
	/// Changes to previous page by deactivating current page and activating the previous one
	/// </summary>
	public void PreviousPage(){
		if(currentPage > 0){ // There's a page before this one
			pages[currentPage].gameObject.SetActive(false);
			currentPage--;
			pages[currentPage].gameObject.SetActive(true);
		}

		UpdateButtonStates();
	}

	/// <summary>
	/// Closes the tutorial window
	/// </summary>
	public void Close() {
		if(TutorialManager.currentTutorial == this) {
			TutorialManager.currentTutorial = null;
		}

        TutorialManager.tutorialDone = true;

        // Clear the tutorial window
        Destroy(gameObject);
	}
}
