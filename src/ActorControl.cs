/*
 * Dresses and animates a 2D character rig: it swaps Anima2D sprite meshes for clothes, hair and
 * make-up looks, and fades Animator layer weights for emotions and talking. SetLook clears the
 * meshes of the style last applied to that type, can remap the style for Halloween, loads the
 * type's asset bundle for the style, and binds its sprites to the style's meshes. Each mesh then
 * goes onto the part instance whose name matches the mesh name's prefix. Emotion and talk changes
 * run as coroutines that ramp layer weights each frame. Each kind keeps its coroutine handle, so a
 * new request stops the running one first.
 */
using UnityEngine;
using System.Collections;
using Anima2D;

public class ActorControl:MonoBehaviour{

	[System.Serializable]
	public class Parts{
		public SpriteMeshInstance[] clothesParts;
		public SpriteMeshInstance[] hairParts;
		public SpriteMeshInstance[] makeUpParts;
	}
	public Parts parts;
	[System.Serializable]
	public class Clothes{
		public SpriteMesh[] casual;
		public SpriteMesh[] elegant;
		public SpriteMesh[] sports;
		public SpriteMesh[] hipster;
		public SpriteMesh[] romantic;
		public SpriteMesh[] witch;
		public SpriteMesh[] princess;
		public SpriteMesh[] catwoman;
		public SpriteMesh[] rock;
		public SpriteMesh[] preppy;
		public SpriteMesh[] fifties;
		public SpriteMesh[] chic;
		public SpriteMesh[] girlNextDoor;
		public SpriteMesh[] waitress;
		public SpriteMesh[] tomboy;
		public SpriteMesh[] sophisticated;
		public SpriteMesh[] bikini;
		public SpriteMesh[] graduation1;
		public SpriteMesh[] graduation2;
		public SpriteMesh[] graduation3;
		public SpriteMesh[] extra;
	};
	public Clothes clothes;
	[System.Serializable]
	public class Hair{
		public SpriteMesh[] straight;
		public SpriteMesh[] ponytail;
		public SpriteMesh[] curls;
		public SpriteMesh[] bun;
		public SpriteMesh[] doubleBun;
		public SpriteMesh[] witch;
		public SpriteMesh[] princess;
		public SpriteMesh[] catwoman;
		public SpriteMesh[] braid;
		public SpriteMesh[] sideBob;
		public SpriteMesh[] wavyBob;
		public SpriteMesh[] dream;

	};
	public Hair hair;
	[System.Serializable]
	public class MakeUp{
		public SpriteMesh[] noMakeUp;
		public SpriteMesh[] style1;
		public SpriteMesh[] style2;
		public SpriteMesh[] style3;
		public SpriteMesh[] style4;
		public SpriteMesh[] style5;
		public SpriteMesh[] style6;
		public SpriteMesh[] style7;
		public SpriteMesh[] witch;
		public SpriteMesh[] princess;
		public SpriteMesh[] catwoman;
	};
	public MakeUp makeUp;

	/// <summary>
	/// The style last applied per type, read and replaced by GetPreviousStyle; null until the first
	/// SetLook, so nothing is cleared then.
	/// </summary>
	private string previousClothes;
	private string previousHair;
	private string previousMakeUp;

	private SpriteMesh empty;

	/// <summary>
	/// nextEmotion always holds the latest requested emotion and currentEmotion the one being faded
	/// out; both start at the enum's default value.
	/// </summary>
	private GlobalEnum.ActorEmotion currentEmotion;
	private GlobalEnum.ActorEmotion nextEmotion;
	private Animator animator;

	private readonly static int SURPRISE = Animator.StringToHash("SurpriseTrigger");
	private readonly static int STARTLED = Animator.StringToHash("StartledTrigger");

	private Vector3 startPosition;
	private SpriteMesh[] currentParts;

	/// <summary>
	/// Makes only the first talk after each enable wait 0.7 s before fading in; OnEnable sets it
	/// again.
	/// </summary>
	private bool isTalkDelayed = true;

