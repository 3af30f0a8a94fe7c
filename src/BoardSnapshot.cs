/*
 * Makes a detached copy of any board that can be changed without touching the source. Each tile
 * becomes a Snapshot holding its flags, owner, position and a block type, color and durability,
 * with the color filtered through the given mask. Remove clears a copied block, so later lookups
 * see that cell as empty. Reads outside the board give null, as on the live board.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BoardSnapshot : BoardLookup
{
	private Snapshot[,] tiles;
	
	public BoardSnapshot( BoardLookup source,
		BlockTypeMask mask )
	{
		this.width = source.width;
		this.height = source.height;
		this.tiles = new Snapshot[ width, height ];
		
		for ( int i = 0; i < width; ++i )
		{
			for ( int j = 0; j < height; ++j )
			{
				// The color stored is the one the mask filter returns, so it can differ from the
				// source block's color.
				this.tiles[ i, j ] = new Snapshot( source[ i, j ], mask );
			}
		}
	}
	
	public int height { get; private set; }
	public int width { get; private set; }
	
	public void Remove( BoardCoordinate p )
	{
		int x = p.x;
		int y = p.y;
		if ( IsOutOfRange( x, y ) ) return;
		
		tiles[ x, y ].Remove();
	}
	
	public TileLookup this[ BoardCoordinate p ]
	{ get { return this[ p.x, p.y ]; } }
	
	public TileLookup this[ int x, int y ]
	{
		get
		{
			if ( IsOutOfRange( x, y ) )
				return null;
			
			return tiles[ x, y ];
		}
	}
	
	public BlockLookup GetBlock( BoardCoordinate p )
	{
		return GetBlock( p.x, p.y );
	}
	
	public BlockLookup GetBlock( int x, int y )
	{
		if ( IsOutOfRange( x, y ) ) return null;
		
		return tiles[ x, y ];
	}
	
	public bool IsIn( BoardCoordinate p )
	{
		return !IsOutOfRange( p.x, p.y );
	}
	
	private bool IsOutOfRange( int x, int y )
	{
		return x < 0 || width <= x || y < 0 || height <= y;
	}
	
	/// <summary>
	/// Goes column by column, from the bottom of each column up.
	/// </summary>
	public IEnumerator< TileLookup > GetEnumerator()
	{
		for ( int x = 0; x < width; x++ )
		{
			for ( int y = 0; y < height; y++ )
			{
				yield return tiles[ x, y ];
			}
		}
	}
	
	/// <summary>
	/// Acts as both the tile and its block. An empty cell is stored as type NONE with color -1 and
	/// durability 0, and reports a null block.
	/// </summary>
	private class Snapshot : TileLookup, BlockLookup
	{
		public Snapshot( TileLookup source,
			BlockTypeMask mask )
		{
			this.isSticked = source.isSticked;
			this.isProtected = source.isProtected;
			this.owner = source.owner;
			this.position = source.position;
			
			BlockLookup block = source.block;
			if ( block != null )
			{
				this.type = block.type;
				this.color = mask.GetColorWithFilter( block );
				this.durability = block.durability;
			}
			else
			{
				this.type = Block.Type.NONE;
				this.color = -1;
				this.durability = 0;
			}
		}
	
		public bool isSticked { get; private set; }	
		public bool isProtected { get; private set; }
		public Tile.Owner owner { get; private set; }
		public Tile.Owner beforeOwner { get; private set; }
		public BoardCoordinate position { get; private set; }
		
		public BlockLookup block
		{
			get { return ( this.type == Block.Type.NONE ) ? null : this; }
		}
		
		public int color { get; private set; }
		public Block.Type type { get; private set; }
		public int durability { get; private set; }
		public TileLookup tile { get { return this; } }
		
		/// <summary>
		/// Clears the type and color only; durability keeps its copied value.
		/// </summary>
		public void Remove()
		{
			this.color = -1;
			this.type = Block.Type.NONE;
		}
	}
}
