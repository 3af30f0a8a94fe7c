/*
 * Reads a starting ownership layout from text and yields only the tiles owned by a player. The
 * text is split into lines, with the last line as y = 0. In each cell the digit '1' means the
 * first player's affiliation and '2' the second player's; any other character is skipped as
 * neutral. Width comes from the first line's length.
 */
using System;
using System.Collections.Generic;

public class InitialTiles
{
	public InitialTiles( string rawData ) : this( new StringParser( rawData ) )
	{}
	
	private InitialTiles( Parser parser )
	{
		this.parser = parser;
	}
	
	/// <summary>
	/// Visits columns left to right and each column from the bottom, skipping neutral cells.
	/// </summary>
	public IEnumerable< TileLookup > Get( IList< DuelPlayerInfo > players )
	{
		for ( int x = 0; x < parser.width; x++ )
		{
			for ( int y = 0; y < parser.height; y++ )
			{
				int token = parser.GetToken( x, y );
				var owner = GetOwner( players, token );
				if ( owner == Tile.Owner.Neutral ) continue;
				
				yield return new InitialTile( x, y, owner );
			}
		}
	}
	
	private static Tile.Owner GetOwner( IList< DuelPlayerInfo > players, int token )
	{
		switch ( token )
		{
			case 1:
				return players[ 0 ].affiliation;
			case 2:
				return players[ 1 ].affiliation;
			default:
				return Tile.Owner.Neutral;
		}
	}
	
	private InitialTiles.Parser parser;
	
	private interface Parser
	{
		int width { get; }
		int height { get; }
		
		int GetToken( int x, int y );
	}
	
	private class StringParser : InitialTiles.Parser
	{
		private string[] splits;
		
		public StringParser( string rawData )
		{
			// Trailing newlines are trimmed first, so a final line break does not add an empty top
			// row.
			this.splits = rawData.TrimEnd( '\n' ).Split( '\n' );
		}
		
		public int width
		{
			get
			{
				if ( this.splits.IsNullOrEmpty() ) return 0;
				
				return this.splits[ 0 ].Length;
			}
		}
		
		public int height
		{
			get
			{
				if ( this.splits == null ) return 0;
				
				return this.splits.Length;
			}
		}
		
		public int GetToken( int x, int y )
		{
			if ( IsOutOfRange( x, y ) ) return 0;
			
			// The first line is the top row. With "0012\n1100", y = 0 reads "1100", and (2, 1)
			// reads '1' from "0012".
			int row = ( this.height - 1 ) - y;
			string split = this.splits[ row ];
			// A line shorter than the first yields 0 (neutral) for its missing cells.
			if ( split.Length <= x ) return 0;
			
			return split[ x ] - '0';
		}
		
		private bool IsOutOfRange( int x, int y )
		{
			return x < 0 || width <= x || y < 0 || height <= y;
		}
	}
	
	/// <summary>
	/// A tile with no block, never stuck or protected, that carries only a position and an owner.
	/// </summary>
	private class InitialTile : TileLookup
	{
		public InitialTile( int x, int y, Tile.Owner owner )
		{
			this.position = new BoardCoordinate( x, y );
			this.owner = owner;
		}
		
		public BoardCoordinate position { get; private set; }
		public Tile.Owner owner { get; private set; }
		public Tile.Owner beforeOwner { get; private set; }
		
		public BlockLookup block
		{ get { return null; } }
		
		public bool isSticked
		{ get { return false; } }
		
		public bool isProtected
		{ get { return false; } }
	}
}
