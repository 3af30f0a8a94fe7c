/*
 * Integer grid position with vector arithmetic, world conversion and JSON round-tripping. ToWorld
 * and FromWorld share the static mirroredToWorld flag, which flips the x axis. Only ToWorld can
 * apply the screen adjustment, and it scales x only. Equality and hashing compare x and y, and
 * ToString writes the JSON form.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public struct BoardCoordinate
{
	/// <summary>
	/// Static, so changing it affects every conversion in both directions at once.
	/// </summary>
	public static bool mirroredToWorld = true;
	private const float spacing = 1.0f;
	public int x;
	public int y;
	
	public BoardCoordinate( int x, int y )
	{
		this.x = x;
		this.y = y;
	}

	public BoardCoordinate( BoardCoordinate source )
	{
		this.x = source.x;
		this.y = source.y;
	}
	
	public int row { 
		get { return y; } 
		set { y = value; }
	}	

	public int col { 
		get { return x; }
		set { x = value; }
	}

	/// <summary>
	/// With mirroring on, (3, 2) maps to (-3 × s, 2, 0), where s is the screen adjust scale; with
	/// isAdjust false, s is 1.
	/// </summary>
	public UnityEngine.Vector3 ToWorld( bool isAdjust = true )
	{
		int currentX = 0;
		
		if( mirroredToWorld )
		{
			currentX = x * -1;
		}
		else
		{
			currentX = x;
		}

		if( isAdjust )
		{
			return new UnityEngine.Vector3( currentX * ScreenAdjustScale.GetScreenAdjustX(), y, 0.0f ) * spacing;
		}
		else
		{
			return new UnityEngine.Vector3( currentX, y, 0.0f ) * spacing;
		}
	}

	/// <summary>
	/// Rounds to the nearest cell and undoes the mirroring; the screen adjustment is not divided
	/// out.
	/// </summary>
	public static BoardCoordinate FromWorld( UnityEngine.Vector3 worldCoord )
	{
		int x = UnityEngine.Mathf.RoundToInt( worldCoord.x / spacing);
		int y = UnityEngine.Mathf.RoundToInt( worldCoord.y / spacing);

		if( mirroredToWorld )
		{
			x = -x;
		}

		return new BoardCoordinate( x, y );
	}

	/// <summary>
	/// Gives the sign of each component, so (5, -2) becomes (1, -1) and (0, 3) becomes (0, 1).
	/// </summary>
	public BoardCoordinate Normal()
	{
		return new BoardCoordinate( 
			Normalize( this.x ), Normalize( this.y ) );
	}

	/// <summary>
	/// For (3, -4) this is 7, and euclideanDistance is 5.
	/// </summary>
	public int manhattanDistance
	{
		get { return UnityEngine.Mathf.Abs(x) + UnityEngine.Mathf.Abs(y); }
	}
	
	public float euclideanDistance
	{
		get 
		{
			UnityEngine.Vector2 v = new UnityEngine.Vector2( (float)this.x, (float)this.y );
			return v.magnitude;
		}
	}
	
	private static int Normalize( int v )
	{
		if ( v == 0 ) return 0;
		return 0 < v ? 1 : -1;
	}

	public BoardCoordinate Transpose()
	{
		return new BoardCoordinate( this.y, this.x );
	}
	
	public static readonly BoardCoordinate zero = new BoardCoordinate( 0, 0 );
	public static readonly BoardCoordinate up = new BoardCoordinate( 0, 1 );
	public static readonly BoardCoordinate down = new BoardCoordinate( 0, -1 );
	public static readonly BoardCoordinate left = new BoardCoordinate( -1, 0 );
	public static readonly BoardCoordinate right = new BoardCoordinate( 1, 0 );
	
	public static BoardCoordinate operator +( BoardCoordinate left, 
		BoardCoordinate right )
	{
		return new BoardCoordinate() {
			x = left.x + right.x,
			y = left.y + right.y 
		};
	}

	public static BoardCoordinate operator -( BoardCoordinate left,
		BoardCoordinate right )
	{
		// Built from addition and scaling by -1, so (5, 2) - (1, 3) is (4, -1).
		return left + ( right * -1 );
	}
	
	public static BoardCoordinate operator *( BoardCoordinate left, int right )
	{
		return new BoardCoordinate() { 
			x = left.x * right, 
			y = left.y * right 
		};
	}
	
	public static BoardCoordinate operator *( int left, BoardCoordinate right ) 
	{
		return right * left;
	}
	
	public static bool operator == ( BoardCoordinate left, BoardCoordinate right)
	{
		return left.x == right.x && left.y == right.y;
	}
	
	public static bool operator !=( BoardCoordinate left, BoardCoordinate right )
	{
		return !( left == right );
	}

	public override int GetHashCode()
	{
		return x + y;
	}
	
	public override bool Equals( object obj )
	{
		if ( obj.GetType() != typeof( BoardCoordinate ) ) return false;
		return this == ( BoardCoordinate )obj;
	}
	
	/// <summary>
	/// Gives the JSON text from ToJsonObject, for example {"x":3,"y":4}.
	/// </summary>
	public override string ToString()
	{
		return Json.Serialize( ToJsonObject() );
	}
	
	private const string JSON_X = "x";
	private const string JSON_Y = "y";
	
	public Dictionary< string, object > ToJsonObject()
	{
		var json = new Dictionary< string, object >();
		json.Add( JSON_X, this.x );
		json.Add( JSON_Y, this.y );
		
		return json;
	}
	
	/// <summary>
	/// A value that is not a string-to-object dictionary becomes null through the cast, so the
	/// overload below throws ArgumentNullException.
	/// </summary>
	public static BoardCoordinate FromJsonObject( object json )
	{
		return FromJsonObject( json as Dictionary< string, object > );
	}
	
	public static BoardCoordinate FromJsonObject( Dictionary< string, object > json )
	{
		if ( json == null )
			throw new ArgumentNullException( "json" );
			
		int x = json.GetIntValue( JSON_X );
		int y = json.GetIntValue( JSON_Y );
		
		return new BoardCoordinate( x, y );
	}
}
