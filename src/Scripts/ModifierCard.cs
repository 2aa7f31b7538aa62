/*
 * Empty subclass of DieCard that ItemCard and SkillCard derive from; it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifierCard : DieCard {
}
