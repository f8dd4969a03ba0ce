/*
 * Catapult unit that on each turn fires a stone at one random destroyable obstacle and never picks
 * the same obstacle twice. Shoot starts the animation and sound. Update then runs Shoot, waiting
 * shootDelay, and then Fly, where a Mount projectile follows its arc. On landing the obstacle is
 * hit and the turn ends. A separate Invoke shows the loaded stone again after reloadTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Catapult : Unit {

	//fields

	public Animation catapultaAnimation;
	public Transform spawnPoint;
	public Renderer stoneRenderer;
	public Mount mountPrefab;
	public List<DestroyableObstacle> targets;
	public float shootDelay;
	public float reloadTime;

	public State state;
	public DestroyableObstacle target;
	public int price;
	public AudioSource audioSource;

	private Mount mount;
	private float timer;
	private float time;

	//functions

	private void Start () {
		// Collects every obstacle in the scene once, as the pool of future targets.
		targets.AddRange( DestroyableObstacle.FindAll() );
	}

	//update

	private void Update () {
		switch ( state ) {
			case State.Shoot:
				// After shootDelay the stone on the arm is hidden and replaced by a flying Mount.
				// The timer is reused to track the flight time that Launch returns.
				if ( ( timer += Time.deltaTime ) > time ) {
					stoneRenderer.enabled = false;

					mount = mountPrefab.Instantiate<Mount>( spawnPoint.position, spawnPoint.rotation );
					timer = 0;
					time = mount.Launch ( target.position );

					state = State.Fly;
				}
				break;
			case State.Fly:
				if ( (timer += Time.deltaTime) < time ) {
					// Passes normalized progress from 0 to 1 to the projectile.
					mount.UpdateMovement( timer / time );
				}
				else {
					mount.Remove();
					target.Hit();
					state = State.Ready;
					// The turn ends only once the stone lands.
					FinishTurn();
				}
				break;
		}
	}

	//functions

	public void Shoot() {
		catapultaAnimation.Play ();
		timer = 0;
		time = shootDelay;

		state = State.Shoot;

		// Invoke calls Reload by its method name, so renaming Reload breaks the reload.
		Invoke ( "Reload", reloadTime );

		audioSource.Play();
	}

	public override void StartTurn(Turn turn) {
		base.StartTurn(turn);


		if ( targets.Count > 0 ) {
			target = targets[UnityEngine.Random.Range(0, targets.Count)];
			// The target is removed from the pool, so later turns choose among the obstacles that
			// remain.
			targets.Remove( target );

			Shoot();
		}
		else {
			// With no obstacles left the catapult passes its turn.
			FinishTurn();
		}
	}

	private void Reload () {
		stoneRenderer.enabled = true;
	}

	//subclasses

	public enum State { Ready, Shoot, Fly }

}
