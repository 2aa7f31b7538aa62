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
	private List<SpriteRenderer> sr;
	private DieRollView drv;
	private bool selected;
	private bool selectable;

	public bool Selectable
	{
		get
		{
			return selectable;
		}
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
				mr.material = ((!selected) ? selectableMaterial : selectedMaterial);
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
			float volume = Mathf.Clamp(col.relativeVelocity.magnitude / 40f, 0f, 1f);
			SFX.Play("die-edge", volume);
		}
		if (col.gameObject.name == "Rolling_plane")
		{
			rb.drag = 1f;
			rb.angularDrag = 1f;
		}
	}

	private void Update()
	{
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
		sr = new List<SpriteRenderer>();
		modifierDie = false;
		sides = new List<GameObject>();
		for (int i = 0; i < base.transform.childCount; i++)
		{
			GameObject gameObject = base.transform.GetChild(i).gameObject;
			sides.Add(gameObject);
			sr.Add(gameObject.GetComponent<SpriteRenderer>());
		}
	}

	public void GetSidesFromCharacter(string[] dieIcons)
	{
		for (int i = 0; i < dieIcons.Length; i++)
		{
			sides[i].transform.name = dieIcons[i];
			sr[i].sprite = ((!(dieIcons[i] == "Empty")) ? IconManager.GetSprite(dieIcons[i]) : null);
			sr[i].color = ColorManager.GetColor(dieIcons[i]);
		}
	}

	public void GetSidesFromResultedDie(string dieIcon)
	{
		for (int i = 0; i < 8; i++)
		{
			sides[i].transform.name = dieIcon;
			sr[i].sprite = ((!(dieIcon == "Empty")) ? IconManager.GetSprite(dieIcon) : null);
			sr[i].color = ColorManager.GetColor(dieIcon);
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
		IOrderedEnumerable<GameObject> orderedEnumerable = from side in sides.ToArray()
			orderby side.transform.position.z
			select side;
		GameObject gameObject = orderedEnumerable.First();
		return gameObject.transform.name;
	}

	public GameObject GetResultGameObject()
	{
		IOrderedEnumerable<GameObject> orderedEnumerable = from side in sides.ToArray()
			orderby side.transform.position.z
			select side;
		GameObject result = orderedEnumerable.First();
		return result;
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
			foreach (Transform item in base.transform)
			{
				if (item.gameObject != resultGameObject)
				{
					item.GetComponent<SpriteRenderer>().enabled = false;
				}
			}
			if (!modifierDie)
			{
				Color toColor = colorEmpty;
				if (resultGameObject.transform.name != "Empty")
				{
					toColor = ColorManager.GetColor(resultGameObject.transform.name + "Die");
				}
				mr.material.DOColor(toColor, 1f);
			}
		}
		else
		{
			foreach (Transform item2 in base.transform)
			{
				item2.GetComponent<SpriteRenderer>().enabled = true;
			}
		}
	}

	public static Die InstantiateModifierDie(GameObject prefab, Vector3 pos, string type)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		gameObject.transform.Rotate(new Vector3(0f, 130f, 0f));
		Die component = gameObject.GetComponent<Die>();
		component.modifierDie = true;
		component.rb.isKinematic = true;
		component.SetSidesToType(type);
		return component;
	}

	public void SetSidesToType(string type)
	{
		for (int i = 0; i < 8; i++)
		{
			sides[i].transform.name = type;
			sr[i].sprite = IconManager.GetSprite(type);
		}
	}

	public void Destroy()
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(destroyPrefab, base.transform.position, Quaternion.identity) as GameObject;
		base.transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate
		{
			UnityEngine.Object.Destroy(base.gameObject);
		});
	}

	private void OnMouseUpAsButton()
	{
		Selected = !Selected;
	}
}
