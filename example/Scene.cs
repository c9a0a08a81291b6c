/*
 * Builds a whole scene in code (camera, two tilemaps, UI widgets, five panels, placeholder tiles
 * and the game scripts), wires their references by hand, then steps one frame so the scripts'
 * Start methods run. After that, command turns a text line into a button press or a mouse click
 * and always advances one frame. view draws the board from the tilemaps plus a status line read
 * from the widgets, and run alternates the two over a reader. The symbols map is the link between
 * the placeholder tiles made here and the characters view prints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

// 场景：代替 Unity 的场景与检视面板，在代码中建好物体、连好引用；
// 再代替引擎跑帧、送出玩家的输入、印出屏幕上的内容
public class Scene
{
    public GameManager gm;
    public FrontTileManager ftm;
    public BackTileManager btm;
    public UIManager uim;
    public HandleController hc;
    public AudioController ac;

    private Camera battleCamera;
    private InputField inputSideLength;
    private InputField inputMineNumbers;
    private Text usingTimes;
    private Text remainderMines;
    private Image currentMode;
    private GameObject[] panels; // 设置、魂斗罗、胜利、失败、魂斗罗邀请
    private Dictionary<TileBase, char> symbols = new Dictionary<TileBase, char>(); // 占位瓦片印成的字符
    /// <summary>
    /// Order matters: indexes 0–3 go to handleDirectionButton, 4–6 to handleABCButton as 0–2, and
    /// each word's first letter is what the cheat-code check receives.
    /// </summary>
    private string[] handleButtons = { "up", "down", "left", "right", "a", "b", "c" };

    public Scene()
    {
        // Engine keeps static lists, so without this a second Scene in the same process would also
        // run the earlier scene's objects, pending Invokes and quit flag.
        Engine.clear();

        GameObject mainCamera = new GameObject("Main Camera");
        battleCamera = mainCamera.AddComponent<Camera>();
        mainCamera.transform.position = new Vector3(0, 0, -10); // 2D 场景：摄像机在棋盘前方

        Transform grid = new GameObject("Grid").transform;
        GameObject backTile = child("BackTile", grid);
        GameObject frontTile = child("FrontTile", grid);
        backTile.AddComponent<Tilemap>();
        frontTile.AddComponent<Tilemap>();
        new GameObject("BackGroundPicture");

        inputSideLength = new GameObject("InputSideLength").AddComponent<InputField>();
        inputMineNumbers = new GameObject("InputMineNumbers").AddComponent<InputField>();
        usingTimes = new GameObject("Time").AddComponent<Text>();
        remainderMines = new GameObject("MinesNumber").AddComponent<Text>();
        new GameObject("MineNumbers").AddComponent<Text>();
        new GameObject("SideLength").AddComponent<Text>();
        currentMode = new GameObject("CurrentMode").AddComponent<Image>();
        // The order is relied on: the first two become uim.hidePanel, the last three
        // uim.gameOverPanel, and view treats hidePanel[1] as the Contra panel.
        panels = new[] { "SettingsPanel", "ContraPanel", "WinPanel", "LosePanel", "ContraOfferPanel" }.Select(name => new GameObject(name)).ToArray();

        // 瓦片：空白的占位，以所代表的东西命名
        btm = backTile.AddComponent<BackTileManager>();
        // Index n stands for a cell with n neighbouring mines: n = 0 prints '.', n = 3 prints '3'.
        btm.backElement = Enumerable.Range(0, 9).Select(n => tile(n.ToString(), n == 0 ? '.' : (char)('0' + n))).ToArray();
        btm.boomTile = tile("mine", '*');
        ftm = frontTile.AddComponent<FrontTileManager>();
        ftm.coverElement = new[] { tile("covered", '#'), tile("flag", 'F'), tile("question mark", '?') };

        hc = new GameObject("Handle").AddComponent<HandleController>();
        hc.cursor = new GameObject("Cursor");
        hc.cheatCodes.Add("uuddlrlrba"); // 上上下下左右左右BA
        hc.inputCheatCodes = "";

        ac = new GameObject("Audio").AddComponent<AudioController>();
        // Source 0 is the one view reports as music; source 1 is given the button clip.
        ac.audioPlayer = new[] { ac.gameObject.AddComponent<AudioSource>(), ac.gameObject.AddComponent<AudioSource>() };
        ac.audioPlayer[1].clip = new AudioClip("button", 0.2f);
        ac.audioResource = new[] { new AudioClip("intro", 3f), new AudioClip("loop", 60f) };

        uim = new GameObject("UI").AddComponent<UIManager>();
        // The three mode buttons sit at y = 200, 100 and 0; view finds the mode by matching
        // currentMode's y against them, so their heights must stay distinct.
        for (int i = 0; i < 3; i++)
        {
            uim.ModeButton[i] = new GameObject("ModeButton" + i).AddComponent<Button>();
            uim.ModeButton[i].transform.position = new Vector3(-300, 200 - 100 * i, 0);
        }
        uim.hidePanel.AddRange(panels.Take(2));
        uim.gameOverPanel.AddRange(panels.Skip(2));
        uim.healthPointText = child("HealthPoint", panels[1].transform).AddComponent<Text>();

        // 最后加 GameManager：它的 Start 在别的脚本找到各自的部件之后
        gm = new GameObject("GameManager").AddComponent<GameManager>();
        // All references must be set before step(0) below, because no script code runs until a
        // frame is stepped.
        gm.ftm = ftm;
        gm.btm = btm;
        gm.uim = uim;
        gm.hc = hc;
        gm.ac = ac;
        ftm.gm = gm;
        ftm.btm = btm;
        ftm.uim = uim;
        hc.gm = gm;
        hc.ftm = ftm;
        uim.gm = gm;

        step(0); // 第一帧：各脚本的 Start
    }

    private static GameObject child(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        return gameObject;
    }

    /// <summary>
    /// Every tile view can meet must be made here, since view looks each drawn tile up in symbols
    /// with the indexer.
    /// </summary>
    private Tile tile(string name, char symbol)
    {
        Tile placeholder = new Tile { name = name };
        symbols[placeholder] = symbol;
        return placeholder;
    }

    // 跑一帧，click 为按下鼠标左键处的屏幕坐标
    public void step(float seconds, Vector3? click = null)
    {
        Engine.step(seconds, click);
    }

    // 场景里的按钮：按下时也放按键音效
    private void press(Action onClick)
    {
        onClick();
        ac.palyButtonAudio();
    }

    // 一行命令，再跑一帧
    public void command(string line, float seconds)
    {
        // RemoveEmptyEntries tolerates extra spaces; a blank line gives verb "", matches no branch
        // and only advances a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        int button = Array.IndexOf(handleButtons, verb);
        Vector3? click = null;

        // x and y are tilemap cells and are not checked against the board. Example: with the
        // tilemap at the origin, click 0 0 aims at world (0.5, 0.5); the camera at z -10 with
        // orthographicSize 5 over 600 pixels gives 60 pixels per unit, so the screen point is
        // (430, 330).
        if (verb == "click" && words.Length == 3 && int.TryParse(words[1], out int x) && int.TryParse(words[2], out int y))
        {
            // 摄像机照出该格中心的屏幕位置
            click = battleCamera.WorldToScreenPoint(ftm.frontTiles.transform.position + new Vector3(x + 0.5f, y + 0.5f, 0));
        }
        else if (verb == "mode" && words.Length == 2 && int.TryParse(words[1], out int mode) && mode >= 0 && mode <= 2)
        {
            press(() => gm.changeClickMode(mode));
        }
        else if (verb == "new" && words.Length <= 3)
        {
            inputSideLength.text = words.Length > 1 ? words[1] : "";
            inputMineNumbers.text = words.Length > 2 ? words[2] : "";
            press(gm.creatNewGame);
        }
        else if (button >= 0 && words.Length == 1)
        {
            press(() =>
            {
                if (button < 4)
                {
                    hc.handleDirectionButton(button);
                }
                else
                {
                    hc.handleABCButton(button - 4);
                }
                // up, down, left, right, a, b, c feed u, d, l, r, a, b, c, the letters the
                // registered code uuddlrlrba is spelled in.
                hc.getHandleButtonCodes(verb.Substring(0, 1));
            });
        }
        else if (verb == "quit" && words.Length == 1)
        {
            press(gm.quitGame);
        }
        // Every line ends in one frame, recognised or not; a click reaches the scripts only during
        // this frame, through Input.
        step(seconds, click);
    }

    // 屏幕：棋盘（最上一行在前），再一行状态
    public string view()
    {
        StringBuilder screen = new StringBuilder();
        // When the cover layer is translucent it is skipped for every cell, so the whole back
        // layer shows.
        bool seeThrough = ftm.frontTiles.color.a < 1; // 表层半透明时看得见背景
        // Rows go from y = fsideLength - 1 down to 0, so the top row prints first.
        for (int y = ftm.fsideLength - 1; y >= 0; y--)
        {
            for (int x = 0; x < ftm.fsideLength; x++)
            {
                Vector3Int cell = new Vector3Int(x, y, 0);
                TileBase front = seeThrough ? null : ftm.frontTiles.GetTile(cell);
                screen.Append(symbols[front ?? btm.backTiles.GetTile(cell)]);
            }
            screen.AppendLine();
        }

        List<string> status = new List<string> { "time " + usingTimes.text, "mines " + remainderMines.text };
        if (uim.hidePanel[1].activeInHierarchy)
        {
            status.Add("health " + uim.healthPointText.text);
        }
        status.AddRange(panels.Where(panel => panel.activeInHierarchy).Select(panel => panel.name));
        // Gives -1 if the marker's height matches no button.
        status.Add("mode " + Array.FindIndex(uim.ModeButton, b => b.transform.position.y == currentMode.transform.position.y));
        if (hc.cursor.activeInHierarchy)
        {
            Vector3Int cursor = ftm.frontTiles.WorldToCell(hc.cursor.transform.position);
            status.Add("cursor " + cursor.x + "," + cursor.y);
        }
        if (ac.audioPlayer[0].isPlaying)
        {
            status.Add("music " + ac.audioPlayer[0].clip.name);
        }
        screen.Append(string.Join("  ", status));
        return screen.ToString();
    }

    // 主循环：一行命令一帧，每帧给上一帧以来真实的秒数，直到要求退出或输入结束
    public void run(TextReader input, TextWriter output)
    {
        output.WriteLine(view());
        Stopwatch clock = Stopwatch.StartNew();
        string line;
        // quitAsked is checked before reading, so no line after a quit is read.
        while (!Application.quitAsked && (line = input.ReadLine()) != null)
        {
            // Seconds since the previous line, so time spent waiting for input also goes into
            // Time.deltaTime.
            float seconds = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            command(line, seconds);
            output.WriteLine(view());
        }
    }
}