	private Coroutine changeSingleWeightSmoothON,changeSingleWeightSmoothOFF,changeEmotionWeightSmooth;

	private string singleLayer = "none";
	private float singleLayerSpeed = 1f;

	void OnEnable () {
		isTalkDelayed = true;
	}

	void Awake(){
		animator = GetComponent<Animator> ();
		// Captured once, so ResetLocalPosition returns to the position the object had when it
		// awoke.
		startPosition = transform.localPosition;
	}

	public void ResetLocalPosition(){
		transform.localPosition = startPosition;
	}

	public void ChangeEmotion(GlobalEnum.ActorEmotion tempEmo){
		// A fade still running is cut to its end weights, so only one fade writes the layers.
		if (changeEmotionWeightSmooth != null) {
			StopCoroutine (changeEmotionWeightSmooth);
			SetEmoLayer (currentEmotion.ToString (), 0f);
			SetEmoLayer (nextEmotion.ToString (), 1f);
		}
		// The old target becomes the emotion to fade out, so asking for the current emotion again
		// starts no fade.
		currentEmotion = nextEmotion;
		nextEmotion = tempEmo;
		if (currentEmotion != nextEmotion) {
			changeEmotionWeightSmooth = StartCoroutine (ChangeEmotionWeightSmooth ());
		}
	}

	/// <summary>
	/// Fades nextEmotion's layer from 0 to 1 while fading currentEmotion's from 1 to 0, at 1.5 per
	/// second, so a full fade takes about 0.67 s.
	/// </summary>
	IEnumerator ChangeEmotionWeightSmooth(){

		float wCurrent = 1f;
		float wToChange = 0f;

		// Surprise and Startled also fire a one-shot animator trigger, once at the start of the
		// fade.
		if(nextEmotion == GlobalEnum.ActorEmotion.Surprise){
			animator.SetTrigger (SURPRISE);
		}else if(nextEmotion == GlobalEnum.ActorEmotion.Startled){
			animator.SetTrigger (STARTLED);
		}

		// Ends as soon as either weight passes its bound; if the next emotion is Neutral, only
		// wCurrent moves, so it alone ends the loop.
		while (wToChange < 1.01f && wCurrent > -0.01f) {
			if (nextEmotion != GlobalEnum.ActorEmotion.Neutral) {
				SetEmoLayer (nextEmotion.ToString (), wToChange);
				wToChange += Time.deltaTime * 1.5f;
			}

			if (currentEmotion != GlobalEnum.ActorEmotion.Neutral) {
				SetEmoLayer (currentEmotion.ToString (), wCurrent);
				wCurrent -= Time.deltaTime * 1.5f;
			}
			yield return null;
		}

		// Sets the exact end weights, since the last step can overshoot, e.g. 0.99 + 0.03 = 1.02.
		SetEmoLayer (nextEmotion.ToString (), 1f);
		SetEmoLayer (currentEmotion.ToString (), 0f);
	}

	private void SetEmoLayer(string layerName,float w){
		int layerID = animator.GetLayerIndex (layerName);
		// Neutral has no layer, so it gets no weight.
		if (layerID != -1)
			animator.SetLayerWeight (layerID, w);
	}

	private float GetEmoLayer(string layerName){
		int layerID = animator.GetLayerIndex (layerName);
		return animator.GetLayerWeight (layerID);
	}

	/// <summary>
	/// Returns the position of type among the enum's names; if no name matches, it logs an error
	/// and returns the name count, one past the last valid index.
	/// </summary>
	public static int GetEnumType(string type,System.Type enumType){
		string[] names = System.Enum.GetNames(enumType);
		int counter = 0;
		foreach (string item in names) {
			if (item == type) {
				return counter;
			}
			counter++;
		}
		Debug.LogError ("GetEnumType : _" + type + "_");
		return counter;
	}

