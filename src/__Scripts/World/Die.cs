/*
 * Drives one physical die that rolls under physics, turns kinematic once it sleeps and reads its
 * result as the child face lowest on z. Faces are child objects named after their icon, filled
 * from a character's icons, a single result icon or a modifier type. Clicking toggles selection,
 * which adds the die to or removes it from the DieRollView's selected list. Modifier dies are
 * spawned kinematic and can never become selectable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Die : MonoBehaviour
{
	public Color colorEmpty;
	public Color colorCombat;
	public Color colorLife;
	public Color colorLearning;
	public Color colorProduction;
	public Color colorFood;
	public Color colorModifier;
	public GameObject destroyPrefab;
	public Material normalMaterial;
	public Material selectedMaterial;
	public Material selectableMaterial;
	public bool modifierDie;
	private MeshRenderer mr;
	private Rigidbody rb;
	private List<GameObject> sides;
	private List<SpriteRenderer> spriteRenderers;
	private DieRollView drv;
	private bool selected;
	private bool selectable;

	public bool Selectable
	{
		get
		{
			return selectable;
		}
		// Setting this also resets the material to normal, so a die that has just been made
		// selectable looks unselected.
		set
		{
			if (modifierDie)
			{
				selectable = false;
			}
			else
			{
				selectable = value;
				mr.material = normalMaterial;
			}
		}
	}

	public bool Selected
	{
		get
		{
			return selected;
		}
		set
		{
			if (Selectable)
			{
				selected = value;
				// The material is swapped first and its color then overwritten, so a deselected
				// die gets the selectable material tinted with the normal color.
				mr.material = selected ? selectedMaterial : selectableMaterial;
				if (selected)
				{
					mr.material.color = selectedMaterial.color;
				}
				else
				{
					mr.material.color = normalMaterial.color;
				}
				if (drv != null)
				{
					if (selected)
					{
						drv.selectedDice.Add(this);
					}
					else
					{
						drv.selectedDice.Remove(this);
					}
				}
			}
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		if (col.relativeVelocity.magnitude > 1f)
		{
			// Impacts faster than 1 play the edge sound at a volume scaled by speed: speed 20
			// gives 0.5, and any speed of 40 or more gives 1.
			float volume = Mathf.Clamp(col.relativeVelocity.magnitude / 40f, 0f, 1f);
			SFX.Play("die-edge", volume);
		}
		if (col.gameObject.name == "Rolling_plane")
		{
			// Landing on the rolling plane raises drag so the die slows and comes to rest sooner.
			rb.drag = 1f;
			rb.angularDrag = 1f;
		}
	}

	private void Update()
	{
		// Freezing the die once it sleeps keeps its resting face fixed for GetResult.
		if (Stopped() && !rb.isKinematic)
		{
			rb.isKinematic = true;
		}
	}

	private void Awake()
	{
		drv = GameObject.Find("DieRollView").GetComponent<DieRollView>();
		mr = GetComponent<MeshRenderer>();
		rb = GetComponent<Rigidbody>();
		spriteRenderers = new List<SpriteRenderer>();
		modifierDie = false;
		sides = new List<GameObject>();
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject side = transform.GetChild(i).gameObject;
			sides.Add(side);
			spriteRenderers.Add(side.GetComponent<SpriteRenderer>());
		}
	}

	/// <summary>
	/// Expects no more icons than child faces; an Empty icon leaves its face without a sprite.
	/// </summary>
	public void GetSidesFromCharacter(string[] dieIcons)
	{
		for (int i = 0; i < dieIcons.Length; i++)
		{
			sides[i].transform.name = dieIcons[i];
			spriteRenderers[i].sprite = dieIcons[i] != "Empty" ? IconManager.GetSprite(dieIcons[i]) : null;
			spriteRenderers[i].color = ColorManager.GetColor(dieIcons[i]);
		}
	}

	public void GetSidesFromResultedDie(string dieIcon)
	{
		// Assumes eight faces and puts the one result icon on every face.
		for (int i = 0; i < 8; i++)
		{
			sides[i].transform.name = dieIcon;
			spriteRenderers[i].sprite = dieIcon != "Empty" ? IconManager.GetSprite(dieIcon) : null;
			spriteRenderers[i].color = ColorManager.GetColor(dieIcon);
		}
	}

	public bool Stopped()
	{
		return rb.IsSleeping();
	}

	public List<string> GetSides()
	{
		List<string> sidesNames = new List<string>();
		sides.ForEach(delegate(GameObject side)
		{
			sidesNames.Add(side.transform.name);
		});
		return sidesNames;
	}

	public string GetResult()
	{
		// The face with the smallest world z counts as the rolled side; on a tie the earlier child
		// wins because OrderBy is stable.
		IOrderedEnumerable<GameObject> orderedSides = from side in sides.ToArray()
			orderby side.transform.position.z
			select side;
		return orderedSides.First().transform.name;
	}

	public GameObject GetResultGameObject()
	{
		IOrderedEnumerable<GameObject> orderedSides = from side in sides.ToArray()
			orderby side.transform.position.z
			select side;
		return orderedSides.First();
	}

	public void ShowResultOnly(bool show)
	{
		if (!modifierDie)
		{
			mr.material = normalMaterial;
			mr.material.color = Color.black;
		}
		else
		{
			mr.material = normalMaterial;
			mr.material.color = colorModifier;
		}
		if (show)
		{
			GameObject resultGameObject = GetResultGameObject();
			foreach (Transform child in transform)
			{
				if (child.gameObject != resultGameObject)
				{
					child.GetComponent<SpriteRenderer>().enabled = false;
				}
			}
			if (!modifierDie)
			{
				Color toColor = colorEmpty;
				if (resultGameObject.transform.name != "Empty")
				{
					// The body color is looked up by the face name with Die appended, so a face
					// named X uses XDie, and fades in over one second.
					toColor = ColorManager.GetColor(resultGameObject.transform.name + "Die");
				}
				mr.material.DOColor(toColor, 1f);
			}
		}
		else
		{
			foreach (Transform child in transform)
			{
				child.GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}

	public static Die InstantiateModifierDie(GameObject prefab, Vector3 pos, string type)
	{
		GameObject dieObject = UnityEngine.Object.Instantiate(prefab, pos, Quaternion.identity);
		dieObject.transform.Rotate(new Vector3(0f, 130f, 0f));
		Die die = dieObject.GetComponent<Die>();
		die.modifierDie = true;
		// This works straight after Instantiate because Awake has already filled rb.
		die.rb.isKinematic = true;
		die.SetSidesToType(type);
		return die;
	}

	public void SetSidesToType(string type)
	{
		for (int i = 0; i < 8; i++)
		{
			sides[i].transform.name = type;
			spriteRenderers[i].sprite = IconManager.GetSprite(type);
		}
	}

	public void Destroy()
	{
		UnityEngine.Object.Instantiate(destroyPrefab, transform.position, Quaternion.identity);
		// Spawns the destroy effect, shrinks the die to zero over half a second and then removes
		// the object.
		transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate
		{
			UnityEngine.Object.Destroy(gameObject);
		});
	}

	private void OnMouseUpAsButton()
	{
		Selected = !Selected;
	}
}
