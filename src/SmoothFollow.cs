/*
 * Moves and turns this object after each frame's updates so it trails the target. LateUpdate runs
 * after Update, so it follows where the target ended up this frame.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
     public LayerMask wallClipMask;
	
     [ SerializeField ]
     public Transform target;
		
     [ SerializeField ]
     private float positionDamping;
		
     [ SerializeField ]
     private float rotationDamping;
 
         [ SerializeField ]
     private float xRotationDamping;
		
     private Vector3 offset;
     private Vector3 rotationOffset;
 
     void Start ()
     {
         offset = target.InverseTransformPoint( transform.position );
         rotationOffset = target.eulerAngles - transform.eulerAngles;
     }
     void LateUpdate ()
     {
      	// Without a target it logs an error every frame and leaves the transform unchanged.
      	if( !target )
		{
			Debug.LogError( "There is no target!" );
			
			return;
		}

		Vector3 newPosition = Vector3.Lerp( transform.position, target.position, Time.deltaTime * positionDamping );

		Vector3 oldPos = transform.position;

		// Height catches up at 0.3 times the sideways rate. With positionDamping 5 and a 0.02 s
		// frame, the object covers 10% of the horizontal gap and 3% of the vertical one.
		newPosition.y = Mathf.Lerp( oldPos.y,target.position.y,Time.deltaTime * positionDamping * 0.3f);

       	transform.position = newPosition;
			
    	Quaternion newRotation = Quaternion.Lerp( transform.rotation, target.rotation, Time.deltaTime * rotationDamping );
    
      transform.rotation = newRotation;
     }
}
