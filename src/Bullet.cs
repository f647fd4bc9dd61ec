/*
 * Moves a projectile forward each frame after a random yaw offset between min and max, destroying
 * it when a 2.5-unit forward raycast hits anything or after lifeTime seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

		public float speedBullet;
		public float lifeTime;
		public float min;
		public float max;
		void Start()
		{
				this.transform.localEulerAngles += new Vector3(0, Random.Range (min,max), 0);
		}

		void Update () 
		{
				transform.position += transform.forward * speedBullet * Time.deltaTime;
			Ray ray = new Ray(transform.position, transform.forward);

		Debug.DrawRay(ray.origin, ray.direction, Color.red);

		RaycastHit hit;
			if ( Physics.Raycast (ray, out hit, 2.5f))
			{
				Debug.Log ("Hit: " + hit.transform.name);
				Destroy (this.gameObject);
			}
			Destroy (gameObject, lifeTime);
	
		}

}
