/*
 * Base class for effects attached to creatures. Creature calls ApplyBuff when a buff is added and
 * UpdateBuff at each of its turn starts, and it drops the buff from its list when UpdateBuff
 * returns Finish.
 */
using UnityEngine;

public class Buff : MonoBehaviour {

	//fileds

	public int negativity;
	public int iconIndex;

	//functions

	public Buff Instantiate() {
		// The copy comes from SceneResources.Pop rather than a plain Instantiate, and it is
		// activated with all its children before its Buff is returned.
		GameObject go = SceneResources.Pop ( gameObject, Vector3.zero, Quaternion.identity );
		go.gameObject.SetActiveRecursively ( true );

		return go.GetComponent<Buff>();
	}

	public virtual void ApplyBuff( Creature creature ) {
	}

	public virtual void RemoveBuff( Creature creature ) {
	}

	public virtual Result UpdateBuff ( Creature creature ) {
		return Result.None;
	}

	public enum Result { None, Finish }
}
