using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine.UI;

//class for placing the image and text art for the star gate and star meter on every level
[System.Serializable] // this allows us to have a container for multiple game objects within an array
public class ImgList {
	public GameObject[] imgs;
}

public class LevelScoreImgHandler : MonoBehaviour {

	public List<StarGateBehavior> gates = new List<StarGateBehavior>(); // a list that will hold our PREFAB star gates(we manually add these to the inspector)

	public ImgList[] levels; // this should be set to G1 through G5, we add levels manually to the editor

	public GameObject[] MenuStarImgsList; // SET IN INSPECTOR (WE need a list of visual star elements for randomizeing the shake factor later)

	public Font newFont; // apply a font in teh inspector to the text

	public List<Text> gateTexts = new List<Text>(); // used to get all of the pixls text on the page (named by pixel type)

	public List<Sprite> newArt = new List<Sprite>(); // use to list all of the art we will apply to the image components

	GameObject[] gos = new GameObject[300]; // used to give enough space for all of the levels

	public List<Color> levelNumColor = new List<Color>(); // a list of potential colors we use to make the level number colors different

	public void FillArrayWithLevelGameObjects()
	{
#if UNITY_EDITOR
		//find every game object in game
		Object[] views = Resources.FindObjectsOfTypeAll (typeof(GameObject));
		foreach (GameObject o in views) {
			if (o.name.Length > 0 && o.name[0] == 'L' && o.name.Length <= 4) { // we find out Level Gameobjects here
				// parse the level numbers for the index of the array then fill it
				int i;
				bool isLevelNumber = int.TryParse (o.name.Substring (1, o.name.Length - 1), out i);
				if (isLevelNumber && i >= 0 && i < gos.Length)
					gos [i] = o;
			}
		}
#endif
	}

	public void ReplaceArt() // a function for replacing the level art with the core game art before we export
	{
#if UNITY_EDITOR
		// basic load all of the words we listed at the end of the function and then use them as a replacement for
		// visuals on the level
		var G1words = Resources.Load("Art/TestAssetStore/G1pixelSprites", typeof(Sprite)) as Sprite;
		var G2words = Resources.Load("Art/TestAssetStore/G2pixelSprites", typeof(Sprite)) as Sprite;
		var G3words = Resources.Load("Art/TestAssetStore/G3pixelSprites", typeof(Sprite)) as Sprite;
		var G4words = Resources.Load("Art/TestAssetStore/G4pixelSprites", typeof(Sprite)) as Sprite;
		var G5words = Resources.Load("Art/TestAssetStore/G5pixelSprites", typeof(Sprite)) as Sprite;
#endif

		for (int i = 0; i < levels.Length; i++) {
			for(int j = 0; j <levels[i].imgs.Length; j++)
			{
#if UNITY_EDITOR
				if (levels [i].imgs [j].name == "G1pixelSprites") {
					levels [i].imgs [j].GetComponent<Image> ().sprite = G1words;
				}
				if (levels [i].imgs [j].name == "G2pixelSprites") {
					levels [i].imgs [j].GetComponent<Image> ().sprite = G2words;
				}
				if (levels [i].imgs [j].name == "G3pixelSprites") {
					levels [i].imgs [j].GetComponent<Image> ().sprite = G3words;
				}
				if (levels [i].imgs [j].name == "G4pixelSprites") {
					levels [i].imgs [j].GetComponent<Image> ().sprite = G4words;
				}
				if (levels [i].imgs [j].name == "G5pixelSprites") {
					levels [i].imgs [j].GetComponent<Image> ().sprite = G5words;
				}
#endif
			}
		}
	}

	public void DisableLevelGameObjects()
	{
#if UNITY_EDITOR
		// simple used to turn on and off the visuals that were turned off to make it easier to edit the level
		for (int i = 0; i < gos.Length; i++) {
			if(gos[i] != null)
				gos [i].gameObject.SetActive (false);
				
		}
#endif
	}

	public void ActivateLevelGameObjects()
	{
#if UNITY_EDITOR
		for (int i = 0; i < gos.Length; i++) {
			if (gos [i] != null)
				gos [i].gameObject.SetActive (true);
		}
#endif
	}
}
