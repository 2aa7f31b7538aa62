/*
 * Fills in the back of a book card from a Modifier through Init. It sets a localized title and
 * shows or hides the explore and rest tag images. The modifier's inputs, inputUse and outputs
 * lists are copied into public arrays. One icon is then instantiated for each input under
 * inputParent and for each output under outputParent, with a sprite and a color looked up by name.
 */
using UnityEngine;
using I2.Loc;

public class BookCardBack : MonoBehaviour {

	public string[] inputs;
	public string[] inputUse;
	public string[] outputs;
	[SerializeField] private GameObject iconPrefab;
	private Vector3 inputScale = new Vector3(1f,1f,1f);
	private Vector3 outputScale = new Vector3(1f,1f,1f);
	[SerializeField] private UnityEngine.UI.Text titleText;
	[SerializeField] private UnityEngine.UI.Image illustration;
	[SerializeField] private Transform inputParent;
	[SerializeField] private Transform outputParent;
	[SerializeField] private UnityEngine.UI.Image tagExplore;
	[SerializeField] private UnityEngine.UI.Image tagRest;

	/// <summary>
	/// These properties read and write the UI components directly, so the card holds no separate
	/// state for them.
	/// </summary>
	public string TitleText{
		get{ return titleText.text; }
		set{ titleText.text = value; }
	}

	public bool TagExplore{
		get{ return tagExplore.enabled; }
		set{ tagExplore.enabled = value; }
	}

	public bool TagRest{
		get{ return tagRest.enabled; }
		set{ tagRest.enabled = value; }
	}

	public void Init(Modifier modifier){
		TitleText = ScriptLocalization.Get("CardTitle/BookCardBack");
		TagExplore = modifier.tagExplore;
		TagRest = modifier.tagRest;
		inputs = new string[modifier.inputs.Count];
		// The copy loop reads modifier.inputUse at every input index, so inputUse needs at least
		// as many entries as inputs.
		inputUse = new string[modifier.inputUse.Count];
		for (int i = 0; i < inputs.Length; i++) {
			inputs [i] = modifier.inputs [i];
			inputUse [i] = modifier.inputUse [i];
		}
		outputs = new string[modifier.outputs.Count];
		for (int i = 0; i < outputs.Length; i++) {
			outputs [i] = modifier.outputs [i];
		}
		for (int i = 0; i < inputs.Length; i++) {
			GameObject gameObjectIcon = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
            // The sprite key joins "Icon_", the use and the input with no separator; the color is
            // looked up by the input name alone.
            gameObjectIcon.GetComponent<UnityEngine.UI.Image>().sprite = SpriteManager.GetSprite("Icon_"+inputUse[i]+inputs[i]);
            gameObjectIcon.GetComponent<UnityEngine.UI.Image>().color = ColorManager.GetColor(inputs[i]);
			gameObjectIcon.transform.SetParent(inputParent);
			// The scale is set after parenting, so each icon ends up at unit local scale whatever
			// the parent's scale is.
			gameObjectIcon.transform.localScale = inputScale;
		}
		for (int i = 0; i < outputs.Length; i++) {
			GameObject gameObjectIcon = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
            // Output icons use the output name alone for both the sprite key and the color.
            gameObjectIcon.GetComponent<UnityEngine.UI.Image>().sprite = SpriteManager.GetSprite("Icon_"+outputs[i]);
            gameObjectIcon.GetComponent<UnityEngine.UI.Image>().color = ColorManager.GetColor(outputs[i]);
			gameObjectIcon.transform.SetParent(outputParent);
			gameObjectIcon.transform.localScale = outputScale;
		}
	}
}
