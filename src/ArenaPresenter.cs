/*
 * Shows an arena's thumbnail and optional title, taking pooled objects from ObjectPoolManager. Set
 * releases the objects held for the previous arena, spawns new ones and remembers the id. The
 * thumbnail sprites are then tinted gray for arenas that are not active. Release puts the scale
 * back to one before pooling, because Spawn changes it.
 */
using UnityEngine;

public class ArenaPresenter : MonoBehaviour
{
	public enum Title
	{
		None,
		Simple,
		Ribbon
	}
	
	public PresentIntValue presentArenaIndex;
	public UIButtonScale arenaBtn;
	public Title titleType = Title.Simple;
	public float scale = 1;
	public Transform ThumbRoot;
	public UILocalize simpleTitle;
	/// <summary>
	/// Starts at 0, so a first Set with id 0 also returns early.
	/// </summary>
	int currentId;
	GameObject thumb, title;
	
	public void Set (int arenaId)
	{
		// The same id again does nothing, which avoids respawning pooled objects.
		if (arenaId == currentId) {
			return;
		}
		// Release skips null, so the title is released safely when Ribbon was not used.
		if(thumb!=null) {
			Release (ref thumb);
			Release (ref title);
		}
	
		var arena = StaticData.ArenaArchive.Get (arenaId);
			thumb = Spawn (arena.thumb, ThumbRoot);
		
		if(arenaBtn!=null) {
			arenaBtn.tweenTarget = thumb.transform;
		}
		
		// None spawns no title. Simple only sets a localization key, for example id 3 gives
		// "ARENA_3_TITLE".
		switch(titleType) {
		case Title.Ribbon:
			
			title = Spawn(arena.ribbonTitle, false);
			break;
		case Title.Simple:
			if(simpleTitle != null){
				simpleTitle.SetKey("ARENA_"+arenaId+"_TITLE");
			}
			break;
		}
		currentId = arenaId;
		presentArenaIndex.Invoke (StaticData.ArenaArchive.GetIndex(arenaId));
		this.gameObject.SetActive(true);
		this.SpriteActivate();
	}
	
	/// <summary>
	/// Spawns under this transform. With isUseLocalPos the prefab's own local position is
	/// multiplied by scale; otherwise Init places it. Both ways set localScale to scale.
	/// </summary>
	GameObject Spawn (string assetPath, bool isUseLocalPos = false)
	{
		var obj = ObjectPoolManager.GetObject(assetPath);
		
		if (isUseLocalPos)
		{
			var t = obj.transform;
			// A position of (10,20,0) with scale 0.5 becomes (5,10,0).
			var realLocalPosition = new Vector3(t.localPosition.x * scale, t.localPosition.y* scale, t.localPosition.z* scale);
			t.parent = this.transform;
			t.localPosition = realLocalPosition;
		}
		else
		{
			obj.transform.Init (this.transform);
		}


		obj.transform.localScale = Vector3.one * scale;



		return obj;
	}
	
	/// <summary>
	/// Like the other overload, but parents to the given transform and always keeps the scaled
	/// prefab position.
	/// </summary>
	GameObject Spawn (string assetPath, Transform parent)
	{
		var obj = ObjectPoolManager.GetObject(assetPath);
		var t = obj.transform;
		var realLocalPosition = new Vector3(t.localPosition.x * scale, t.localPosition.y* scale, t.localPosition.z* scale);		
		t.parent = parent;
		t.localPosition = realLocalPosition;				
		t.localScale = Vector3.one * scale;
		return obj;
	}
	
	/// <summary>
	/// Takes the field by ref so the caller's reference is cleared after pooling.
	/// </summary>
	static void Release(ref GameObject asset)
	{
		if( asset == null ) 
			return;
		asset.transform.localScale = Vector3.one;
		ObjectPoolManager.PoolObject (asset);
		asset = null;
	}

	/// <summary>
	/// White when the arena is active and gray when not. Only sprites under ThumbRoot are tinted.
	/// </summary>
	void SpriteActivate ()
	{
		var color = StaticData.ArenaArchive.IsExistActivateArena (currentId) ? Color.white : Color.gray;
		
		var sprites = ThumbRoot.gameObject.GetComponentsInChildren<UI2DSprite> ();
		
		foreach (var sprite in sprites) {
			sprite.color = color;
		}
	}
}
