/*
 * Runs initMineMap(6, 12) twenty times on one BackTileManager and checks each board: exactly
 * twelve -1 entries, and every other entry equal to the -1s among its up to eight neighbours, with
 * mineBoard read row by row as y * 6 + x.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// 引擎替身的状态是静态的：测试逐个运行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoardTests
{
    // 地雷数恰为所求，其余格子是周围（至多八格，含边与角）的地雷数
    [Fact]
    public void initMineMapCountsNeighbours()
    {
        Engine.clear();
        BackTileManager btm = new GameObject("BackTile").AddComponent<BackTileManager>();
        for (int round = 0; round < 20; round++)
        {
            btm.initMineMap(6, 12);
            Assert.Equal(12, btm.mineBoard.Count(n => n == -1));
            for (int i = 0; i < 36; i++)
            {
                int mines = 0;
                // i = 7 gives x 1, y 1, so the window spans x and y 0–2; the bounds check trims it
                // at the edges.
                for (int y = i / 6 - 1; y <= i / 6 + 1; y++)
                {
                    for (int x = i % 6 - 1; x <= i % 6 + 1; x++)
                    {
                        if (x >= 0 && x < 6 && y >= 0 && y < 6 && btm.mineBoard[y * 6 + x] == -1)
                        {
                            mines++;
                        }
                    }
                }
                Assert.Equal(btm.mineBoard[i] == -1 ? -1 : mines, btm.mineBoard[i]);
            }
        }
    }
}