	/// <summary>
	/// Fades singleLayer up from its present weight, so a fade cut short resumes without a jump.
	/// </summary>
	IEnumerator ChangeSingleWeightSmoothON(){
		if (isTalkDelayed) {
			yield return new WaitForSeconds (0.7f);
		}

		isTalkDelayed = false;

		// After Surprise or Startled, the fade waits another second so it does not overlap the
		// reaction.
		if (nextEmotion == GlobalEnum.ActorEmotion.Surprise || nextEmotion == GlobalEnum.ActorEmotion.Startled) {
			yield return new WaitForSeconds (1f);
		}

		float w = GetEmoLayer(singleLayer);
		while (w < 1.01f) {
			SetEmoLayer (singleLayer, w);
			// Talk also drives the StraightEyes layer at the same weight.
			if(singleLayer == "Talk")
				SetEmoLayer ("StraightEyes", w);
			// With Talk's speed of 4, the rate is 2 per second, so a fade from 0 to 1 takes about
			// half a second.
			w += Time.deltaTime * 0.5f * singleLayerSpeed;
			yield return null;
		}
		SetEmoLayer (singleLayer, 1f);
	}

	/// <summary>
	/// Mirrors the ON fade: it ramps from the present weight down past 0, then pins the weight at
	/// 0.
	/// </summary>
	IEnumerator ChangeSingleWeightSmoothOFF(){
		float w = GetEmoLayer(singleLayer);
		while (w > -0.01f) {
			SetEmoLayer (singleLayer, w);
			if (singleLayer == "Talk")
				SetEmoLayer ("StraightEyes", w);
			w -= Time.deltaTime * 0.5f * singleLayerSpeed;
			yield return null;
		}
		SetEmoLayer (singleLayer, 0f);
	}

	/// <summary>
	/// Stops both fades before starting one, so only one coroutine writes the Talk weights at a
	/// time.
	/// </summary>
	public void Talk(bool isOn){
		singleLayerSpeed = 4f;
		singleLayer = "Talk";
		if (isOn) {
			if(changeSingleWeightSmoothON != null)
				StopCoroutine (changeSingleWeightSmoothON);
			if(changeSingleWeightSmoothOFF != null)
				StopCoroutine (changeSingleWeightSmoothOFF);
			changeSingleWeightSmoothON = StartCoroutine (ChangeSingleWeightSmoothON ());
		} else {
			if(changeSingleWeightSmoothOFF != null)
				StopCoroutine (changeSingleWeightSmoothOFF);
			if(changeSingleWeightSmoothON != null)
				StopCoroutine (changeSingleWeightSmoothON);
			changeSingleWeightSmoothOFF = StartCoroutine (ChangeSingleWeightSmoothOFF ());
		}
	}

	public void SetLook(string type,string style){
		// Runs before the Halloween remap, so the style stored as previous is the requested one,
		// not the substituted one.
		RemovePreviousSetUp(type, style);
		if (GlobalVariables.isItHalloween) {
			style = HalloweenException (type, style);
		}
		SetCurrentSetUp (type, style,GetSpritesFromBundle(type, style));
	}

	/// <summary>
	/// Maps Halloween-only hair and make-up styles to regular ones. Hair Catwoman gives null, which
	/// makes GetSpritesFromBundle return null and GetTypeAndStyleParts find no parts, so no hair is
	/// set.
	/// </summary>
	string HalloweenException(string type,string style){
		if (type.Equals ("Hair")) {
			if (style.Equals ("Witch")) {
				return "Bun";
			} else if (style.Equals ("Princess")) {
				return "Curls";
			} else if (style.Equals ("Catwoman")) {
				return null;
			}else{
				return style;
			}
		} else if (type.Equals ("MakeUp")) {
			if (style.Equals ("Princess")) {
				return "Style1";
			} else if (style.Equals ("Catwoman")) {
				return "Style1";
			}else{
				return style;
			}
		}else{
			return style;
		}
	}

