/*
 * Holds the round's settings and state and ties the other managers together. initAll resets
 * health, the game-over flag, timer and click mode, then rebuilds in order: mine table, cover
 * layer, drawn hidden layer, UI, cursor, music, and finally the grid, background and camera sized
 * to sidelength. creatNewGame reads and clamps the input fields before initAll so the new values
 * take effect. contraModeBegin starts a fixed 20-side, 100-mine round with extra health.
 * FrontTileManager calls isGameWin and isGameLose after each uncover.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

//包括血量的更新函数
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Defaults of 9 and 10, also used when input text does not parse.
    /// </summary>
    public int sidelength = 9;// 边长，决定初始化生成地雷区域的大小
    public int minenumbers = 10; //地雷数量
    public bool isGameOver; //是否游戏结束
    public int healthPoint; // 类农诶游戏血量
    /// <summary>
    /// Losses in a row: a win or contraModeBegin sets it back to 0, and at 3 or more a loss shows
    /// the final panel.
    /// </summary>
    public int diethTimes; // 游戏死亡次数
    /// <summary>
    /// Wins in a row; any loss sets it back to 0.
    /// </summary>
    public int winTimes; // 游戏胜利次数

    public FrontTileManager ftm;
    public BackTileManager btm;
    public UIManager uim;
    public HandleController hc;
    public AudioController ac;

    private Tilemap frontTiles; // 表层武器瓦片地图
    private TileBase frontTileBase; // 表层武器背景某点的基类
    private Tilemap backTiles; // 背景武器瓦片地图
    private TileBase backTileBase; // 背景武器背景某点的基类

    private Transform backGroundPicture; // 对背景板的操作不至于动了大家
    private Transform grid; // utilityFunction ： 修改整个地图显示内容

    private Camera battleCamera; // 对主摄像机修改相应的位置参数

    private InputField inputSidelength; //输入地图边长
    private InputField inputMineNumbers; //输入地图初始地雷

    // 开始 //
    private void Start()
    {
        initAll();
    }
    
    // 初始化
    public void initAll()
    {
        // With 1 point a normal round ends on the first mine; contraModeBegin raises it after
        // calling initAll.
        healthPoint = 1; // 初始类农诶游戏血量
        isGameOver = false; // 游戏结束状态 为 否 ，扫雷需要判断游戏胜负是否结束之后再运行函数
        uim.isGameStart = false;
        ftm.clickMode = 0;

        // Scene objects are looked up by exact name on every reset, so those objects must exist
        // under these names.
        frontTiles = GameObject.Find("FrontTile").GetComponent<Tilemap>();
        backTiles = GameObject.Find("BackTile").GetComponent<Tilemap>();

        backGroundPicture = GameObject.Find("BackGroundPicture").GetComponent<Transform>();
        grid = GameObject.Find("Grid").GetComponent<Transform>();

        battleCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        inputMineNumbers = GameObject.Find("InputMineNumbers").GetComponent<InputField>();
        inputSidelength = GameObject.Find("InputSideLength").GetComponent<InputField>();



        // The mine table must be filled before initSetMineMap draws it from mineBoard.
        btm.initMineMap(sidelength, minenumbers); // 初始化地雷分布表
        ftm.initFrontMaps(sidelength);
        btm.initSetMineMap(sidelength); // 根据传入的值来生成地雷分布情况的区域
        uim.initUI();
        
        hc.changeCursorState(false);
        ac.initBackGroundMusic();

        initCameraPosition();
    }

    // 游戏结束的判断
    public void gameOver(bool isWin) 
    {
        // 游戏失败，打开结束界面
        if (isWin == false && diethTimes >= 3)
        {
            // isGameLose has already counted the current death, so the third loss in a row shows
            // panel 2. A win shows panel 0 and other losses panel 1, and each case stops the
            // timer.
            uim.isGameStart = false;
            uim.gameOverPanel[2].SetActive(true);
        }
        else if (isWin)
        {
            uim.isGameStart = false;
            uim.gameOverPanel[0].SetActive(true);
            Debug.Log("你赢了!"); // 测试语句
        }
        else
        {
            uim.isGameStart = false;
            uim.gameOverPanel[1].SetActive(true);
            Debug.Log("你输了!"); // 测试语句
        }
    }
    // 游戏胜利判断
    public bool isGameWin()
    {
        // The round is won when every non-mine cell has lost its cover, while mines may stay
        // covered or marked. The first covered safe cell returns false before any counter changes.
        Vector3Int cellPosition = new Vector3Int(0, 0, 0); // 地雷Tile的坐标

        //检查所有Tile
        for (int i = 0; i < sidelength; i++)
        {
            cellPosition.x = 0;
            for (int j = 0; j < sidelength; j++)
            {
                frontTileBase = frontTiles.GetTile(cellPosition);
                backTileBase = backTiles.GetTile(cellPosition);
                if (backTileBase != btm.boomTile && frontTileBase != null)
                {
                    return false;
                }
                cellPosition.x++;
            }
            cellPosition.y++;
        }
        // A win ends the loss streak and sets isGameOver, which blocks further uncovering from
        // mouse and buttons.
        winTimes++;
        diethTimes = 0;
        isGameOver = true;
        return true;
    }
    // 游戏失败判断
    public bool isGameLose()
    {
        // Health below 1 is a loss: the win streak resets and one death is counted.
        if (healthPoint < 1)
        { 
            winTimes = 0;
            diethTimes++;
            isGameOver = true;
            return true;
        }
        return false;
    }

    // 方法 -- 开始 //
    private void initCameraPosition()
    {
        // With sidelength 9 the grid moves to (-4.5, -4.5), centring cells 0..8 on the origin. The
        // background scales to 9.5, and the orthographic size becomes 5, so the camera shows 10
        // units of height.
        grid.transform.localPosition = new Vector3(-sidelength / 2.0f, -sidelength / 2.0f, 0); // 将grid移到左下角
        backGroundPicture.transform.localScale = new Vector3(sidelength + 0.5f, sidelength + 0.5f, 0); // backGroundPicture放缩至相应大小
        battleCamera.orthographicSize = (sidelength + 1) / 2.0f; // 摄像机广角角度调整到相应大小
    }

    // 输入内容抓取
    private void getInputData()
    {
        // 游戏秘籍 - 全力向你 - 锁帧操作
        if(inputSidelength.text == "520wcm1314052330" || inputMineNumbers.text == "520wcm1314052330")
        {
            // A fixed code typed in either field sets isGameOver and fades the cover layer to half
            // alpha, so the numbers below show through.
            isGameOver = true;
            frontTiles.color = new Color(1f, 1f, 1f, 0.5f);
        }

        // 地雷数量的检查
        if (!int.TryParse(inputMineNumbers.text, out minenumbers))
        {
            // TryParse leaves 0 on failure, so the default is written back.
            minenumbers = 10;
        }

        if (!int.TryParse(inputSidelength.text, out sidelength))
        {
            sidelength = 9;
        }
        Debug.Log(minenumbers +" "+sidelength);   
        // 边长上限或下限驳回的要求
        if (sidelength < 4)
        {
            // The side is clamped to the range 4 to 20.
            sidelength = 4;
            Debug.Log("边长超出下限，现已被修改为：" + sidelength);
        }
        else if (sidelength > 20)
        {
            sidelength = 20;
            Debug.Log("边长超出上限，现已被修改为：" + sidelength);
        }

        // Mines are capped at side*side-9, leaving at least nine safe cells: side 4 allows 7, so
        // an input of 10 becomes 7. Zero or negative counts skip this check and pass through.
        if (sidelength * sidelength - 9 <= minenumbers && minenumbers > 0)
        {
            minenumbers = (sidelength * sidelength) - 9;
            Debug.Log("地雷数量超出限制！现已被修改为：" + minenumbers);
        }
    }

    // 游戏函数：开启新游戏
    public void creatNewGame()
    {
        // Inputs are read first so initAll rebuilds the board with the clamped values.
        getInputData(); // 获取界面上的inputfield的信息
        initAll(); // 初始化游戏

        // 关闭隐藏面板
        for (int i = 0; i < uim.hidePanel.Count; i++)
        {
            uim.hidePanel[i].SetActive(false);
        }
    }

    // 游戏函数：转换模式
    public void changeClickMode(int mode)
    {
        // The mode is stored on FrontTileManager, and the UI marker moves to the matching mode
        // button.
        ftm.clickMode = mode;
        uim.updateUIDisplay(mode);
    }

    // 游戏函数：退出游戏
    public void quitGame()
    {
        Application.Quit();
    }

    // 游戏函数：开启进入秘籍的模式
    public void contraModeBegin(int lifePoint)
    {
        // The fixed size is set before initAll rebuilds. Health and the death count are set
        // afterwards because initAll resets health to 1.
        minenumbers = 100;
        sidelength = 20;
        initAll();
        healthPoint = lifePoint;
        diethTimes = 0;
        // Panel 1 shows the health label, which UIManager refreshes each frame while it is active.
        uim.hidePanel[1].SetActive(true);
        uim.gameOverPanel[2].SetActive(false);
        hc.changeCursorState(true);
        // The cursor is placed on cell (0,0) after initAll has set the side length it is computed
        // from.
        hc.initCursorPosition();
        ac.playBackGroundMusic();
    }
}
