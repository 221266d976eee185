/*
 * Makes an object bob vertically around a reference rigidbody and sways a shadow sideways with the
 * same sine wave. The sway shrinks as forward speed rises. Forward speed also drives a particle
 * system's start speed and emission rate. It runs in LateUpdate, after this frame's Update scripts
 * have moved things.
 */
using UnityEngine;

namespace Assets.Boat.Scripts {
    public class SinOnSpeed : MonoBehaviour {
        public Rigidbody refObject;
        public ParticleSystem pSystem;
        private float initRate;

        public GameObject shadow;
        private float xShadow;

        private float time;
        /// <summary>
        /// The wave is sin(time / 0.3), which has a period of about 1.9 seconds.
        /// </summary>
        private float slowKoeff = 0.3f;
        /// <summary>
        /// Forward speed at which the sway reaches zero: amplitude = (3000 - vx) / 3000 * 8, so 8
        /// units at rest and 4 at vx 1500.
        /// </summary>
        private float baseKoeff = 3000;

        private float amplMax = 8;
        private float maxSpeed = 120;
        private float maxRate = 300;

    	void Start () {
            initRate = pSystem.emissionRate;

    	    xShadow = shadow.transform.position.x;
    	}

        void LateUpdate() {
            time += Time.deltaTime;
            transform.position = new Vector3(transform.position.x,
                refObject.transform.position.y + Mathf.Sin(time/slowKoeff) * (baseKoeff - refObject.velocity.x)/baseKoeff * amplMax, transform.position.z);
            shadow.transform.position = new Vector3(refObject.transform.position.x + xShadow +
                                                    Mathf.Sin(time/slowKoeff)*
                                                    (baseKoeff - refObject.velocity.x)/
                                                    baseKoeff*amplMax, shadow.transform.position.y, shadow.transform.position.z);



            var randomSpeed = Random.Range(30f, 50f);
    	    pSystem.startSpeed = randomSpeed + refObject.velocity.x/baseKoeff*maxSpeed;
            // 1 - sin ranges from 0 to 2, so emission pulses between none and twice the
            // speed-based rate.
            pSystem.emissionRate = (initRate + refObject.velocity.x/baseKoeff*maxRate) * (1f - Mathf.Sin(time / slowKoeff));
        }
    	 
    }
}
