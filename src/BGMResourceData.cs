/*
 * Pairs an intro clip with a loop clip for one background music track.
 */
using UnityEngine;

public class BGMResourceData {
	public AudioClip intro;
	public AudioClip loop;
}
