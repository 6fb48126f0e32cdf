/*
 * Pulls nearby bodies toward this effect, and turns it into a combo effect when it meets a fire or
 * zap effect. OnEnable re-arms the spawnedCombo flag and caches the circle collider.
 * OnTriggerEnter2D and PullPopplings both scale that collider's radius by the game canvas's x
 * scale to get a world radius. On each trigger contact, combos are checked first, and only while
 * the level's comboActive is 1. The contact's tag then decides whether the pull is handed to the
 * poppler's own PopplerBehavior or applied as an area impulse through PullPopplings.
 */
using UnityEngine;

public class PfxPullCollisionDetect : MonoBehaviour 
{
	public float power = 10.0f;

	private CircleCollider2D col;
	/// <summary>
	/// Limits each enabled lifetime to one combo, and is reset in OnEnable so a reused object can
	/// combo again.
	/// </summary>
	private bool spawnedCombo;

	void OnEnable() {
		spawnedCombo = false;
		col = gameObject.GetComponent<CircleCollider2D>();
	}


	void PullPopplings (float expForce, Vector3 expPosition, float expRadius)
	{
		// Overlap radius in world units is the collider radius times the canvas x scale, e.g. 40 ×
		// 0.05 = 2.
		float parentRadius = col.radius * Management.instance.GetLevelManager ().gameCanvas.transform.localScale.x;

		Collider2D[] colliders;
		colliders = Physics2D.OverlapCircleAll(expPosition, parentRadius);

		foreach (Collider2D hit in colliders) 
		{
			if (hit.rigidbody2D) {
				if (hit.gameObject.tag != "PopPfx") {
					Vector3 force = hit.gameObject.transform.position - expPosition;
					// Falloff runs from 1 at the centre to 0 at expRadius: with expRadius 2 and a
					// hit 0.5 away, distance is 0.75 and the impulse is power × 0.75 = 7.5 toward
					// the centre.
					float distance = 1 - (force.magnitude / expRadius);

					// The overlap tests collider shapes, so a body whose centre lies beyond
					// expRadius can still be found; the clamp gives it zero force instead of a
					// negative one that would push it outward.
					if (distance <= 0) {
						distance = 0;
					}
					hit.gameObject.rigidbody2D.AddForce(-force.normalized * expForce * distance, ForceMode2D.Impulse);
				}
			}
		}
		System.Array.Clear(colliders, 0, colliders.Length);
	}

	void OnTriggerEnter2D(Collider2D popCol) 
	{
		float parentRadius = col.radius * Management.instance.GetLevelManager().gameCanvas.transform.localScale.x;
		if (Management.instance.GetLevelManager().comboActive == 1) {
			// Both combo branches test spawnedCombo, so at most one combo is spawned per enable,
			// even across several trigger contacts.
			if ((popCol.gameObject.tag == "ZapPfx" || popCol.gameObject.tag == "PopplerZap") && spawnedCombo == false) {
				spawnedCombo = true;
				if (popCol.gameObject.tag == "PopplerZap") {
					PoolMaster.Despawn (popCol.gameObject);
				}

				Vector3 posOne = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
				GameObject popPfxCombo = PoolMaster.SpawnReference("PopPfxCombo", "PopEnergyVortexPfx", posOne);
				if(popPfxCombo != null) {
					popPfxCombo.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
					// Clearing, simulating zero time with restart, then playing makes the spawned
					// particle system start from its beginning.
					popPfxCombo.GetComponent<ParticleSystem>().Clear ();
					popPfxCombo.GetComponent<ParticleSystem>().Simulate(0,false,true);
					popPfxCombo.GetComponent<ParticleSystem>().Play();
					Management.instance.GetSoundManager().PlayLightningVortexPop();
					Management.instance.GetSlowTimeManager().StartScaleTimeToStop(true);
					Management.instance.GetScorePfxManager().SpawnEnergyVortexPopComboText(this.gameObject);
				}
				PoolMaster.Despawn (popCol.gameObject);
				// Despawning does not end this method; the tag checks below still run for the same
				// collider, so a PopplerZap or PopplerFire contact also triggers an area pull.
				PoolMaster.Despawn (this.gameObject);
			}

			if ((popCol.gameObject.tag == "Fire" || popCol.gameObject.tag == "PopplerFire") && spawnedCombo == false) {
				spawnedCombo = true;
				if (popCol.gameObject.tag == "PopplerFire") {
					PoolMaster.Despawn (popCol.gameObject);
				}

				Vector3 posOne = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
				GameObject popPfxCombo = PoolMaster.SpawnReference("PopPfxCombo", "PopPlasmaTrapPfx", posOne);
				if(popPfxCombo != null) {
					popPfxCombo.transform.SetParent(Management.instance.GetLevelManager().popPfxHolder.transform, false);
					popPfxCombo.GetComponent<ParticleSystem>().Clear ();
					popPfxCombo.GetComponent<ParticleSystem>().Simulate(0,false,true);
					popPfxCombo.GetComponent<ParticleSystem>().Play();
					Management.instance.GetSoundManager().PlayLightningVortexPop();
					Management.instance.GetSlowTimeManager().StartScaleTimeToStop(true);
					Management.instance.GetScorePfxManager().SpawnPlasmaTrapPopComboText(this.gameObject);
				}
				PoolMaster.Despawn (popCol.gameObject);
				PoolMaster.Despawn (this.gameObject);
			}
		}

		if (popCol.gameObject.tag == "Poppler") {
			// Plain popplers get the pull through their own behaviour rather than as an impulse
			// from PullPopplings.
			popCol.gameObject.GetComponent <PopplerBehavior>().StartPullEffect (0.02f, transform.localPosition, this.gameObject.GetComponent <ParticleSystem>(), true);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		// Each other poppler variant triggers an area pull from this effect's world position,
		// which moves every rigidbody in range, not only popCol.
		if( popCol.gameObject.tag == "PopplerFire") {
			Vector3 pullPosition = transform.position;
			PullPopplings(power, pullPosition, parentRadius);
			Management.instance.GetPlayerManager().isPopping = true;
		}
		
		if( popCol.gameObject.tag == "PopplerZap") {
			Vector3 pullPosition = transform.position;
			PullPopplings(power, pullPosition, parentRadius);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		if( popCol.gameObject.tag == "PopplerPush") {
			Vector3 pullPosition = transform.position;
			PullPopplings(power, pullPosition, parentRadius);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		if( popCol.gameObject.tag == "PopplerPull") {
			Vector3 pullPosition = transform.position;
			PullPopplings(power, pullPosition, parentRadius);
			Management.instance.GetPlayerManager().isPopping = true;
		}

		if( popCol.gameObject.tag == "PopplerMulti") {
			Vector3 pullPosition = transform.position;
			PullPopplings(power, pullPosition, parentRadius);
			Management.instance.GetPlayerManager().isPopping = true;
		}
	}
}
