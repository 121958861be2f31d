/*
 * Serializable record of a piece count with its explosion particles and sound.
 */
using UnityEngine;

[System.Serializable]
public class PhaseExplosionInfo {
	public int piecesCount;
	public ParticleSystem explosion;
	public AudioSource explosionSound;
}
