/*
 * Sets up a blood particle emitter and turns its particle collisions into splats. EmitBlood copies
 * the splat settings onto the given instance's script, tints the emitter, scales it by the blood
 * amount, aims it along the direction and emits once. Unity then calls OnParticleCollision on that
 * instance. That method counts hits in a counter shared by all instances, and on every eighth hit
 * it casts a tilted downward ray from the emitter. Where the ray lands it places a coloured,
 * scaled, randomly turned splat and sets the splat's fade lifetime.
 */
using UnityEngine;

public class BloodParticleSystemScript : MonoBehaviour
{
	/* This prefab object will be instantinaded as the bloody splat results when blood drops hit a target. 
	 * It should be a flat object parallel to the surface it contacts and the rotation is random along its axis. */	
	public GameObject BloodSplatPrefab;

	/* The random LifeTime */
	public float spRandomLifeTime;
	public float spLifeTime;

	public float amount;

	/* Blood color */
	public Color bloodColor;

	/* Particle collisions counted per splat event */
	private static int particlePerSplat = 8;
	
	/* Curr particle count */
	static int currParticleCount;
	
	/* Entry to generate blood. */
	public void EmitBlood(GameObject partEmitterInstance, Vector3 pos, Vector3 dir, Color pBloodColor, float bloodAmount, float splatLifeTime, float splatMaxRandomLifeTime)
	{
		//set blood system
		BloodParticleSystemScript bps = partEmitterInstance.GetComponent<BloodParticleSystemScript>();
		ParticleRenderer particleRenderer = partEmitterInstance.GetComponent<ParticleRenderer>();
		ParticleEmitter particleEmitter = partEmitterInstance.GetComponent<ParticleEmitter>();
		
		//give parameters to blood splat
		bps.spLifeTime = splatLifeTime;
		bps.spRandomLifeTime = splatMaxRandomLifeTime;
		bps.amount = bloodAmount;
		bps.bloodColor = pBloodColor;
		
		//set system
		particleRenderer.material.color = pBloodColor;
		// These multiply the emitter's current values, so calling this twice on one instance
		// compounds them: amount 2 twice gives four times the emission and size.
		particleEmitter.minEmission *= bloodAmount;
		particleEmitter.maxEmission *= bloodAmount;
		particleEmitter.minSize *= bloodAmount;
		particleEmitter.maxSize *= bloodAmount;
		particleEmitter.rndVelocity *= bloodAmount;

		particleEmitter.transform.position = pos;
		// Turns the emitter's forward axis to point along dir.
		particleEmitter.transform.rotation = Quaternion.FromToRotation(Vector3.forward, dir);
       
		// Emit particles
		particleEmitter.Emit();
	}
	
	// If a particle hits a collider, Unity will call this OnParticleCollision function
	public void OnParticleCollision(GameObject other) 
	{
		// For every particle per splat count, we instantiate a splat object on surface every time.
		currParticleCount++;

        // The counter is static, so hits from every blood system share one count instead of each
        // system splatting on its own eighth hit.
        if (currParticleCount >= particlePerSplat)
        {
            currParticleCount = 0;
            // Y lies between -1 and -2 while x and z range from -0.5 to amount-0.5, so the ray
            // always points down and leans further sideways as amount grows; with amount 1 the
            // sideways part stays within ±0.5.
            Vector3 dir = new Vector3(Random.value * amount - 0.5f, -1 - Random.value, Random.value * amount - 0.5f);
            dir.Normalize();

            RaycastHit hit;
            // The ray starts at the emitter's position, not at the particle that hit.
            if (Physics.Raycast(transform.position, dir, out hit, 100))
            {
                if (BloodSplatPrefab)
                {
					GameObject newBSplat = (GameObject) Instantiate(BloodSplatPrefab, hit.point + hit.normal*0.1f, Quaternion.FromToRotation(Vector3.up, hit.normal));
				    MeshRenderer renderer = newBSplat.GetComponent<MeshRenderer>();
				    renderer.material.color =  bloodColor;
                    
					//set scale
					float scaleFactor = Random.value * amount;					
					// Only x and z are scaled, by 0 to amount, so the splat stays flat.
					newBSplat.transform.localScale = new Vector3(
						newBSplat.transform.localScale.x * scaleFactor,
						newBSplat.transform.localScale.y,
						newBSplat.transform.localScale.z * scaleFactor);
                    
					//set rotation
					float randomRot = Random.Range(0,359);
					newBSplat.transform.RotateAround(hit.point, hit.normal, randomRot);
					
					// Lifetime ranges from spLifeTime to spLifeTime plus spRandomLifeTime; the
					// prefab must carry a BloodSplatFadeScript.
					newBSplat.GetComponent<BloodSplatFadeScript>().lifeTime = spLifeTime + spRandomLifeTime * Random.value;
                }
                else
                {
                    Debug.LogError("BloodSplatPrefab is not defined!");
                }
            }
        }
    }
}
