/*
 * Holds inspector data for a scene: the objects listed for this game and pairs linking a
 * SpriteRenderer to a sprite index; Start does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

//na svaku scénu mora bit ukacen
public class BundleImporter : MonoBehaviour {

	private Sprite[] bundleSprites;

    public GameObject[] hiddenObjectsInThisGame;

    [Serializable]
    public class SpritesReference{
        public SpriteRenderer spriteRef;
        public int bundleSpriteId;
    }

    public List<SpritesReference> spriteReferences = new List<SpritesReference>();

    
    void Start(){
    }
}
