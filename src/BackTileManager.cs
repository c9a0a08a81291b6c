/*
 * Builds and draws the hidden layer of a square minefield. initMineMap fills mineBoard row by row
 * with sideLength*sideLength cells, drops mines in as -1, then counts neighbouring mines into the
 * other cells. initSetMineMap then erases the square drawn last time and paints each cell with
 * boomTile or backElement[count]. initMineMap must run first with the same side length, because
 * drawing reads mineBoard by index row*side+column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class BackTileManager : MonoBehaviour
{
    /// <summary>
    /// Flat board with index = row * side + column, where -1 is a mine and 0..8 is the number of
    /// adjacent mines.
    /// </summary>
    public List<int> mineBoard = new List<int>(); //地雷分布表
    public List<Vector3Int> mineBoardCell = new List<Vector3Int>(); // 地雷分布表结构
    public Tile[] backElement = new Tile[9]; //背景图层砖块先后

    public Tile boomTile; // 地雷瓦片
    public Tilemap backTiles; // 背景武器瓦片地图

    /// <summary>
    /// Side of the square drawn last time, kept so the next draw erases exactly that area before
    /// the side changes.
    /// </summary>
    private int bsideLength; // 边长，决定初始化生成地雷区域的大小

    // 初始化方法 -- 开始 //
    private void Start()
    {
        backTiles = GetComponent<Tilemap>(); //获取Tilemap组件
    }

    // 建立地雷分布数组
    public void initMineMap(int sideLength, int mineNumber)
    {
        mineBoard.Clear(); // 清除列表

        // 先写地板砖的层数给地雷区域
        for (int index = 0; index < sideLength * sideLength; index++)
        {
            mineBoard.Add(0);
        }

        // 将地雷随机摆放到地板砖层数中 //
        while (mineNumber > 0)
        {
            // Random picks repeat until mineNumber distinct cells hold a mine, so mineNumber must
            // not exceed the cell count or the loop cannot finish; zero or negative places none.
            int randomIndex = Random.Range(0, mineBoard.Count);

            if (mineBoard[randomIndex] != -1)
            {
                mineBoard[randomIndex] = -1;
                mineNumber--;
            }
        }
        // END //
    
        // 写9宫格中砖块的层数 //
        for (int i = 0; i < sideLength * sideLength; i++)
        {
            // Each mine adds one to every neighbour that is not itself a mine. The tests i >
            // side-1 (not top row), i % side != 0 (not first column), (i+1) % side != 0 (not last
            // column) and i < side*side-side (not last row) keep indexes on the board and stop
            // them wrapping across rows. With side 9, i=9 is column 0 of row 1, so i-side-1 = -1
            // and i-1 = 8 (end of row 0) are both skipped.
            if(mineBoard[i] == -1)
            {
			    if(i >sideLength-1 && i % sideLength != 0 &&mineBoard[i-sideLength-1] != -1) mineBoard[i-sideLength-1]++;
			    if(i > sideLength-1 && mineBoard[i-sideLength] != -1)   mineBoard[i-sideLength  ]++;
			    if(i > sideLength-1 && (i+1) % sideLength != 0 && mineBoard[i-sideLength+1] != -1) mineBoard[i-sideLength+1]++;
			    if(i % sideLength != 0 && mineBoard[i-1] != -1)mineBoard[i-1]++;
			    if((i+1) % sideLength != 0 && mineBoard[i+1] != -1)mineBoard[i+1]++;
			    if(i < sideLength * sideLength - sideLength && i % sideLength != 0 && mineBoard[i+sideLength-1] != -1)mineBoard[i+sideLength-1]++;
			    if(i < sideLength * sideLength - sideLength && mineBoard[i+sideLength] != -1)mineBoard[i+sideLength]++;
			    if(i < sideLength * sideLength - sideLength && (i+1) % sideLength != 0 && mineBoard[i+sideLength+1] != -1)mineBoard[i+sideLength+1]++;
			    
            }
        }// END //
    }

    // 初始化地板砖层数表（下层例子区域的显示）
    public void initSetMineMap(int sideLength)
    {
        Vector3Int cellPosition = new Vector3Int(0, 0, 0); // 地雷Tile的坐标

        //擦除旧Tile
        for (int i = 0; i < bsideLength; i++)
        {
            // Erases with the previous side, so a smaller new board leaves no stale tiles outside
            // its area.
            cellPosition.x = 0;
            for (int j = 0; j < bsideLength; j++)
            {
                backTiles.SetTile(cellPosition, null);
                cellPosition.x++;
            }
            cellPosition.y++;
        }

        bsideLength = sideLength;
        cellPosition = new Vector3Int(0, 0, 0);

        //写入新Tile
        for (int i = 0; i < bsideLength; i++)
        {
            // Row i maps to cell y and column j to cell x, so index i*side+j is drawn at (j, i).
            cellPosition.x = 0;
            for (int j = 0; j < bsideLength; j++)
            {
                if (mineBoard[i * bsideLength + j] == -1)
                {
                    backTiles.SetTile(cellPosition, boomTile);
                }
                else
                {
                    // The neighbour count indexes backElement directly, so that array needs tiles
                    // for counts 0 to 8.
                    backTiles.SetTile(cellPosition, backElement[mineBoard[i * sideLength + j]]);
                }
                cellPosition.x++;
            }
            cellPosition.y++;
        }
    }
}
