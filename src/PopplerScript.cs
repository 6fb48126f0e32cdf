/*
 * Applies a PopplerData record to this object. The record supplies the name, size, type, scale,
 * physics setting, sprite, collider and animator controller, and the size decides the tag. Size
 * and Type expose the copied values read-only.
 */
using UnityEngine;

public class PopplerScript : MonoBehaviour {
	string currentName;
	PopplerManager.PopplerSize size;
	PopplerManager.PopplerType type;
	
	public Rigidbody2D rigidBodyRef;
	public SpriteRenderer spriteRendererRef;
	public CircleCollider2D circleColliderRef;
	public Animator animatorRef;
	
	public PopplerManager.PopplerSize Size {
		get {return this.size;}
	}
	public PopplerManager.PopplerType Type {
		get {return this.type;}
	}
	
	
	public void SetPopplerProperties(PopplerManager.PopplerData popplerData)
	{
		gameObject.name = popplerData.Name;
		
		size = popplerData.Size;
		type = popplerData.Type;
		
		transform.localScale = popplerData.Scale;
		rigidBodyRef.fixedAngle = popplerData.FixedAngle;
		spriteRendererRef.sprite = popplerData.Sprite;
		circleColliderRef.center = popplerData.CircleColliderCenter;
		circleColliderRef.radius = popplerData.CricleColliderRadius;
		animatorRef.runtimeAnimatorController = popplerData.Animation;
		
		// Only Mega popplers get the PopplerMulti tag; every other size falls back to Poppler.
		if(popplerData.Size == PopplerManager.PopplerSize.Mega)
		{
			gameObject.tag = "PopplerMulti";
		}
		else {
			gameObject.tag = "Poppler";
		}
	}
}