	Sprite[] GetSpritesFromBundle(string type,string style){
		if (type == null || style == null) {
			return null;
		}
		// The bundle is loaded and then read under the same type id, so both calls must use
		// GetTypeBundleId with the same type.
		AssetController.LoadBundle (GetTypeBundleId (type), "Characters/" + type + style);
		return AssetController.GetAllAssets<Sprite> (GetTypeBundleId (type));
	}

	void RemovePreviousSetUp(string type,string style){
		SpriteMesh[] previousParts = GetTypeAndStyleParts (type, GetPreviousStyle (type,style));
		if (previousParts != null) {
			for (int i = 0, l = previousParts.Length; i < l; i++) {
				// Clears each instance whose name equals a previous mesh name's prefix, e.g. a
				// mesh "Top_Casual" clears the instance "Top".
				SetPart (GetAllTypeParts (type), previousParts [i].name, null);
			}
		}
	}

	void SetCurrentSetUp(string type,string style,Sprite[] spritesFromBundle){
		SpriteMesh[] currentParts = GetTypeAndStyleParts (type, style);
		if(currentParts != null){
			string partName;
			for (int i = 0, l = currentParts.Length; i < l; i++) {
				partName = ExcludeTypeFromString (currentParts [i].name);
				// Pairs meshes and bundle sprites by index, so the bundle must return at least as
				// many sprites, in the same order as the style's mesh array.
				currentParts [i].sprite = spritesFromBundle[i];
				SetPart (GetAllTypeParts (type), partName, currentParts [i]);
			}
		}
	}

	/// <summary>
	/// Returns the stored style and replaces it with the new one, so it must run once per SetLook;
	/// an unknown type returns null and stores nothing.
	/// </summary>
	string GetPreviousStyle(string type,string style){
		string previousStyle;
		switch (type) {
		case ("Clothes"):
			previousStyle = previousClothes;
			previousClothes = style;
			break;
		case ("Hair"):
			previousStyle = previousHair;
			previousHair = style;
			break;
		case ("MakeUp"):
			previousStyle = previousMakeUp;
			previousMakeUp = style;
			break;
		default:
			previousStyle = null;
			break;
		}
		return previousStyle;
	}

	SpriteMeshInstance[] GetAllTypeParts(string type){
		switch (type) {
		case("Clothes"):
			return parts.clothesParts;
		case("Hair"):
			return parts.hairParts;
		case("MakeUp"):
			return parts.makeUpParts;
		default:
			return null;
		}
	}

	/// <summary>
	/// Sets every instance with a matching name, not only the first; a null partToSet empties the
	/// slot.
	/// </summary>
	void SetPart(SpriteMeshInstance[] parts,string part,SpriteMesh partToSet){
		for (int i = 0, l = parts.Length; i < l; i++) {
			ExcludeTypeFromString (part);
			if (parts [i].name == ExcludeTypeFromString (part)) {
				parts [i].spriteMesh = partToSet;
			}
		}
	}

	/// <summary>
	/// Keeps the text before the first '_', or the whole string if it has none.
	/// </summary>
	string ExcludeTypeFromString(string str){
		return str.Split ('_') [0];
	}

