/*
 * Picks the friend icon material for the configured friend type from an inspector-filled table and
 * puts it on a renderer once, at Start.
 */
using System;
using UnityEngine;

public class AssignFriendIcon : MonoBehaviour {
	
    public FriendController.FriendType friendType;
    public FriendIconContainer[] iconContainers;
    public Renderer friendIconRenderer;
    
    void Start() {
        friendIconRenderer.sharedMaterial = materialForFriendType( this.friendType );
    }

    /// <summary>
    /// Returns the first container whose type matches; duplicates after it are ignored. With no
    /// match it returns null, and Start assigns that null as the shared material.
    /// </summary>
    private Material materialForFriendType( FriendController.FriendType friendType ) {
        foreach( FriendIconContainer container in iconContainers ) {
            if( container.friendType == friendType ) {
                return container.friendMaterial;
            }
        }
        return null;
    }

    [Serializable]
    public class FriendIconContainer {
        public FriendController.FriendType friendType;
        public Material friendMaterial;
    }
}
