/*
 * Keeps the on-screen display in step with the round: a timer counting whole seconds while
 * isGameStart is true, the remaining-mine counter, the health label and the marker beside the
 * selected mode button. GameManager.initAll calls initUI to reset these and hide every end and
 * hidden panel. FrontTileManager sets isGameStart on the first accepted click, and GameManager
 * clears it when a round ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public bool isGameStart;
    public Button[] ModeButton = new Button[3]; // 模式按键序列

    public GameManager gm;
    
    public List<GameObject> hidePanel = new List<GameObject>(); // 隐藏界面序列
    public List<GameObject> gameOverPanel = new List<GameObject>(); // 游戏结束界面
    /// <summary>
    /// Starts at the mine count and changes by one per mineUpdate call with no lower bound, so it
    /// goes negative if there are more flags than mines.
    /// </summary>
    private int uiMineNumbers; // 显示在游戏界面剩余地雷数量的变量
    
    private float time; // 时间的计量单位
    private Vector3 currentModePos;

    private Text usingTimes; // 显示在游戏界面游戏用时多久的变量
    private Text remainderMines; // 显示在游戏界面剩余地雷数量的UI组件
    private Text mineNumbersText;
    private Text sideLengthText;
    public Text healthPointText;
    private Image currentMode;

    private void Start()
    {
        usingTimes = GameObject.Find("Time").GetComponent<Text>();
        remainderMines = GameObject.Find("MinesNumber").GetComponent<Text>();

        mineNumbersText = GameObject.Find("MineNumbers").GetComponent<Text>();
        sideLengthText = GameObject.Find("SideLength").GetComponent<Text>();
        currentMode = GameObject.Find("CurrentMode").GetComponent<Image>();
    }

    // 函数帧 //
    private void Update()
    {
        timeUpdate();
        updateHealthUI();
    }

    private void timeUpdate()
    {
        if (isGameStart)
        {
            // Elapsed seconds build up only while isGameStart is true and are shown truncated;
            // only initUI sets them back to zero.
            time += Time.deltaTime;
            usingTimes.text = ((int)time).ToString() + " s";
        }
    }

    private void countDown()
    {
        
    }

    // 方法 -- 开始 //
    public void updateHealthUI()
    {
        // The health label is refreshed every frame, but only while hidePanel[1] is active, as
        // contraModeBegin makes it.
        if (hidePanel[1].activeInHierarchy)
        {
            healthPointText.text = "×" + gm.healthPoint;
        }
    }

    // 方法 -- 开始 //
    public void initContraPanel()
    {
    }

    // 方法 -- 开始 //
    public void changeGameHandleState()
    {

    }

    // 地雷数量更新 点开就是 -1 ，旗子状态 +1
    // 传入参数为：方块点击前或者点击后的状态
    public void mineUpdate(bool addOrNot)
    {
        // true adds one when a flag is removed; false subtracts one when a flag is placed,
        // including one placed by hitting a mine with spare health.
        if (addOrNot)
        {
            uiMineNumbers++;
        }
        else
        {
            uiMineNumbers--;
        }
        remainderMines.text = uiMineNumbers.ToString();
    }

    // 初始化UI界面
    public void initUI()
    {
        time = 0; // 计时清零
        // This reads the mine count after GameManager has clamped it, because initAll runs after
        // getInputData.
        uiMineNumbers = gm.minenumbers; // 获取数据
        remainderMines.text = uiMineNumbers.ToString(); // 显示数据
        usingTimes.text = "0 s"; // 显示
        mineNumbersText.text = "";
        sideLengthText.text = "";

        updateUIDisplay(0); //初始化img的强调文字
        // 关闭界面
        for (int i = 0; i < gameOverPanel.Count; i++)
        {
            gameOverPanel[i].SetActive(false);
        }

        // 关闭界面
        for (int i = 0; i < hidePanel.Count; i++)
        {
            hidePanel[i].SetActive(false);
        }
    }

    // 强调模式提醒
    public void updateUIDisplay(int mode)
    {
        Vector3 displayValue = new Vector3(150,0,0);
        // The mode indexes ModeButton, so it must be 0 to 2; the marker is placed at a fixed
        // offset to the right of that button.
        currentMode.transform.position = ModeButton[mode].transform.position + displayValue;
    }
}