	/// <summary>
	/// Compares characters up to and including the first '_' of part1, e.g. "Top_A" and "Top_B"
	/// match at index 3; part2 must be at least as long as the part of part1 that is compared.
	/// </summary>
	bool IsPartsSameType(string part1,string part2){
		for (int i = 0; i < part1.Length; i++) {
			if (part1 [i] != part2 [i]) {
				return false;
			} else {
				if (part1 [i] == '_') {
					return true;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Gives each type its own bundle slot id; -1 for any other type.
	/// </summary>
	int GetTypeBundleId(string type){
		switch (type) {
		case ("Clothes"):
			return 10;
		case ("Hair"):
			return 11;
		case ("MakeUp"):
			return 12;
		default:
			return -1;
		}
	}

	/// <summary>
	/// A null or unknown style falls to each inner switch's default and gives null, which callers
	/// treat as no parts.
	/// </summary>
	SpriteMesh[] GetTypeAndStyleParts(string type,string style){
		switch (type) { 
		case ("Clothes"):
			return GetClothesStyle (style);
		case ("Hair"):
			return GetHairStyle (style);
		case ("MakeUp"):
			return GetMakeUpStyle (style);
		default:
			return null;
		}
	}

	SpriteMesh[] GetClothesStyle(string style){
		switch (style) {
		case("Casual"):
			return clothes.casual;
		case("Elegant"):
			return clothes.elegant;
		// The style name is "Sport", while the array is clothes.sports.
		case("Sport"):
			return clothes.sports;
		case("Hipster"):
			return clothes.hipster;
		case("Romantic"):
			return clothes.romantic;
		case("Witch"):
			return clothes.witch;
		case("Princess"):
			return clothes.princess;
		case("Catwoman"):
			return clothes.catwoman;
		case("Rock"):
			return clothes.rock;
		case("Preppy"):
			return clothes.preppy;
		case("Fifties"):
			return clothes.fifties;
		case("Chic"):
			return clothes.chic;
		case("GirlNextDoor"):
			return clothes.girlNextDoor;
		case("Waitress"):
			return clothes.waitress;
		case("Tomboy"):
			return clothes.tomboy;
		case("Sophisticated"):
			return clothes.sophisticated;
		case("Bikini"):
			return clothes.bikini;
		case("Graduation1"):
			return clothes.graduation1;
		case("Graduation2"):
			return clothes.graduation2;
		case("Graduation3"):
			return clothes.graduation3;
		default:
			return null;
		}
	}

	SpriteMesh[] GetHairStyle(string style){
		switch (style) {
		case("Straight"):
			return hair.straight;
		case("Ponytail"):
			return hair.ponytail;
		case("Curls"):
			return hair.curls;
		case("Bun"):
			return hair.bun;
		case("DoubleBun"):
			return hair.doubleBun;
		case("Witch"):
			return hair.witch;
		case("Princess"):
			return hair.princess;
		case("Catwoman"):
			return hair.catwoman;
		case("Braid"):
			return hair.braid;
		case("SideBob"):
			return hair.sideBob;
		case("WavyBob"):
			return hair.wavyBob;
		case("Dream"):
			return hair.dream;
		default:
			return null;
		}
	}

	SpriteMesh[] GetMakeUpStyle(string style){
		switch (style) {
		case("NoMakeUp"):
			return makeUp.noMakeUp;
		case("Style1"):
			return makeUp.style1;
		case("Style2"):
			return makeUp.style2;
		case("Style3"):
			return makeUp.style3;
		case("Style4"):
			return makeUp.style4;
		case("Style5"):
			return makeUp.style5;
		case("Style6"):
			return makeUp.style6;
		case("Style7"):
			return makeUp.style7;
		case("Witch"):
			return makeUp.witch;
		case("Princess"):
			return makeUp.princess;
		case("Catwoman"):
			return makeUp.catwoman;
		default:
			return null;
		}
	}

	public void BlindFold(bool active){
		//		extra		0	blindfold
		if (active) {
			// Uses fixed slot indices into clothesParts, so the inspector order of parts must
			// match them.
			parts.clothesParts [5].spriteMesh = clothes.extra [0];			//5
		} else {
			parts.clothesParts [5].spriteMesh = null;						//empty
		}			
	}

	public void HatAndGlasses(bool active){
		//		extra		0	hat						 0 = 8
		//					1	glasses					 1 = 12
		//					2	mustache				 2 = 5
		if (active) {
			parts.clothesParts [8].spriteMesh = clothes.extra [0];			//8
			parts.clothesParts [12].spriteMesh = clothes.extra [1];			//12
			// Slot 5 is shared by the blindfold and the mustache, so turning either one off
			// empties it for both.
			parts.clothesParts [5].spriteMesh = clothes.extra [2];			//5
		} else {
			parts.clothesParts [8].spriteMesh = null;						//empty
			parts.clothesParts [12].spriteMesh = null;						//empty
			parts.clothesParts [5].spriteMesh = null;						//empty
		}			
	}
}
