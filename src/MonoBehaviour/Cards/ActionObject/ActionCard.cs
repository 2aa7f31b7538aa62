/*
 * A die card type that adds no members of its own.
 */
using UnityEngine;

public class ActionCard : DieCard {
}
