/*
 * An attack animation that only adds a cast point transform.
 */
using UnityEngine;

public class SpellAttackAnimation : AttackAnimation {

	public Transform castPoint;
}
