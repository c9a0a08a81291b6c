/*
 * Drives the game through example's Scene: each test builds a Scene, which clears the engine,
 * sends text commands and compares what view prints. board and status split that output into the
 * rows, top first, and the final status line. lay overwrites mineBoard with a fixed layout and
 * redraws it, so outcomes do not depend on random mines.
 */
using System.IO;
using System.Linq;
using Xunit;

// 每项玩法一个测试，经由 example 的场景
public class GameTests
{
    private static string[] board(Scene scene)
    {
        string[] lines = scene.view().Split('\n');
        // view ends with the status line and no newline, so the last piece after splitting is the
        // status.
        return lines.Take(lines.Length - 1).ToArray();
    }

    private static string status(Scene scene)
    {
        return scene.view().Split('\n').Last();
    }

    // 摆一个已知的棋盘（最上一行在前），如游戏自己摆的：先填 mineBoard，再 initSetMineMap
    private static void lay(Scene scene, params string[] rows)
    {
        int side = rows.Length;
        // Rows are given top first but mineBoard starts at the bottom row: for side 5, i = 7 reads
        // rows[3][2]; '*' becomes -1 and a digit its value.
        scene.btm.mineBoard = Enumerable.Range(0, side * side).Select(i => rows[side - 1 - i / side][i % side]).Select(c => c == '*' ? -1 : c - '0').ToList();
        scene.btm.initSetMineMap(side);
    }

    // 5×5：右两列被一列地雷隔开
    private static Scene fenced(Scene scene = null)
    {
        scene = scene ?? new Scene();
        scene.command("new 5 3", 0);
        // Mines sit at x = 3 on rows y = 0, 2 and 4; columns 0 and 1 are zeros, and the tests
        // expect opening (0,0) to uncover columns 0–2.
        lay(scene, "001*1", "00222", "001*1", "00222", "001*1");
        return scene;
    }

    [Fact]
    public void gameStartsCovered()
    {
        Scene scene = new Scene();
        Assert.Equal(Enumerable.Repeat("#########", 9), board(scene));
        Assert.Equal(10, scene.btm.mineBoard.Count(n => n == -1));
        Assert.Equal("time 0 s  mines 10  mode 0", status(scene));
    }

    [Fact]
    public void clickOpensCell()
    {
        Scene scene = fenced();
        string before = scene.view();
        scene.command("click 0 5", 0); // 棋盘之外
        // An unchanged view after five more seconds shows the click neither opened anything nor
        // started the timer.
        scene.step(5);
        Assert.Equal(before, scene.view());

        scene.command("click 0 0", 0);
        Assert.Equal(new[] { "..1##", "..2##", "..1##", "..2##", "..1##" }, board(scene));
    }

    [Fact]
    public void mineLosesOrCostsALife()
    {
        Scene scene = new Scene();
        for (int loss = 1; loss <= 3; loss++)
        {
            // fenced reuses the scene to reset the board; (3,0) is a mine, and the third loss is
            // expected to show the offer panel instead of LosePanel.
            fenced(scene).command("click 3 0", 0);
            Assert.Equal('*', board(scene)[4][3]);
            Assert.Contains(loss < 3 ? "LosePanel" : "ContraOfferPanel", status(scene));
        }

        // With health 3 the test expects the mine to be flagged instead, health to drop to 2 and
        // the mine count to 2.
        fenced(scene).gm.healthPoint = 3;
        scene.command("click 3 0", 0);
        Assert.Equal('F', board(scene)[4][3]);
        Assert.Equal(2, scene.gm.healthPoint);
        Assert.Equal("time 0 s  mines 2  mode 0", status(scene));
    }

    [Fact]
    public void lastSafeCellWins()
    {
        Scene scene = fenced();
        // Together with (4,4), these are the safe cells the (0,0) opening leaves covered, so only
        // the last click should win.
        foreach (string cell in new[] { "0 0", "3 1", "3 3", "4 0", "4 1", "4 2", "4 3" })
        {
            scene.command("click " + cell, 0);
            Assert.DoesNotContain("WinPanel", status(scene));
        }
        scene.command("click 4 4", 0);
        Assert.Contains("WinPanel", status(scene));

        // 赢了之后，点击和手柄 C 都不再翻开
        scene.command("click 3 0", 0);
        scene.command("c", 0);
        Assert.Equal('#', board(scene)[4][3]);
        Assert.DoesNotContain("LosePanel", status(scene));
        Assert.Equal(1, scene.gm.winTimes);
    }

