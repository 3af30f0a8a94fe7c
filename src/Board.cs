/*
 * Owns the grid of tiles and the blocks on it, and spawns, swaps and destroys those blocks. Init
 * must run first: it builds the block factory and a child container for block objects, sizes the
 * tile container, centers the background, then applies the game mode's starting tile owners and
 * per-column reserved colors. Destroying a block goes through DestroyBlockInternal (damage, tile
 * ownership, pooling), then a visual effect chosen by damage type and a sound; special blocks push
 * follow-up operations to the operation requester. Spawning goes through SpawnBlockInternal, which
 * replaces any occupant and can keep the new block hidden until a delay passes.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

public class Board : MonoBehaviour, BoardController,
    BoardHighlighter, BoardLookup
{
	public int width;
	public int height;
	public TileContainer tiles;
	
	[AssetReference]
	public string blockTemplate;
	public BoardBackground background;
	
	/// <summary>
	/// Created in Init from blockTemplate; DrawRandomColor and GenerateBlock use it, so neither
	/// works before Init.
	/// </summary>
	private BlockFactory factory;
	/// <summary>
	/// Per-column color plan from the game mode; while null, every spawned color is random.
	/// </summary>
	private InitialBlocks reservedBlocks;
	/// <summary>
	/// Parent for every generated block, created as a child of this board in Init.
	/// </summary>
	private Transform blockContainer;
	
	public void Init(StaticData.ArenaInfo arenaInfo, GameMode game)
	{
		this.factory = new BlockFactory( blockTemplate );
		this.blockContainer = UnityExtensions.CreateEmptyChild( "BlockContainer", this.transform ).transform;
		
		// The tile container has to be sized before ApplyInitialArrangement changes the owners of
		// its tiles.
		this.tiles.Init( this.width, this.height );
		this.background.Set( arenaInfo );
		InitBackgroundPosition();
		
		ApplyInitialArrangement( game );
	}

	private void InitBackgroundPosition()
	{
		// Only x is used: the background is centered between the world x of column 0 and the last
		// column. With mirroring on and width 7, the first is 0 and the second is -6 times the
		// screen adjust, so the center is -3 times it.
		float left = new BoardCoordinate( 0, 0 ).ToWorld().x;
		float right = new BoardCoordinate( this.width - 1, this.height - 1 ).ToWorld().x;
		
		float backgroundX = ( left + right ) * 0.5f;
		Vector3 position = background.transform.position;
		position.x = backgroundX;
		background.transform.position = position;
	}
	
	/// <summary>
	/// Marks every non-neutral starting tile with its owner, with no animation delay, and stores
	/// the reserved block colors that DrawColor reads later.
	/// </summary>
	private void ApplyInitialArrangement( GameMode game )
	{
		InitialTiles initials = game.GetInitialTiles( this.width, this.height );
		var tileItor = initials.Get( SingletonWithoutMono< DuelManager >.Instance.GetPlayersInfo() );
		
		foreach( var tileInfo in tileItor )
		{
			this.tiles[ tileInfo.position ].ChangeOwner( tileInfo.owner, 0, this, true );
		}
		
		this.reservedBlocks = game.GetInitialBlocks( width );
	}

	public void SetHighlight( Highlighter.Event evt, BoardCoordinate position, bool enable, params object[] param )
	{
		// Highlight requests for a position with no tile are ignored.
		Tile tile = tiles[ position ];
		if ( tile == null ) return;
		
		tile.Highlight( evt, enable, param );
	}
	
	public void SetHighlight( Highlighter.Event evt, BoardCoordinate position, float startAt, float untilAt )
	{
		Tile tile = tiles[ position ];
		if ( tile == null ) return;
		
		tile.HighlightDuring( evt, startAt, untilAt );
	}

	public void ClearAllHighlights()
	{
		foreach ( Tile tile in this.tiles )
		{
			tile.DisableAllHighlighters();
		}
	}
	
	int BoardLookup.width { get { return this.width; } }
	
	int BoardLookup.height { get { return this.height; } }
	
	public bool IsIn( BoardCoordinate p )
	{
		return 0 <= p.x && p.x < this.width &&
			0 <= p.y && p.y < this.height;
	}
	
	/// <summary>
	/// Out-of-bounds positions give null before the tile container is touched.
	/// </summary>
	public TileLookup this[ BoardCoordinate p ]
	{
		get 
		{
			if ( !IsIn( p ) ) return null;
			return tiles[ p ];
		}
	}

	public TileLookup this[ int x, int y ]
	{
		get
		{
			return this[ new BoardCoordinate( x, y ) ];
		}
	}
	
	public BlockLookup GetBlock( int x, int y )
	{
		return GetBlock( new BoardCoordinate( x, y ) );
	}
	
	/// <summary>
	/// Null when there is no tile at p, or when the tile holds no block.
	/// </summary>
	public BlockLookup GetBlock( BoardCoordinate p )
	{
		Tile tile = tiles[ p ];
		if ( tile == null ) return null;
		
		return tile.block;
	}

	public IEnumerator< TileLookup > GetEnumerator()
	{
		foreach ( Tile tile in this.tiles )
		{
			yield return tile;
		}
	}

	
	/// <summary>
	/// Draws the grid as text with the top row first, so the layout matches the board on screen.
	/// </summary>
	private void DebugRender()
	{
		for ( int y = height - 1; 0 <= y; y-- )
		{
			GUILayout.BeginHorizontal();
			
			for ( int x = 0; x < width; x++ )
			{
				GUILayout.Label( this.tiles[ x, y ].isEmpty ? 
					"  " :
					this.tiles[ x, y ].block.color.ToString() );
			}
			
			GUILayout.EndHorizontal();
		}
	}
	
	/// <summary>
	/// Nothing happens unless both positions have tiles.
	/// </summary>
	public void SwapBlocks( BoardCoordinate a, BoardCoordinate b, 
		 float animDuration, float delay )
	{
		Tile tileA = tiles[ a ];
		if ( tileA == null ) return;
		
		Tile tileB = tiles[ b ];
		if ( tileB == null ) return;
		
		tileA.SwapBlocks( tileB, animDuration, delay );
	}
	
	/// <summary>
	/// The block is read before DestroyBlockInternal runs, because that call may clear the tile;
	/// the effect and the sound then use this reference. Area damage adds GetDestroyDelay only to
	/// the removal timing, not to the effect or the sound: with releaseDelay 0.5 and a normal
	/// block, removal is scheduled at 0.6 while the explosion spawns at 0.5.
	/// </summary>
	public void DestroyBlock( Tile.Owner tileOwner, 
		BoardCoordinate p, DamageType damageType, float releaseDelay )
	{
		BlockLookup block = GetBlock( p );
		
		float destroyDelay = GetDestroyDelay( damageType, 
			block );
			
		DestroyBlockInternal( p, damageType,
			tileOwner, releaseDelay + destroyDelay );

		Action< BoardCoordinate, BlockLookup, float, Tile.Owner > effect 
			= GetEffectFunction( damageType );
			
		if ( effect != null )
		{
			effect( p, block, releaseDelay, tileOwner );
		}
		
		PlayDestroySound( block, releaseDelay );
	}
	
	/// <summary>
	/// Extra delay applies only to area damage on an existing block: 0.25 for special blocks and
	/// 0.1 for others.
	/// </summary>
	private float GetDestroyDelay( DamageType damageType, BlockLookup block )
	{
		if ( block == null ) return 0;
		if ( damageType != DamageType.AreaOfEffect ) return 0;

		if ( Block.IsSpecialBlock( block.type ) )
		{
			return 0.25f;
		}
		else
		{
			return 0.1f;
		}
	}
	
	/// <summary>
	/// Merge, Remove and any other type get null, so DestroyBlock spawns no effect for them.
	/// </summary>
	private Action< BoardCoordinate, BlockLookup, float, Tile.Owner > GetEffectFunction( DamageType damageType )
	{
		switch( damageType )
		{
		case DamageType.Normal: 
		case DamageType.Adjacent:
		case DamageType.ChangeAndDeleteColor:
			return SpawnDefaultDestroy;
		
		case DamageType.AreaOfEffect:
			return SpawnExplosion;
		
		case DamageType.Merge: case DamageType.Remove:
		default:
			return null;
		}
	}

	private static void SpawnDefaultDestroy( BoardCoordinate p, BlockLookup block, float releaseDelay, Tile.Owner owner = Tile.Owner.Neutral )
	{
		// A block with durability above zero survived the hit, so it gets no destroy effect; an
		// empty tile gets none either.
		bool effectNeeded = block != null && !( 0 < block.durability );
		if ( !effectNeeded ) return;

		var spawner = SingletonWithoutMono<DestroyEffectSpawner>.Instance;
		spawner.SpawnDefault( p, block.color, block.type, releaseDelay );
	}
	
	/// <summary>
	/// Handles area damage. An empty tile still shows the explosion, a surviving block shows
	/// nothing, and an obstacle plays its block animation and then the default destroy effect after
	/// the delay that animation returns.
	/// </summary>
	private void SpawnExplosion( BoardCoordinate p, BlockLookup block, float releaseDelay, Tile.Owner owner )
	{
		if ( block == null )
		{
			SingletonWithoutMono<DestroyEffectSpawner>.Instance.SpawnExplosion( p, releaseDelay, owner );
			return;
		}

		if ( 0 < block.durability ) return;

		if ( Block.IsObstacle( block.type ) )
		{
			float delay = SingletonWithoutMono< DestroyEffectSpawner >.Instance.SpawnExplosionBlockAnim( p, block.color, block.type, releaseDelay );
			SingletonWithoutMono< DestroyEffectSpawner >.Instance.SpawnDefault( p, block.color, block.type, releaseDelay + delay );
			return;
		}

		SingletonWithoutMono< DestroyEffectSpawner >.Instance.SpawnExplosion( p, releaseDelay, owner );

		// Non-normal blocks also play the surprise animation and show the default destroy effect
		// 0.25 after the explosion.
		if ( block.type != Block.Type.NORMAL )
		{
			StartCoroutine( SetSurprise( block, releaseDelay ) );
			SingletonWithoutMono< DestroyEffectSpawner >.Instance.SpawnDefault( p, block.color, block.type, releaseDelay + 0.25f );
		}
	}

	/// <summary>
	/// Waits releaseDelay, then sets the surprise flag on every Animator under the block.
	/// </summary>
	public IEnumerator SetSurprise( BlockLookup block, float releaseDelay )
	{
		yield return new WaitForSeconds( releaseDelay );

		foreach( var anim in ( block as Block ).GetComponentsInChildren<Animator>() )
		{
			anim.SetBool( "IsSurprise", true );
		}

		yield return null;
	}

	/// <summary>
	/// Only liquorice and cookie blocks play a sound here.
	/// </summary>
	private static void PlayDestroySound( BlockLookup block, float releaseDelay )
	{
		if ( block == null ) return;

		switch( block.type )
		{
		case Block.Type.LIQUORICE:
		case Block.Type.COOKIE:
			InGameSoundEffect.Destroy( block.type, false, releaseDelay );
			break;
		}
	}
	
	/// <summary>
	/// The tile's owner may change even when the tile has no block. Remove damage skips the hit and
	/// the special effect, so the block is cleared whatever its durability. Otherwise one point of
	/// damage is applied, and a block that still has durability stays in place and is returned.
	/// </summary>
	private Block DestroyBlockInternal( BoardCoordinate p, DamageType damageType,
		Tile.Owner tileOwner, float releaseDelay )
	{
		Tile tile = tiles[ p ];
		if ( tile == null ) return null;
		
		ChangeTileOwner( tile, tileOwner, releaseDelay );
		
		Block block = tile.GetBlock();
		if ( block == null ) return null;
		
		if ( damageType != DamageType.Remove )
		{
			block.DestroyBlock( 1, damageType, releaseDelay );
			if ( 0 < block.durability ) return block;
			
			ActivateSpecialBlockEffect( tile, releaseDelay, damageType );
		}
		
		// The tile is cleared at once so it can take a new block, but returning the object to the
		// pool waits releaseDelay so the destroy animation can finish.
		tile.PutBlock( null );
		this.Invoke( () => { ObjectPoolManager.PoolObject( block.gameObject ); }, releaseDelay );
		
		return block;
	}

	private void ChangeTileOwner( Tile tile, Tile.Owner tileOwner, 
		float animStartDelay )
	{
		// Neutral means "leave ownership alone", and protected tiles always keep their owner.
		if ( tileOwner == Tile.Owner.Neutral ) return;
		if( tile.isProtected ) return;
		
		tile.ChangeOwner( tileOwner, animStartDelay, this, false );
	}

	public int DrawRandomColor( params int[] excludeColors )
	{
		return this.factory.GetRandomColor( excludeColors );
	}
	
	/// <summary>
	/// A reserved value equal to InitialBlocks.randomColor means that column has no fixed color and
	/// falls back to a random draw.
	/// </summary>
	private int DrawColor( int columnIndex )
	{
		if ( reservedBlocks == null )
			return DrawRandomColor();
		
		int drawnColor = reservedBlocks.Get( columnIndex );
		if ( drawnColor == InitialBlocks.randomColor )
			return DrawRandomColor();
		
		return drawnColor;
	}

	/// <summary>
	/// Refill blocks take their color from the column's reserved plan and are always normal with
	/// durability 1. The offset shifts only where the block is placed at first, not the tile it
	/// belongs to.
	/// </summary>
	public void SpawnRandomBlock( BoardCoordinate position, BoardCoordinate offset )
	{
		int color = DrawColor( position.x );
		SpawnBlockInternal( Tile.Owner.Neutral, position, offset, 
			color, Block.Type.NORMAL, 0, 1 );
	}

	public TileLookup SpawnBlock( Tile.Owner tileOwner, BoardCoordinate position, 
		int color, Block.Type type, float spawnDelay )
	{
		 return SpawnBlockInternal( tileOwner, position, BoardCoordinate.zero,
		 	color, type, spawnDelay, 1 );
	}
	
	public TileLookup SpawnBlock( Tile.Owner tileOwner, BoardCoordinate position,
		int color, Block.Type type, float spawnDelay, int durability )
	{
		 return SpawnBlockInternal( tileOwner, position, BoardCoordinate.zero,
		 	color, type, spawnDelay, durability );
	}

	private TileLookup SpawnBlockInternal( Tile.Owner tileOwner, BoardCoordinate position,
		BoardCoordinate offset, int color, Block.Type type, float spawnDelay, int durability )
	{
		Tile target = tiles[ position ];
		if ( target == null ) return null;

		// An unwrapped block stops the spawn, and null is returned instead of the tile.
		if ( target.block != null && target.block.type == Block.Type.UNWRAPPED )
		{
			return null;
		}

		// The old block is removed with the spawn delay as its release delay, so it is pooled at
		// the moment the new one appears.
		if ( !target.isEmpty )
		{
			DestroyBlockInternal( position, DamageType.Remove,
				tileOwner, spawnDelay );
		}
		
		// The block is placed at position plus offset, but it is put into the tile at position.
		Block newBlock = GenerateBlock( position + offset, 
			color, type, durability );
		
		target.PutBlock( newBlock );
		
		if ( 0 < spawnDelay ) AddSpawnDelay( newBlock, spawnDelay );
		
		return target;
	}
	
	private Block GenerateBlock( BoardCoordinate position, int color, 
		Block.Type type, int durability )
	{
		Block block = this.factory.Generate( color, type );
		block.Reset( this.blockContainer, position, durability );
		
		return block;
	}

	/// <summary>
	/// Hides the block, then shows it after spawnDelay only if it is still on a tile, so a block
	/// cleared during the wait stays hidden.
	/// </summary>
	private void AddSpawnDelay( Block newBlock, float spawnDelay )
	{
		newBlock.gameObject.SetActive( false );
		Action activeSelf = () => {
			if ( newBlock.tile != null ) 
				newBlock.gameObject.SetActive( true );
		};
		this.Invoke( activeSelf, spawnDelay );
	}

	public void ActivateSpecialBlockEffect( Tile tile, float animStartDelay, DamageType damageType )
	{
		if ( tile.block == null ) return;
		
		// Follow-up effects land 0.3 after the animation start delay.
		ScheduledTime impactTime = ScheduledTime.After( animStartDelay + 0.3f );
		
		BoardCoordinate p = tile.position;
		BlockLookup block = tile.block;
		Tile.Owner owner = BasicMatch.EstimateTileOwner( tile.owner );

		switch( block.type )
		{
		case Block.Type.STRIPE_V:
			{
				// Color-change-and-delete damage does not let the line clear trigger generators;
				// the wrapped case below uses the same rule.
				bool triggerGenerator = ( damageType != DamageType.ChangeAndDeleteColor );
				PassiveSingleton< OperationRequester >.Instance.Push( DeleteLines.ByDefaultBlock( owner, DeleteLines.Direction.Vertical, 
					p, impactTime, triggerGenerator ) );
				break;
			}
			
		case Block.Type.STRIPE_H:
			{
				bool triggerGenerator = ( damageType != DamageType.ChangeAndDeleteColor );
				PassiveSingleton< OperationRequester >.Instance.Push( DeleteLines.ByDefaultBlock( owner, DeleteLines.Direction.Horizontal, 
					p, impactTime, triggerGenerator ) );
				break;
			}
			
		case Block.Type.WRAPPED:
			{
				bool triggerGenerator = ( damageType != DamageType.ChangeAndDeleteColor );
				PassiveSingleton< OperationRequester >.Instance.Push( DeleteAround.ByDefaultBlock( owner, 
					p, block.color, impactTime, triggerGenerator ) );
				break;
			}
			
		case Block.Type.MIRROR_BALL:
			{
				// The mirror ball clears a randomly drawn color, not its own.
				int color = DrawRandomColor();
				PassiveSingleton< OperationRequester >.Instance.Push( new DeleteAColor( tile.position,
					owner, color, impactTime ) );
				break;
			}
			
		case Block.Type.PAINT_BALL:
			{
				// The paint ball's own color is excluded, so blocks are always repainted to a
				// different color.
				int newColor = DrawRandomColor( block.color );
				PassiveSingleton< OperationRequester >.Instance.Push( new PaintBlocks( tile.position,
					owner, newColor, block.color, impactTime ) );
				break;
			}
			
		case Block.Type.FISH:
			{
				PassiveSingleton< OperationRequester >.Instance.Push( FireProjectile.NormalBees( tile.position,
					block.color,
					owner, 1, impactTime ) );
				break;
			}
		}
	}
}
