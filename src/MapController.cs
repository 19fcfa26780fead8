using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map of blocks: a block at column x and row y lies at world position (x, -y); row 0 is the
/// top layer under the surface.
/// </summary>
public class MapController : Singleton<MapController>
{
    public const int MAP_WIDTH = 12;
    public const int MAP_HEIGTH = 40;

    public GameObject BombExplode;
    public Collider2D topCollider;

    private static readonly Dictionary<KeyValuePair<int, int>, BlockController> blocks = new Dictionary<KeyValuePair<int, int>, BlockController>();

    public static KeyValuePair<int, int> Cell(Vector3 position)
    {
        return new KeyValuePair<int, int>(Mathf.RoundToInt(position.x), Mathf.RoundToInt(-position.y));
    }

    public static void Register(BlockController block)
    {
        blocks[Cell(block.transform.position)] = block;
    }

    public static void Unregister(BlockController block)
    {
        var cell = Cell(block.transform.position);
        BlockController registered;
        if (blocks.TryGetValue(cell, out registered) && registered == block)
        {
            blocks.Remove(cell);
        }
    }

    public static BlockController getBC(int x, int y)
    {
        BlockController block;
        return blocks.TryGetValue(new KeyValuePair<int, int>(x, y), out block) ? block : null;
    }

    public void ExplodeZone(int size, Vector3 pos)
    {
        ExplodeZone(size, pos, true, true, Vector3.one);
    }

    /// <summary>
    /// Destroys the filled blocks up to size cells around pos; freeItems lets the items inside
    /// them out, otherwise they are destroyed too.
    /// </summary>
    public void ExplodeZone(int size, Vector3 pos, bool showEffect, bool freeItems, Vector3 scale)
    {
        var center = Cell(pos);
        for (int x = center.Key - size; x <= center.Key + size; x++)
        {
            for (int y = center.Value - size; y <= center.Value + size; y++)
            {
                var block = getBC(x, y) as FilledBlockController;
                if (block != null)
                {
                    block.Explode(freeItems);
                }
            }
        }
        if (showEffect)
        {
            var effect = Instantiate(BombExplode, pos, BombExplode.transform.rotation);
            effect.transform.localScale = scale;
        }
        Debug.Log("Explosion at " + pos);
    }

    public bool IsTopCollider(Collider2D other)
    {
        return other == topCollider;
    }

    public bool DogInExplodeZone(int size, Vector3 pos)
    {
        var dog = Cell(DogBehaviour.instance.transform.position);
        var center = Cell(pos);
        return Mathf.Abs(dog.Key - center.Key) <= size && Mathf.Abs(dog.Value - center.Value) <= size;
    }
}
