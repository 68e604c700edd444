/*
 * At Start, creates an instance of each configured prefab with identity rotation and can parent
 * each one to this transform. Once all instances exist, it can destroy its own GameObject.
 */
using UnityEngine;
using System;

public class CreateOnStart : MonoBehaviour
{
    [Serializable]
    public class CreateObject
    {
        public GameObject prefab;
        public bool inheritPosition;
        public bool setPositionManually;
        public bool parentToThisTransform = true;
        public Vector3 manualPosition = Vector3.zero;
    }

    public CreateObject[] objects;
    public bool destoryAfterStart = false;

	// Use this for initialization
	void Start ()
    {
	    foreach( CreateObject o in objects )
        {
            Vector3 pos;
            // Position priority: inheritPosition wins over setPositionManually, and the prefab's
            // own stored position is used when neither flag is set.
            if( o.inheritPosition )
            {
                pos = transform.position;
            }
            else if( o.setPositionManually )
            {
                pos = o.manualPosition;
            }
            else
            {
                pos = o.prefab.transform.position;
            }
            GameObject g = Instantiate( o.prefab, pos, Quaternion.identity ) as GameObject;
            if( o.parentToThisTransform )
            {
                g.transform.parent = transform;
            }
        }

        if( destoryAfterStart )
        {
            GameObject.Destroy( this.gameObject );
        }
	}

}
