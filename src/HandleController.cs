/*
 * Runs an on-screen controller. Direction buttons move a cursor one world unit at a time within
 * the board. The ABC buttons mark or uncover the cell under the cursor by calling FrontTileManager
 * with clickMode switched for that single call. Button codes build up in inputCheatCodes, which is
 * checked against cheatCodes each frame; a match starts GameManager.contraModeBegin with 30
 * health.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HandleController : MonoBehaviour
{
    public GameObject cursor; // 光标
    public GameManager gm;
    public FrontTileManager ftm;
    public Button[] handleButtons; // 光标按钮集合
    public float cellDistance; // 光标位移间距
    public string inputCheatCodes; // 玩家输入的秘籍信息
    public List<string> cheatCodes = new List<string>();

    private void Update()
    {
        cheatCodeCheck();
    }

    // 游戏解码：作弊码
    public void cheatCodeCheck()
    {
        // A match clears the buffer so the mode starts only once per entry.
        for (int i = 0; i < cheatCodes.Count; i++)
        {
            if (inputCheatCodes == cheatCodes[i])
            {
                gm.contraModeBegin(30);
                inputCheatCodes = "";
            }
        }

        // The buffer is also cleared once it grows longer than the last entry of cheatCodes, which
        // is read here, so the list must not be empty.
        if (inputCheatCodes.Length > cheatCodes[cheatCodes.Count - 1].Length)
        {
            inputCheatCodes = "";
        }
    }

    public void getHandleButtonCodes(string code)
    {
        // The code "c" clears the buffer, and any other code is appended to it.
        if(code != "c")
                inputCheatCodes += code;
        else if (code == "c")
        {
            inputCheatCodes = "";
        }
    }

    // 游戏操作：修改光标状态
    public void changeCursorState(bool mode)
    {
        cursor.SetActive(mode);
    }

    // 游戏操作：光标初始化位置
    public void initCursorPosition()
    {
        // This is the centre of cell (0,0): for side 9 it is (-4, -4), because the grid sits at
        // -4.5.
        cursor.transform.position = new Vector3(-(gm.sidelength - 1) / 2.0f, -(gm.sidelength - 1) / 2.0f, 0);
    }

    // 游戏操作：光标按键
    public void handleDirectionButton(int whoClick)
    {
        float x = 0;
        float y = 0;
        // Buttons 0 to 3 move up, down, left and right, but only while the cursor stays within
        // ±(side-1)/2, the centres of the edge cells. A blocked or unknown button adds a zero
        // vector.
        if (whoClick == 0 && cursor.transform.position.y < (gm.sidelength - 1) / 2.0f)
        {
            x = 0;
            y = 1;
        }
        else if (whoClick == 1 && cursor.transform.position.y > -(gm.sidelength - 1) / 2.0f)
        {
            x = 0;
            y = -1;
        }
        else if (whoClick == 2 && cursor.transform.position.x > -(gm.sidelength - 1) / 2.0f)
        {
            x = -1;
            y = 0;
        }
        else if (whoClick == 3 && cursor.transform.position.x < (gm.sidelength - 1) / 2.0f)
        {
            x = 1;
            y = 0;
        }

        cursor.transform.position += new Vector3(x, y, 0);
        Debug.Log(cheatCodes[0].Length + " " + cheatCodes[0]);
    }

    // 游戏操作：ABC按钮
    public void handleABCButton(int whoClick)
    {
        // Adding (side-1)/2 turns the cursor position back into a cell: with side 9, a cursor at
        // (-4, 0) gives cell (0, 4). The int cast truncates, so this depends on the cursor sitting
        // on cell centres.
        Vector3Int cellPosition = new Vector3Int((int)(cursor.transform.position.x + ((gm.sidelength - 1) / 2.0f)),(int)(cursor.transform.position.y + ((gm.sidelength - 1) / 2.0f)),0);
        // The previous mode is restored after each action so the mode chosen in the UI stays as it
        // was. Button 0 toggles a question mark, 1 a flag, and 2 uncovers, but only before game
        // over.
        int beforeMode = ftm.clickMode;
        if (whoClick == 0)
        {
            ftm.clickMode = 2;
            ftm.switchMark(cellPosition);
            ftm.clickMode = beforeMode;
        }
        else if (whoClick == 1)
        {
            ftm.clickMode = 1;
            ftm.switchMark(cellPosition);
            ftm.clickMode = beforeMode;
        }
        else if(whoClick == 2 && gm.isGameOver == false)
        {
            ftm.clickMode = 0;
            ftm.turnOverTile(cellPosition);
            ftm.clickMode = beforeMode;
        }
    }
}
