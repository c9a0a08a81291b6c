// Unity 引擎的替身（stand-in）：瓦片地图，只有脚本调用到的成员。
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase
    {
        public string name;
    }

    public class Tile : TileBase
    {
    }

    // 格子边长为 1，格子坐标相对于瓦片地图的位置
    public class Tilemap : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        private Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                tiles.Remove(position);
            }
            else
            {
                tiles[position] = tile;
            }
        }

        // 没有瓦片处为 null
        public TileBase GetTile(Vector3Int position)
        {
            return tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }

        public Vector3Int WorldToCell(Vector3 position)
        {
            Vector3 origin = transform.position;
            // Unlike Unity, the transform's scale is ignored here.
            return new Vector3Int((int)Math.Floor(position.x - origin.x), (int)Math.Floor(position.y - origin.y), (int)Math.Floor(position.z - origin.z));
        }
    }
}
