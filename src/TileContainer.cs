/*
 * Builds the board from asset bundle templates: width×height tiles and tile effects, plus
 * (width+1)×(height+1) corner renderers. Init's order matters, because effects subscribe to the
 * tiles' changeEffect and SetNeighbours needs both tiles and renderers. Each renderer subscribes
 * to up to four surrounding tiles, and cells outside the board come back null from the indexer.
 * Tiles can be enumerated x outer, y inner, and the effect grid is exposed for counting and for
 * checking running effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileContainer : MonoBehaviour, IEnumerable<Tile>
{
    public const float TILE_SIZE = 1f;

    [AssetReference]
    public string tileTemplate;
    [AssetReference]
    public string rendererTemplate;
    [AssetReference]
    public string effectTemplate;

    private Tile[,] tiles;
    private WangTile[,] renderers;
    private TileEffect[,] effects;

    /// <summary>
    /// Out-of-range coordinates return null instead of throwing, e.g. this[-1, 0]; SetNeighbours
    /// relies on this at the border.
    /// </summary>
    public Tile this[int x, int y] {
        get { return x < 0 || x >= tiles.GetLength(0) || y < 0 || y >= tiles.GetLength(1) ? null : tiles[x, y]; }
    }

    public Tile this[BoardCoordinate p] {
        get { return this[p.x, p.y]; }
    }

    public void Init(int width, int height)
    {
        CreateTiles(width, height);
        CreateRenderers(width, height);
        CreateEffects(width, height);
        SetNeighbours(width, height);
    }

    private void CreateTiles(int width, int height)
    {
        var root = UnityExtensions.CreateEmptyChild("Tiles", transform);

        tiles = new Tile[width, height];

        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                var go = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(tileTemplate);
                var tile = go.GetComponent<Tile>();
                tile.gameObject.SetActive(true);
                tile.Init(root.transform, x, y);

                tiles[x, y] = tile;
            }
        }
    }

    private void CreateRenderers(int width, int height)
    {
        var root = UnityExtensions.CreateEmptyChild("Renderers", transform);

        // One more column and row than tiles because renderers sit on tile corners, so a 3×2 board
        // gets 4×3 renderers.
        renderers = new WangTile[width +1, height +1];

        for (int x = 0; x <= width; x++) {
            for (int y = 0; y <= height; y++) {
                var go = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(rendererTemplate);
                var wangTile = go.GetComponent<WangTile>();
                var transform = wangTile.transform;

                transform.parent = root.transform;
                // Shifts each renderer half a step toward (-1, -1), placing renderer (x, y) at the
                // corner shared by tiles (x-1, y-1) through (x, y).
                transform.position = new BoardCoordinate(x, y).ToWorld(true) + new BoardCoordinate(-1, -1).ToWorld(true) * 0.5f;
                transform.rotation = Quaternion.identity;
                transform.localScale = Vector3.one;

                renderers[x, y] = wangTile;
            }
        }
    }

    private void CreateEffects(int width, int height)
    {
        var root = UnityExtensions.CreateEmptyChild("Effects", transform);

        effects = new TileEffect[width, height];

        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                var go = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleDataAsGameObject(effectTemplate);
                var tileEffect = go.GetComponent<TileEffect>();
                tileEffect.Init(root.transform, x, y);

                effects[x, y] = tileEffect;
                // Routes each tile's ownership change to the effect in the same cell.
                tiles[x, y].changeEffect += effects[x, y].ChangeBlockEffect;
            }
        }
    }

    private void SetNeighbours(int width, int height)
    {
        // Corner (0, 0) finds only tile (0, 0); the other three lookups are out of range and give
        // null, which WangTile ignores.
        for (int x = 0; x <= width; x++) {
            for (int y = 0; y <= height; y++) {
                Tile upRight = this[x - 1, y];
                Tile rightDown = this[x - 1, y - 1];
                Tile downLeft = this[x, y - 1];
                Tile leftUp = this[x, y];

                renderers[x, y].InitAsCorner(leftUp, downLeft, rightDown, upRight);
            }
        }
    }

    private static void AttachCollider(GameObject tile)
    {
        var collider = tile.GetComponent<BoxCollider>();

        if (collider == null) {
            collider = tile.AddComponent<BoxCollider>();
        }

        collider.size = Vector3.one * TILE_SIZE;
        collider.center = Vector3.forward * 0.5f; 
    }

    #region IEnumerable<Tile>
    public IEnumerator<Tile> GetEnumerator()
    {
        // Iterates x outer, y inner; the non-generic enumerator below walks the 2D array in the
        // same order, last index fastest.
        var list = tiles;
        var xCount = list.GetLength(0);
        var yCount = list.GetLength(1);

        for (int x = 0; x < xCount; x++) {
            for (int y = 0; y < yCount; y++) {
                var tile = list[x, y];
                yield return tile;
            }
        }
    }
    #endregion

    #region IEnumerable explicit implementation

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return tiles.GetEnumerator();
    }

    #endregion

    #region Get Tile's Effect for ChainReaction
    /// <summary>
    /// Returns the live array, so callers such as TileCounter read the current owners.
    /// </summary>
    public TileEffect[,] GetTileEffect()
    {
        return effects;
    }

    /// <summary>
    /// True as soon as any effect object is active, meaning an ownership flight has not finished
    /// yet.
    /// </summary>
    public bool TileEffectActivate()
    {
        TileEffect tile;
        bool activate = false;

        var list = effects;
        var xCount = list.GetLength(0);
        var yCount = list.GetLength(1);

        for (int x = 0; x < xCount; x++) {
            for (int y = 0; y < yCount; y++) {
                tile = list[x, y];

                if (tile.isActivate) {
                    activate = true;
                    break;
                }
            }
        }

        return activate;
    }
    #endregion
}
