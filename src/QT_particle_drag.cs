/*
 * Each LateUpdate, edit mode included, reads every live particle, slows and pulls it, and writes
 * the particles back. Particles past the first stop_time fraction of their lifetime lose
 * stop_speed of their velocity on each axis and then have gravity subtracted. The start speed is
 * also reset to start_speed on every frame.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class QT_particle_drag : MonoBehaviour
{
	public float start_speed = 30.0f;
	public float stop_time = 0.03f;
	public float stop_speed = 0.03f;
	public Vector3 gravity = Vector3.zero;

	void LateUpdate()
	{
		ParticleSystem.Particle[] par = new ParticleSystem.Particle[GetComponent<ParticleSystem>().particleCount+1];
		int parNum = GetComponent<ParticleSystem>().GetParticles(par);

		int i=0;
		var main = GetComponent <ParticleSystem> ().main;
		main.startSpeed = new ParticleSystem.MinMaxCurve(start_speed);	
		while(i<parNum)
		{
			// With stop_time 0.03, the drag starts once 3% of a particle's lifetime has passed. It
			// is applied once per frame, so the total slowing depends on frame rate.
			if (par[i].remainingLifetime / par[i].startLifetime < 1.0f - stop_time) {
				if (par[i].velocity.x > 0) {
					// Each axis ends up multiplied by (1 - stop_speed), and a zero component is
					// left alone. For example, 10 becomes 9.7 with 0.03.
					par [i].velocity -= new Vector3 (par [i].velocity.x * stop_speed, 0, 0);
				}
				if (par [i].velocity.x < 0) {
					par [i].velocity -= new Vector3 (par [i].velocity.x * stop_speed, 0, 0);
				}
				if (par [i].velocity.y > 0) {
					par [i].velocity -= new Vector3 (0, par [i].velocity.y * stop_speed, 0);
				}
				if (par [i].velocity.y < 0) {
					par [i].velocity -= new Vector3 (0, par [i].velocity.y * stop_speed, 0);
				}
				if (par [i].velocity.z > 0) {
					par [i].velocity -= new Vector3 (0, 0, par [i].velocity.z * stop_speed);
				}
				if (par [i].velocity.z < 0) {
					par [i].velocity -= new Vector3 (0, 0, par [i].velocity.z * stop_speed);
				}

				par [i].velocity -= gravity;
			}
			i++;
		}
		GetComponent<ParticleSystem>().SetParticles(par,parNum);
	}
}
