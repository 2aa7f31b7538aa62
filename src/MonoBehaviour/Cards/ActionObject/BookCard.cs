/*
 * Turns a Book record into a playable rest card and handles its drag-to-flip and selection. Init
 * copies the book's fields into the card's display and input arrays and sets up the back face.
 * Init should run before the card is used.
 */
using UnityEngine;
using I2.Loc;

public class BookCard : ActionCard {
	public Transform front;
	public Transform back;
	public FlipCard flipCard;
	public BookCardBack cardBack;
	public Book data;

	public void Init(Book book){
		data = book;

		TitleText = book.name;
		TagExplore = false;
		TagRest = true;
		CountdownText = book.countdown.ToString();
		// inputUse is sized and indexed by book.inputs, so book.inputUse must be at least as long.
		inputs = new string[book.inputs.Count];
		inputUse = new string[book.inputs.Count];
		for (int i = 0; i < inputs.Length; i++) {
			inputs [i] = book.inputs [i];
			inputUse [i] = book.inputUse [i];
		}
		// The single output is always the countdown.
		outputs = new string[1];
		outputs [0] = "Countdown";
		SetIllustration("Item", book.name);
		cardBack.Init (book.skill);
	}

	public override void Drag(){
		// Only the currently expanded card reacts to dragging.
		if (CardExpander.expandedCard != transform) {
			return;
		}

        // A horizontal drag past 75 units flips the card. Resetting the start point and delta
        // means the next flip needs another 75 units of travel.
        if (Mathf.Abs(dragDeltaX) > 75f)
        {
            Flip();
            dragStart = Input.mousePosition;
            dragDeltaX = 0;
        }
	}


	public override void Flip(bool forceFront = false){
		flipCard.Flip (forceFront);
    }

    public override void Click()
    {
        base.Click();

        // Looks up the die roll view by object name and forwards the selection only when one is
        // found.
        GameObject dieMenu = GameObject.Find("DieRollView");
        DieRollView dieRollView = null;
        if(dieMenu != null) {
            dieRollView = dieMenu.GetComponent<DieRollView>();
        }

        if (dieRollView != null)
        {
            dieRollView.SelectCard(this);
        }
        
    }
}
