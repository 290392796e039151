/*
 * Bundles a target, a shot direction and a power. The parameterless constructor sets a null
 * target, zero direction and zero power.
 */
using UnityEngine;

public class ShootInfo {
	
	public TargetInfo target;
	public Vector3 direction;
	public float power;
	
	public ShootInfo () {
		target = null;
		direction = Vector3.zero;
		power = 0.0f;
	}
	
	public ShootInfo (TargetInfo target, Vector3 direction, float power) {
		this.target = target;
		this.direction = direction;
		this.power = power;
	}
	
}
