/*
 * Sets up the arena backdrop and the two players' statues, and switches the top image and statue
 * tint as the turn changes. Set loads the back, bottom and both top sprites from asset bundles,
 * creates a statue for each side whose name is not empty, and shows the first player's top image.
 * OnTurnChange then shows the current side's top image, lights that side's statue and greys the
 * other side's statue. The first OnTurnChange after Set skips the statue's turn trigger and only
 * sets the tint; later calls fire it.
 */
using UnityEngine;

public class BoardBackground : MonoBehaviour
{
	public PresentSprite top;
	public PresentSprite back;
	public PresentSprite bottom;
	public Transform statue;

	private Sprite topImage1p;
	private Sprite topImage2p;
	private GameObject statue1p;
	private GameObject statue2p;
	private Animator statue1pAnim;
	private Animator statue2pAnim;
	private SpriteRenderer statue1pRenderer;
	private SpriteRenderer statue2pRenderer;

	/// <summary>
	/// Cleared by Set and raised by the first OnTurnChange, so a statue's turn animation never
	/// fires on the first turn.
	/// </summary>
	private bool isInit;

	public void Set( StaticData.ArenaInfo info )
	{
		isInit = false;

		Sprite backSprite = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<Sprite>( info.back, false, new string[] { ".png" } );
		Sprite bottomSprite = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<Sprite>( info.bottom, false, new string[] { ".png" } );
		
		topImage1p = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<Sprite>( info.top1p, false, new string[] { ".png" } );
		topImage2p = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<Sprite>( info.top2p, false, new string[] { ".png" } );

		// An empty name means this side has no statue; OnTurnChange checks for null before using
		// it.
		if( info.statue1p.Equals( string.Empty ) )
		{
			statue1p = null;
		}
		else
		{
			statue1p = GameObject.Instantiate( SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>( info.statue1p, false, new string[] { ".prefab" } ) );
			statue1p.transform.parent = statue;
			// The two statues sit mirrored about the statue parent, at -3.27 and 3.27 on local x.
			statue1p.transform.localPosition = new Vector3( -3.27f, 0, 0 );
			statue1pAnim = statue1p.GetComponent<Animator>();
			statue1pRenderer = statue1p.GetComponent<SpriteRenderer>();
		}

		if( info.statue2p.Equals( string.Empty ) )
		{
			statue2p = null;
		}
		else
		{
			statue2p = GameObject.Instantiate( SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<GameObject>( info.statue2p, false, new string[] { ".prefab" } ) );
			statue2p.transform.parent = statue;
			statue2p.transform.localPosition = new Vector3( 3.27f, 0, 0 );
			statue2pAnim = statue2p.GetComponent<Animator>();
			statue2pRenderer = statue2p.GetComponent<SpriteRenderer>();
		}

		// The top image always starts on the first player's sprite; the second is shown only by
		// OnTurnChange.
		back.Invoke( backSprite );
		bottom.Invoke( bottomSprite );
		top.Invoke( topImage1p );
	}

	public void OnTurnChange( bool toOpponentTurn )
	{
		if ( toOpponentTurn )
		{
			top.Invoke( topImage2p );
			if( statue2p != null )
			{
				if( isInit )
				{
					statue2pAnim.SetTrigger( "OnTurn" );
				}

				// The other side's statue is optional, so it is greyed only when it exists.
				// The other branch does the same for the 2p statue.
				statue2pRenderer.color = Color.white;
				if( statue1p != null ) statue1pRenderer.color = Color.gray;
			}
		}
		else
		{
			top.Invoke( topImage1p );
			if( statue1p != null )
			{
				if( isInit )
				{
					statue1pAnim.SetTrigger( "OnTurn" );
				}

				statue1pRenderer.color = Color.white;
				if( statue2p != null ) statue2pRenderer.color = Color.gray;
			}
		}

		if( isInit == false )
		{
			isInit = true;
		}
	}
}
