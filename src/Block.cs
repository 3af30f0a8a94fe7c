/*
 * Block component that holds a piece's color, type and durability and exposes them through
 * BlockLookup so filters can inspect it. Init is called once when a block is built: it binds the
 * model and finds an optional durability sprite. Reset then places the block on the board and
 * restores its durability. DestroyBlock subtracts damage and reports whether the block is spent.
 * Every durability change goes through SetDurability, so the sprite, when one exists, follows the
 * value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class Block : HighlightableObject, BlockLookup
{
	public enum Type : int
	{
		NORMAL = 0,
		STRIPE_V,
		STRIPE_H,
		WRAPPED,
		UNWRAPPED,
		MIRROR_BALL,
		FISH,
		PAINT_BALL,
		LIQUORICE,
		COOKIE,
		NUM_TYPES,
		NONE,
	}
	
	public Transform root;
	public Type type;
	
	public int color { get; private set; }
	
	private BlockDurabilitySprites durabilitySprite;
	
	public int durability { get; private set; }

	private TileLookup _tile;
	
	#region BlockLookup impl
	int BlockLookup.color
	{
		get { return this.color; }
	}

	Type BlockLookup.type
	{
		get { return this.type; }
	}

	public TileLookup tile
	{
		get { return _tile; }
		set { _tile = value; }
	}
	
	public bool isObstacle
	{
		get { return IsObstacle(type); }
	}
	
	public static bool IsObstacle (Type type)
	{
		return type == Type.LIQUORICE || type == Type.COOKIE;
	}
	/// <summary>
	/// True for the seven types from STRIPE_V to PAINT_BALL; plain blocks, both obstacles and the
	/// NONE and NUM_TYPES markers are not special.
	/// </summary>
	public static bool IsSpecialBlock (Type type)
	{
		switch(type)
		{
			case Type.NORMAL:
			case Type.NONE:
			case Type.NUM_TYPES:
			case Type.LIQUORICE:
			case Type.COOKIE:
				return false;
			default:
				return true;
		}
	}

	public bool isImmovable
	{
		get { return type == Type.COOKIE; }
	}
	#endregion

	public void Init (int color, Type type, Transform model)
	{
		this.color = color;
		this.type = type;
		this.name = color + "_" + type;

		model.Init(root);

		durabilitySprite = model.GetComponentInChildren<BlockDurabilitySprites>();
	}
	
	public void Reset (Transform parent, BoardCoordinate position, int durability)
	{
		transform.parent = parent;
		transform.localPosition = position.ToWorld(false);
		transform.localRotation = Quaternion.identity;
		// Scale is copied from the parent rather than reset to one.
		transform.localScale = parent.localScale;
		
		SetDurability (durability, DamageType.Normal, 0f);
	}
	
	// just marking candidate and return destroy result
	public bool DestroyBlock (int damage, DamageType damageType, float delay)
	{
		// UNWRAPPED blocks ignore damage: durability is left untouched and false is returned.
		if(indestructibles.Contains(type)) {
			return false;
		}

		SetDurability(durability - damage, damageType, delay);
		
		// Example: durability 2 hit with damage 1 leaves 1 and returns false; a second hit leaves
		// 0 and returns true.
		return durability <= 0;
	}

	private static readonly IList<Type> indestructibles = new Type[] {
		Type.UNWRAPPED
	};
	
	private void SetDurability (int value, DamageType damageType, float delay)
	{
		durability = value;
		
		if(durabilitySprite != null) {
			durabilitySprite.Set(durability, damageType, delay);
		}
	}
}