    [Fact]
    public void marksFollowTheMode()
    {
        Scene scene = fenced();
        scene.command("mode 1", 0);
        scene.command("click 0 0", 0);
        Assert.Equal('F', board(scene)[4][0]);
        Assert.Contains("mines 2", status(scene));
        scene.command("click 0 0", 0);
        Assert.Equal('#', board(scene)[4][0]);
        Assert.Contains("mines 3", status(scene));

        scene.command("mode 2", 0);
        scene.command("click 1 0", 0);
        Assert.Equal('?', board(scene)[4][1]);
        Assert.Contains("mines 3", status(scene));

        scene.command("mode 1", 0);
        scene.command("click 0 0", 0);
        scene.command("mode 0", 0);
        scene.command("click 0 0", 0); // 插了旗的不翻开
        Assert.Equal("F?###", board(scene)[4]);
    }

    [Fact]
    public void modeMarkerMovesToButton()
    {
        Scene scene = new Scene();
        scene.command("mode 2", 0);
        Assert.EndsWith("mode 2", status(scene));
    }

    [Fact]
    public void newGameHoldsFieldsToLimits()
    {
        Scene scene = new Scene();
        // Expected limits: side 3 gives 4 rows and 20 mines gives 7; side 25 gives 20 rows; an
        // unreadable size gives back 9×9 with 10 mines.
        scene.command("new 3 20", 0);
        Assert.Equal(4, board(scene).Length);
        Assert.Equal(7, scene.btm.mineBoard.Count(n => n == -1));

        scene.command("new 25 5", 0);
        Assert.Equal(20, board(scene).Length);

        scene.command("new x", 0);
        Assert.Equal(9, board(scene).Length);
        Assert.Equal(10, scene.btm.mineBoard.Count(n => n == -1));

        scene.command("new 520wcm1314052330", 0); // 透视秘籍
        Assert.DoesNotContain('#', string.Concat(board(scene)));
    }

    [Fact]
    public void timerCountsOnceStarted()
    {
        Scene scene = new Scene();
        scene.step(3);
        Assert.Contains("time 0 s", status(scene));
        // In mode 1 the click places a flag, which should start the clock; 2.5 s then shows as
        // whole seconds, 2 s.
        scene.command("mode 1", 0);
        scene.command("click 0 0", 0);
        scene.step(2.5f);
        Assert.Contains("time 2 s", status(scene));
    }

    [Fact]
    public void handleCodeStartsContra()
    {
        Scene scene = new Scene();
        // First letters u d c u u d d l r l r b a: the code uuddlrlrba follows three stray
        // presses.
        foreach (string button in "up down c up up down down left right left right b a".Split(' '))
        {
            scene.command(button, 0);
        }
        Assert.Equal(20, board(scene).Length);
        Assert.Equal(100, scene.btm.mineBoard.Count(n => n == -1));
        Assert.Equal("time 0 s  mines 100  health ×30  ContraPanel  mode 0  cursor 0,0  music intro", status(scene));
        // The intro clip is 3 s long in Scene, so after 3 s the loop should be playing.
        scene.step(3);
        Assert.EndsWith("music loop", status(scene));

        // 光标停在边上；A 问号，B 旗子，C 翻开
        lay(scene, Enumerable.Repeat(new string('0', 20), 20).ToArray());
        scene.command("left", 0);
        scene.command("down", 0);
        scene.command("a", 0);
        scene.command("right", 0);
        scene.command("b", 0);
        Assert.StartsWith("?F##", board(scene)[19]);
        scene.command("right", 0);
        scene.command("c", 0);
        Assert.Equal('.', board(scene)[19][2]);
        // Twenty up-and-right moves from 2,0 stop at the far corner, 19,19.
        for (int i = 0; i < 20; i++)
        {
            scene.command("up", 0);
            scene.command("right", 0);
        }
        Assert.Contains("cursor 19,19", status(scene));
    }

    [Fact]
    public void quitEndsTheLoop()
    {
        Scene scene = new Scene();
        // quit ends the loop before mode 1 is read, so clickMode stays 0.
        scene.run(new StringReader("quit\nmode 1\n"), new StringWriter());
        Assert.Equal(0, scene.ftm.clickMode);
    }

    [Fact]
    public void buttonPlaysSound()
    {
        Scene scene = new Scene();
        Assert.False(scene.ac.audioPlayer[1].isPlaying);
        scene.command("mode 1", 0);
        Assert.True(scene.ac.audioPlayer[1].isPlaying);
    }
}
