/*
 * Builds a fingerprint of the board and the players' scores. Each row is written as text from the
 * top row down, then each player's score in DuelManager's player order; the UTF-8 bytes are hashed
 * with MD5 and encoded as URL-safe base64.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using System.Collections.Generic;

public class BoardHasher
{
	private MD5 hasher;
	
	public BoardHasher()
	{
		this.hasher = MD5.Create();
	}
	
	public string CalculateHash( BoardLookup board, Scores score )
	{
		StringBuilder builder = new StringBuilder();
		
		SerializeBoard( builder, board );
		SerializeScore( builder, score );
			
		string subject = builder.ToString();
		
		return ComputeMD5( subject );
	}
	
	private static void SerializeBoard( StringBuilder builder, BoardLookup board )
	{
		for ( int i = board.height - 1; 0 <= i; i-- )
		{
			for ( int j = 0; j < board.width; j++ )
			{
				BlockLookup block = board[ j, i ].block;
				if ( block == null )
				{
					// Three spaces mark an empty cell; a filled cell writes its color, its numeric
					// type and one space.
					builder.Append( "   " );
				}
				else
				{
					builder.Append( block.color );
					builder.Append( ( int )block.type );
					builder.Append( ' ' );
				}
			}
			
			builder.Append( '\n' );
		}
	}
	
	private static void SerializeScore( StringBuilder builder, Scores scores )
	{
		IList< DuelPlayerInfo > playersInfo = SingletonWithoutMono< DuelManager >.Instance.GetPlayersInfo();
		foreach ( DuelPlayerInfo info in playersInfo )
		{
			builder.Append( scores[ info.affiliation ] );
		}
	}
	
	private string ComputeMD5( string subject )
	{
		byte[] bytes = Encoding.UTF8.GetBytes( subject );
		byte[] hashed = hasher.ComputeHash( bytes );
		
		return UrlSafeBase64String( hashed );
	}
	
	/// <summary>
	/// Swaps '+' and '/' for '-' and '_' and drops the '=' padding. A 16-byte MD5 digest gives 24
	/// base64 characters, which become 22.
	/// </summary>
	private static string UrlSafeBase64String( byte[] bytes )
	{
		string basic = Convert.ToBase64String( bytes );
		
		return basic.TrimEnd( '=' ).Replace( '+', '-' ).Replace( '/', '_' );
	}
}
