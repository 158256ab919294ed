/*
 * Wobbles a sprite by feeding a shader vector each frame, alongside the sprite's texture and
 * color, through a property block. Two phases advance at speeds that drift under a randomly
 * walking acceleration, with both speed and acceleration clamped.
 */
using UnityEngine;

public class RotationAnime : MonoBehaviour {

	private MaterialPropertyBlock mpb;

	private Vector4 roll = new Vector4(0f, 0f, 0f, 0f);
	private Vector4 rollR = new Vector4(0f, 0f, 0f, 0f);
	private Vector4 rollV = new Vector4(0f, 0f, 0f, 0f);
	private Vector4 rollA = new Vector4(0f, 0f, 0f, 0f);

	// Use this for initialization
	void Start () {
		// Both phases start anywhere in [-π, π).
		this.rollR = new Vector4((GameMath.randF() * 2f - 1f) * Mathf.PI, (GameMath.randF() * 2f - 1f) * Mathf.PI, 0f, 0f);
		// Starting speeds fall in [0.25, 1), the same band Update clamps to.
		this.rollV = new Vector4(GameMath.randF() * 0.75f + 0.25f, GameMath.randF() * 0.75f + 0.25f, 0f, 0f);
		this.rollA = new Vector4(GameMath.randF() * 2f - 1f, GameMath.randF() * 2f - 1f, 0f, 0f);
	}
	
	// Update is called once per frame
	void Update () {
		SpriteRenderer sr = this.GetComponent<SpriteRenderer>();
		if(sr != null) {
			if(this.mpb == null) {
				this.mpb = new MaterialPropertyBlock();
			}
			// Clearing drops last frame's values, so the texture is absent whenever the sprite is
			// null.
			this.mpb.Clear();
			if(sr.sprite != null ) {
				this.mpb.SetTexture("_MainTex", sr.sprite.texture);
			}
			// Roll comes from the phase before this frame's step. For example, rollR.x = π/2 gives
			// roll.x = 0.2.
			this.roll = new Vector4(Mathf.Sin(this.rollR.x) * 0.2f, Mathf.Sin(this.rollR.y) * 0.1f, 0f, 0f);
			// The y phase advances at a quarter of its speed.
			this.rollR += new Vector4(this.rollV.x * GameMath.DeltaTime(), this.rollV.y * GameMath.DeltaTime() * 0.25f, 0f, 0f);
			// Speeds stay at least 0.25, so phases only grow and a single wrap above π keeps them
			// in range.
			this.rollR = new Vector4(this.rollR.x > Mathf.PI ? this.rollR.x - Mathf.PI * 2f : this.rollR.x, this.rollR.y > Mathf.PI ? this.rollR.y - Mathf.PI * 2f : this.rollR.y, 0f, 0f);

			this.rollV += this.rollA * GameMath.DeltaTime();
			this.rollV = Vector4.Min(this.rollV, new Vector4(1f, 1f, 0f, 0f));
			this.rollV = Vector4.Max(this.rollV, new Vector4(0.25f, 0.25f, 0f, 0f));


			// This random step of up to ±0.05 is per frame, not scaled by delta time.
			this.rollA += new Vector4((GameMath.randF() - 0.5f) * 0.1f, (GameMath.randF() - 0.5f) * 0.1f, 0f, 0f);
			this.rollA = Vector4.Min(this.rollA, new Vector4(1f, 1f, 0f, 0f));
			this.rollA = Vector4.Max(this.rollA, new Vector4(-1f, -1f, 0f, 0f));

			this.mpb.SetColor("_Color", sr.color);
			this.mpb.SetVector("_Settings", this.roll);
			sr.SetPropertyBlock(this.mpb);
		}
	}
}
