/*
 * Drives the application end to end through its public surface: each test builds a main window,
 * takes the sheet its Load creates, feeds keys, commands and text to canv.Insert as strings, and
 * reads regions back as text plus result. Parallel runs are turned off, so tests that open windows
 * or use the shared clipboard never overlap.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SMathDecision;
using SMathStudio_PC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SheetTests
{
    // A sheet as the main window makes it at start; each line is typed into a region of its own,
    // followed by cmd unless it is a definition.
    internal static canv Sheet(string cmd, params string[] lines)
    {
        MainForm main = new MainForm();
        main.Show();
        // Single throws unless Load made exactly one sheet.
        canv s = (canv)main.MdiChildren.Single();
        foreach (string l in lines)
        {
            foreach (char k in l) s.Insert(k.ToString());
            // With cmd "=", the line "a:2" gets only its characters and "\r" and shows as "a:=2",
            // while "a*3+1" also gets "=" and shows "a*3+1 = 7".
            if (cmd != null && !l.Contains(":")) s.Insert(cmd);
            s.Insert("\r");
        }
        return s;
    }

    /// <summary>
    /// Result already carries its separator, such as " = 3", so text and result are joined without
    /// a space.
    /// </summary>
    internal static string[] Shown(canv s) { return s.canvasControl1.Ordered().Select(r => r.Text + r.Result).ToArray(); }

    internal static void Click(CanvasControl c, int x, int y)
    {
        // OnMouseDown is protected on Control, so reflection calls it to fake a left click at
        // client coordinates without a real mouse.
        typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }

    [Fact]
    public void StartShowsOneSheetJoinedToTheStatusBar()
    {
        MainForm main = new MainForm();
        main.Show();
        canv sheet = (canv)main.MdiChildren.Single();
        // The sheet holds the very same label instance, not a copy.
        Assert.Same(main.toolStripStatusLabel1, sheet.sbp);
        Assert.Contains(sheet.canvasControl1, sheet.Controls.Cast<object>());
    }

    [Fact]
    public void TypingAndEditing()
    {
        canv s = Sheet(null, "a+b", "c");
        var c = s.canvasControl1;
        Assert.Equal(new[] { "a+b", "c" }, Shown(s));
        Assert.True(c.Regions[1].Y > c.Regions[0].Y);
        // With the cursor at the end of "a+b", LEFT, BACK, LEFT and DELETE remove "+" and then
        // "a", leaving "b".
        s.Insert("UP"); s.Insert("UP"); s.Insert("LEFT"); s.Insert("BACK"); s.Insert("LEFT"); s.Insert("DELETE");
        Assert.Equal("b", c.Cur.Text);
        s.Insert("TAB"); s.Insert("BACK");
        Assert.Equal(new[] { "b" }, Shown(s));
        // A typed ":" appears as ":=", so "x:1" reads "x:=1".
        s.Insert("\r"); s.Insert("x:1");
        Assert.Equal("x:=1", c.Cur.Text);
    }
}

public class CalcTests
{
    [Fact]
    public void EqualsUsesTheDefinitionsAbove()
    {
        // Only "a" is defined, so "x*2" fails, and "a*3+1" gives 2*3+1 = 7; results keep four
        // decimals (0.3333), and "-2^2" gives -4, so the power binds tighter than the minus.
        canv s = SheetTests.Sheet("=", "x*2", "a:2", "a*3+1", "1/3", "2≡2", "10/4", "2^10", "-2^2");
        Assert.Equal(new[] { "x*2 = не определено: x", "a:=2", "a*3+1 = 7", "1/3 = 0.3333", "2≡2 = 1", "10/4 = 2.5", "2^10 = 1024", "-2^2 = -4" }, SheetTests.Shown(s));
        // Computing leaves a message in the shared status bar.
        Assert.StartsWith("Вычисление: ", s.sbp.Text);
    }

    [Fact]
    public void RecalcFollowsAnEditedDefinition()
    {
        canv s = SheetTests.Sheet("=", "a:2", "a*3+1");
        var c = s.canvasControl1;
        // This edits "a:2" into "a:=5", but the result below keeps its old value until RECALC:
        // 5*3+1 = 16.
        s.Insert("UP"); s.Insert("UP"); s.Insert("BACK"); s.Insert("5");
        Assert.Equal("a*3+1 = 7", SheetTests.Shown(s)[1]);
        s.Insert("RECALC");
        Assert.Equal("a*3+1 = 16", SheetTests.Shown(s)[1]);
        // Editing a region's own text clears its result to null.
        s.Insert("DOWN"); s.Insert("BACK");
        Assert.Null(c.Regions[1].Result);
    }

    [Fact]
    public void ErrorsAreShownInRed()
    {
        // The empty line still gets a region and an error result, and "1.2.3" fails on its second
        // point.
        canv s = SheetTests.Sheet("=", "b+1", "2+", "", "■+1", "sin(1;2)", "1/0", "1.2.3");
        Assert.Equal(new[] { "b+1 = не определено: b", "2+ = синтаксическая ошибка", " = пустое выражение",
            "■+1 = не заполнено поле ■", "sin(1;2) = неверное число аргументов: sin", "1/0 = деление на ноль", "1.2.3 = синтаксическая ошибка" }, SheetTests.Shown(s));
        Assert.All(s.canvasControl1.Regions, r => Assert.True(r.Error));
    }
}

public class SymbolicTests
{
    /// <summary>
    /// Runs the lines with cmd and returns what the sheet shows.
    /// </summary>
    static string[] Run(string cmd, params string[] lines) { return SheetTests.Shown(SheetTests.Sheet(cmd, lines)); }

    [Fact]
    public void Commands()
    {
        // Plain simplification substitutes the defined a (a*x → 2*x), while EXPAND keeps a
        // symbolic; SOLVE lists roots separated by "; ".
        Assert.Equal(new[] { "x+x → 2*x", "(x+1)^2 → x^2+2*x+1", "a:=2", "a*x → 2*x", "(x-y)/2 → 0.5*x-0.5*y" }, Run("—", "x+x", "(x+1)^2", "a:2", "a*x", "(x-y)/2"));
        Assert.Equal(new[] { "a:=2", "a*(x+a) → a*x+a^2" }, Run("EXPAND", "a:2", "a*(x+a)"));
        Assert.Equal(new[] { "x^3+sin(x) → 3*x^2+cos(x)", "a:=2", "a*x^2/x → 2", "ln(x)*2 → 2*x^(-1)" }, Run("DIFF", "x^3+sin(x)", "a:2", "a*x^2/x", "ln(x)*2"));
        Assert.Equal(new[] { "x^2-4 → -2; 2", "x^2+1 → корней не найдено", "3 → нет неизвестной" }, Run("SOLVE", "x^2-4", "x^2+1", "3"));
        Assert.Equal(new[] { "mat(2;2;1+1;2;3;4) = mat(2;2;2;2;3;4)" }, Run("=", "mat(2;2;1+1;2;3;4)"));
        // Elements of mat(rows;cols;...) go row by row: mat(2;2;1;2;3;4) has determinant 1*4-2*3 =
        // -2, and the 3×3 case swaps two rows of the identity, giving -1.
        Assert.Equal(new[] { "mat(2;2;1;2;3;4) → -2", "mat(3;3;0;1;0;1;0;0;0;0;1) → -1" }, Run("DET", "mat(2;2;1;2;3;4)", "mat(3;3;0;1;0;1;0;0;0;0;1)"));
        // Inverse of [[1,2],[3,4]] is 1/-2 times [[4,-2],[-3,1]], so [[-2,1],[1.5,-0.5]].
        Assert.Equal(new[] { "4 → 0.25", "mat(2;2;1;2;3;4) → mat(2;2;-2;1;1.5;-0.5)" }, Run("INVERT", "4", "mat(2;2;1;2;3;4)"));
    }

    [Fact]
    public void MatrixIsFilledAtItsPlaceholders()
    {
        canv s = SheetTests.Sheet(null);
        // The matrix is inserted with empty cells; TAB moves from one cell to the next, and DET
        // then acts on the filled matrix.
        s.Insert("mat(2;2)");
        foreach (string k in new[] { "1", "TAB", "2", "TAB", "3", "TAB", "4", "DET" }) s.Insert(k);
        Assert.Equal(new[] { "mat(2;2;1;2;3;4) → -2" }, SheetTests.Shown(s));
    }

    [Fact]
    public void ErrorsAreResults()
    {
        // Failures show up as result text after the arrow rather than as exceptions.
        Assert.Equal(new[] { "mat(2;3;1;2;3;4;5;6) → матрица не квадратная" }, Run("DET", "mat(2;3;1;2;3;4;5;6)"));
        Assert.Equal(new[] { "0 → деление на ноль", "mat(2;2;1;2;2;4) → матрица вырождена" }, Run("INVERT", "0", "mat(2;2;1;2;2;4)"));
        Assert.Equal(new[] { "2+3 → нет переменной", "x^x → показатель степени должен быть постоянным" }, Run("DIFF", "2+3", "x^x"));
        // mat(2;2;...) needs four elements after its sizes, and scalar arithmetic rejects a matrix
        // operand.
        Assert.Equal(new[] { "mat(2;2;1) = неверное число аргументов: mat", "mat(1;1;5)*2 = ожидалось число, а не матрица" }, Run("=", "mat(2;2;1)", "mat(1;1;5)*2"));
    }
}

public class KindTests
{
    // Blue pixels (the curve) inside the plot's frame at (20, 20).
    static int Curve(canv s)
    {
        var c = s.canvasControl1;
        // DrawToBitmap renders the control off screen, so pixels can be counted without a visible
        // window.
        var bm = new Bitmap(c.Width, c.Height);
        c.DrawToBitmap(bm, new Rectangle(0, 0, c.Width, c.Height));
        int n = 0;
        // Only pixels strictly inside the frame line are scanned, and only exact Color.Blue
        // matches are counted.
        for (int x = 21; x < 320; x++)
            for (int y = 21; y < 220; y++) if (bm.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb()) n++;
        return n;
    }

    [Fact]
    public void TextIsNotComputed()
    {
        canv s = SheetTests.Sheet(null);
        // In a text region, ":=" stays literal and no result is computed.
        s.Insert("INSERTTEXT");
        s.Insert("x:=1");
        Assert.Equal(new[] { "x:=1" }, SheetTests.Shown(s));
        Assert.Equal("text", s.canvasControl1.Cur.Kind);
    }

    [Fact]
    public void AreaCollapsesAndExpands()
    {
        canv s = SheetTests.Sheet(null);
        var c = s.canvasControl1;
        s.Insert("INSERTAREA");
        s.Insert("a:2"); s.Insert("\r");
        // P places the next region at (20, 150), below the area.
        c.P = new Point(20, 150);
        s.Insert("a+1"); s.Insert("=");
        // A click at (300, 20) collapses the area: its "a:2" region drops out of Regions and "a+1"
        // moves up to Y 50.
        SheetTests.Click(c, 300, 20);
        Assert.Equal(new[] { "", "a+1 = 3" }, c.Regions.Select(r => r.Text + r.Result));
        Assert.Equal(50, c.Regions[1].Y);
        // The hidden definition still applies after RECALC.
        s.Insert("RECALC");
        Assert.Equal(" = 3", c.Regions[1].Result);
        // A second click expands the area, putting "a+1" back at Y 150 with all three regions
        // present.
        SheetTests.Click(c, 300, 20);
        Assert.Equal(150, c.Regions.Single(r => r.Text == "a+1").Y);
        Assert.Equal(3, c.Regions.Count);
    }

    [Fact]
    public void BlankPicture()
    {
        canv s = SheetTests.Sheet(null);
        s.Insert("INSERTPICTURE");
        var img = s.canvasControl1.Cur.Img;
        // A new picture is a 200×150 white bitmap.
        Assert.Equal(new Size(200, 150), img.Size);
        Assert.Equal(Color.White.ToArgb(), img.GetPixel(100, 75).ToArgb());
    }

    [Fact]
    public void PlotsDrawTheirExpression()
    {
        canv s = SheetTests.Sheet(null);
        // A plot starts with the placeholder ■ and draws no curve.
        s.Insert("PLOT3|0");
        Assert.Equal("■", s.canvasControl1.Cur.Text);
        Assert.Equal(0, Curve(s));
        // "b*x" has an undefined b, so nothing is drawn.
        s.Insert("b*x");
        Assert.Equal(0, Curve(s));
        // Setting Text directly, without Insert, is enough for the plot to draw sin(x).
        s.canvasControl1.Cur.Text = "sin(x)";
        Assert.True(Curve(s) > 200);
        s = SheetTests.Sheet(null);
        // The variant ending in 1 is given a two-variable expression and draws far more blue.
        s.Insert("PLOT3|1");
        s.Insert("x^2-y^2");
        Assert.True(Curve(s) > 1000);
    }
}

public class EditTests
{
    static string Texts(canv s) { return string.Join(",", s.canvasControl1.Ordered().Select(r => r.Text)); }

    [Fact]
    public void ClipboardCopiesCutsAndPastes()
    {
        canv s = SheetTests.Sheet(null, "a", "b", "c");
        var c = s.canvasControl1;
        s.Insert("SELECTALL"); s.Insert("COPY");
        // A click on empty space, then PASTE, appends copies of all three regions.
        SheetTests.Click(c, 200, 300); s.Insert("PASTE");
        Assert.Equal("a,b,c,a,b,c", Texts(s));
        // A click inside the second region selects "b"; CUT removes it, and the paste below puts
        // it back at the end.
        SheetTests.Click(c, c.Regions[1].X + 2, c.Regions[1].Y + 2); s.Insert("CUT");
        SheetTests.Click(c, 20, 400); s.Insert("PASTE");
        Assert.Equal("a,c,a,b,c,b", Texts(s));
        // With the cursor inside a region, PASTE inserts the clipboard text into that region, so
        // "b" becomes "bb".
        s.Insert("UP"); s.Insert("PASTE");
        Assert.Equal("a,c,a,b,c,bb", Texts(s));
    }

    [Fact]
    public void DeleteUndoRedo()
    {
        canv s = SheetTests.Sheet(null, "a", "b", "c");
        var c = s.canvasControl1;
        SheetTests.Click(c, c.Regions[1].X + 2, c.Regions[1].Y + 2); s.Insert("DELETE");
        Assert.Equal("a,c", Texts(s));
        s.Insert("UNDO");
        Assert.Equal("a,b,c", Texts(s));
        s.Insert("REDO");
        Assert.Equal("a,c", Texts(s));
        // The undos first restore b and then remove the typed c and b, leaving "a".
        s.Insert("UNDO"); s.Insert("UNDO"); s.Insert("UNDO");
        Assert.Equal("a", Texts(s));
        // A new edit after undo drops the redo history, so REDO leaves "a,x".
        s.Insert("x");
        s.Insert("REDO");
        Assert.Equal("a,x", Texts(s));
    }

    [Fact]
    public void ColourAndSize()
    {
        canv s = SheetTests.Sheet(null, "a", "b", "c");
        var c = s.canvasControl1;
        s.Insert("UP");
        // Code 0 sets the text colour and 1 the background.
        s.SetColor(Color.Red, 0); s.SetColor(Color.Yellow, 1);
        // Each step changes the size by one, reaching 12.
        s.SetSize(1); s.SetSize(1);
        Assert.Equal(new object[] { Color.Red, Color.Yellow, 12f }, new object[] { c.Cur.Fore, c.Cur.Back, c.Cur.Size });
        // A large negative step stops at size 1 for every region.
        s.Insert("SELECTALL"); s.SetSize(-100);
        Assert.All(c.Regions, r => Assert.Equal(1, r.Size));
        // Each size change is its own undo step: c goes from 1 back to 12, then to 11.
        s.Insert("UNDO"); s.Insert("UNDO");
        Assert.Equal(11, c.Regions.Single(r => r.Text == "c").Size);
    }
}

public class FileTests
{
    /// <summary>
    /// The example sheet is read from the test assembly's folder.
    /// </summary>
    static string Example = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "example.xml");

    [Fact]
    public void OpenComputesOnlyWhenAsked()
    {
        canv s = SheetTests.Sheet(null);
        // With false only the texts appear; with true "a*3+1" gets its result and its stored blue
        // colour.
        s.OpenCanvas(Example, false);
        Assert.Equal(new[] { "Пример листа", "a:=2", "a*3+1", "a*sin(x)" }, SheetTests.Shown(s));
        s.OpenCanvas(Example, true);
        Assert.Equal("a*3+1 = 7", SheetTests.Shown(s)[2]);
        Assert.Equal(Color.Blue.ToArgb(), s.canvasControl1.Regions[2].Fore.ToArgb());
    }

    [Fact]
    public void ExportWritesThePage()
    {
        canv s = SheetTests.Sheet(null);
        s.OpenCanvas(Example, true);
        // This types an undefined "b" at (200, 50) so the export includes an error result.
        s.canvasControl1.P = new Point(200, 50);
        s.Insert("b"); s.Insert("=");
        string file = System.IO.Path.GetTempFileName();
        // The export places each region at an absolute position, wraps results in a span that is
        // red for errors, and embeds images as base64 PNG.
        s.canvasControl1.ExportHTML(file);
        string h = System.IO.File.ReadAllText(file);
        Assert.Contains("color:Blue;background:none\">a*3+1<span> = 7</span>", h);
        Assert.Contains("b<span style=\"color:red\"> = не определено: b</span>", h);
        Assert.Contains("<img style=\"position:absolute;left:20px;top:110px;\" src=\"data:image/png;base64,", h);
    }
}
