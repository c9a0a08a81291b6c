/*
 * Runs the cover layer over the minefield and turns clicks into moves. Each frame, a left click on
 * a board cell either uncovers it (clickMode 0) or toggles a flag or question mark (other modes),
 * and it also starts the timer. Uncovering compares the cover tile with coverElement and the
 * hidden tile with BackTileManager's tiles, and floodFill spreads it through empty areas.
 * Afterwards GameManager is asked whether the round is won or lost. A cell counts as open when its
 * front tile is null, and GameManager's win check relies on this.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class FrontTileManager : MonoBehaviour
{
    /// <summary>
    /// Side of the cover square drawn now; it also bounds which clicks are accepted.
    /// </summary>
    public int fsideLength; // 边长，决定初始化生成地雷区域的大小

    // 0为地板， 1位拉旗子，2为画问号
    public Tile[] coverElement = new Tile[3]; // 表层图层砖块先后
    /// <summary>
    /// Used directly as an index into coverElement in switchMark, so it must be 0, 1 or 2.
    /// </summary>
    public int clickMode; //0为翻，1为旗子，2为问号

    public GameManager gm;
    public BackTileManager btm;
    public UIManager uim;

    public Tilemap backTiles; // 背景武器瓦片地图
    public Tilemap frontTiles; // 表层武器瓦片地图

    public TileBase frontTileBase; // 表层武器在坐标上的基类
    public TileBase backTileBase; // 背景武器在坐标上的基类

    private Vector3Int[] cellPos;

    // 开始 //
    private void Start()
    {
        frontTiles = GetComponent<Tilemap>();
        backTiles = GameObject.Find("BackTile").GetComponent<Tilemap>();
    }

    // 函数帧 //
    private void Update()
    {
        mobileInputs();
    }

    private void mobileInputs()
    {
        if (Input.GetMouseButtonDown(0) && clickMode == 0) // 鼠标左键按下动作
        {
            Vector3Int mouseCellPos = getMouseCellPosition();

            // A click counts only on the board and before the round is over; any click outside
            // comes back as (-1, -1). The first accepted click also starts the UI timer.
            if (mouseCellPos.x != -1 && mouseCellPos.y != -1 && gm.isGameOver == false) // 如果按下方块不为空
            {
                uim.isGameStart = true;
                turnOverTile(mouseCellPos); // 翻开方块
            }
        }
        else if(Input.GetMouseButtonDown(0))
        {
            Debug.Log(clickMode);
            Vector3Int mouseCellPos = getMouseCellPosition();

            if (mouseCellPos.x != -1 && mouseCellPos.y != -1 && gm.isGameOver == false) // 如果按下方块不为空
            {
                uim.isGameStart = true;
                switchMark(mouseCellPos); // 切换标记
            }
        }
    }

    // 初始化方法 -- 开始 //
    public void initFrontMaps(int sideLength)
    {
        Vector3Int cellPosition = new Vector3Int(0, 0, 0); // 地雷Tile的坐标

        //擦除旧Tile
        for (int i = 0; i < fsideLength; i++)
        {
            // The old square is erased using the previous fsideLength before the new side is
            // taken, the same as the back layer's reset.
            cellPosition.x = 0;
            for (int j = 0; j < fsideLength; j++)
            {
                frontTiles.SetTile(cellPosition, null);
                cellPosition.x++;
            }
            cellPosition.y++;
        }

        fsideLength = sideLength;
        cellPosition = new Vector3Int(0, 0, 0);

        //写入新Tile
        for (int i = 0; i < fsideLength; i++)
        {
            cellPosition.x = 0;
            for (int j = 0; j < fsideLength; j++)
            {
                frontTiles.SetTile(cellPosition, coverElement[0]);
                cellPosition.x++;
            }
            cellPosition.y++;
        }
    }

    // 方法 -- 开始 //
    private Vector3Int getMouseCellPosition()
    {
        // 调用射线功能，转化鼠标位置为世界坐标
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        Vector3Int cellPos = frontTiles.WorldToCell(mousePos); //将世界坐标转换为Grid下的坐标

        // A cell outside 0..fsideLength-1 on either axis is reported as (-1, -1), which callers
        // treat as no hit.
        if (cellPos.x >= 0 && cellPos.x < fsideLength && cellPos.y >= 0 && cellPos.y < fsideLength) // 判断是否选中空位
        {
            return cellPos;
        }
        else
        {
            return new Vector3Int(-1, -1, 0);
        }
    }
	
    // 翻开Tile
    public void turnOverTile(Vector3Int mouseCellPos)
    {
        // 根据鼠标坐标来生成该位置地砖的Base(地雷基类，位置开关类)
        frontTileBase = frontTiles.GetTile(mouseCellPos);
        backTileBase = backTiles.GetTile(mouseCellPos);

        // 如果点到地雷，并且表层还没有被翻开
        if (backTileBase == btm.boomTile && frontTileBase == coverElement[0])
        {
            // A mine under a plain cover: with more than one health point the cell is flagged
            // rather than opened, the mine counter drops by one and one point is lost. With the
            // last point the cover is removed to show the mine and health reaches 0, which
            // isGameLose then reports.
            if (gm.healthPoint > 1)
            {
                frontTiles.SetTile(mouseCellPos, coverElement[1]);
                uim.mineUpdate(false);
                gm.healthPoint -= 1;
            }
            else
            {
                frontTiles.SetTile(mouseCellPos, null);
                gm.healthPoint -= 1;
            }
        }
        else if (frontTileBase == coverElement[0])
        {
            // Only a plain cover counts as closed, so flagged, question-marked and already open
            // cells are ignored.
            floodFill(mouseCellPos);
        }

        // 游戏结束的判断
        // 判断游戏是否获胜
        if (gm.isGameWin())
        {
            // Both checks run after every uncover attempt; isGameWin and isGameLose also update
            // GameManager's win and death counters when they return true.
            gm.gameOver(true);
        }

        // 判断游戏是否失败
        if (gm.isGameLose())
        {
            gm.gameOver(false);
        }
    }

    // 变换标记
    public void switchMark(Vector3Int mouseCellPos)
    {
        // 根据鼠标坐标来生成该位置地砖的Base(地雷基类，位置开关类)
        frontTileBase = frontTiles.GetTile(mouseCellPos);

        // 如果表层存在方块
        if (frontTileBase != null )
        {
            // 如果点击该位置上非点击切换状态 那么激活点击切换状态
            if (frontTileBase != coverElement[clickMode])
            {
                // A covered cell that does not already show this mode's mark gets it; one that
                // does returns to the plain cover. Open cells with no front tile are left as they
                // are.
                frontTiles.SetTile(mouseCellPos, coverElement[clickMode]);
                if (clickMode == 1) // 如果模式1，那么还要计算地雷数量更新ui
                {
                    // Only flag mode changes the remaining-mine display: minus one when a flag is
                    // placed, plus one when it is removed.
                    uim.mineUpdate(false);
                }
            }
            // 如果点击该位置上已是点击切换状态 那么返回原始Tile
            else
            {
                frontTiles.SetTile(mouseCellPos, coverElement[0]);
                if (clickMode == 1) // 如果模式1，那么还要计算地雷数量更新ui
                {
                    uim.mineUpdate(true);
                }
            }
        }
    }

    // 传入的参数为鼠标的位置： 探索周围8个方块
    public void floodFill(Vector3Int mousePos)
    {
        // Starts true and becomes false if any of the eight neighbours holds a mine; the fill
        // spreads only when none does.
        bool noMineAround = true; // 是否有地雷，默认没有地雷
        // Neighbours run clockwise from the top left. At the board's edge some lie outside it, and
        // GetTile returns null for those empty cells.
        Vector3Int[] pos =
        {
            new Vector3Int(mousePos.x - 1, mousePos.y + 1, 0),
            new Vector3Int(mousePos.x, mousePos.y + 1, 0),
            new Vector3Int(mousePos.x + 1, mousePos.y + 1, 0),
            new Vector3Int(mousePos.x + 1, mousePos.y, 0),
            new Vector3Int(mousePos.x + 1, mousePos.y - 1, 0),
            new Vector3Int(mousePos.x, mousePos.y - 1, 0),
            new Vector3Int(mousePos.x - 1, mousePos.y - 1, 0),
            new Vector3Int(mousePos.x - 1, mousePos.y, 0)
        };


        // The cover is cleared before the neighbours are visited, which ends the recursion: an
        // opened cell has no front tile, so it never passes the != null test again.
        frontTiles.SetTile(mousePos, null); //将鼠标点击处mark置为null

        for (int i = 0; i < pos.Length; i++)
        {
            if (backTiles.GetTile(pos[i]) == btm.boomTile) // GetTile能拿到Grid坐标点的瓷砖
            {
                noMineAround = false;
            }
        }

        // 选中位置没有地雷
        if (noMineAround)
        {
            for (int i = 0; i < pos.Length; i++)
            {
                // A still-covered neighbour with count 0 is filled recursively, and any other
                // non-mine neighbour is only uncovered. Example: opening a 0 cell whose right
                // neighbour is 0 recurses into that neighbour's own ring, while a neighbour
                // showing 2 is opened but stops the spread.
                if (frontTiles.GetTile(pos[i]) != null && backTiles.GetTile(pos[i]) == btm.backElement[0])
                {
                    floodFill(pos[i]);
                }
                else if (backTiles.GetTile(pos[i]) != btm.boomTile) {
                    frontTiles.SetTile(pos[i], null);
                }
            }
        }
    }
}
