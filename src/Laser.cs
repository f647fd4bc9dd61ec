/*
 * Draws a LineRenderer laser from this object to the first NoCollisions or Enemy hit along the
 * main camera's forward, moves a LaserPoint marker there, and scales both by camera distance.
 */
using UnityEngine;

public class Laser : MonoBehaviour 
{

		public float WidthStart = 0.01f;
		public float WidthEnd = 0.01f;
		LineRenderer lRender;
		public GameObject pointer;
		public LayerMask layerEnemy;
		Transform tmp;
		bool setWidth = false;
		bool death = false;
		float scalePoint;
		void Start () 
		{
				pointer = GameObject.FindWithTag("LaserPoint");
				tmp = Camera.main.transform;
				lRender = GetComponent<LineRenderer> ();
				lRender.SetWidth(WidthStart, WidthEnd);
				layerEnemy = LayerMask.GetMask("NoCollisions", "Enemy");
		}

		void LateUpdate()
		{
			// This switches only once; from then on the ray starts from the laser itself.
			if(!PlayerHealth.Instance.Alive && !death)
			{
				tmp = transform;
				death = true;
			}
			Vector3 start = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
			lRender.SetPosition(0, start);
				Ray ray = new Ray (tmp.position,tmp.forward);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerEnemy))
				 {
						lRender.SetPosition (1, hit.point);
					if(pointer)
					{
						pointer.SetActive( true );
						// Moves the marker 1% of the way back toward the ray origin, so it sits
						// just off the hit surface.
						pointer.transform.position = hit.point  + (tmp.position - hit.point)*0.01f;
						pointer.transform.rotation = Quaternion.LookRotation(hit.normal, transform.up);
					}
					lRender.SetPosition(1, pointer ? pointer.transform.position : hit.point);
				}
				else
				{
					if(pointer)
						pointer.SetActive( false );
					// When nothing is hit, the line runs 200 units along this object's forward.
					float laserLength = 200f;
					lRender.SetPosition (1, transform.position + transform.forward*laserLength);
				}
		}
		void Update()
		{
				// Marker size and end width grow with camera distance; for example, a distance of
				// 10 gives 0.01.
				scalePoint = CameraRotate.Instanse.distanse *0.001f;
				WidthEnd = CameraRotate.Instanse.distanse *0.001f;
				lRender.SetWidth(WidthStart, WidthEnd);
				if(pointer)
					pointer.transform.localScale = new Vector3(scalePoint,scalePoint,scalePoint);
		}

}
