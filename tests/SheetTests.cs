using System.Linq;
using SMathStudio_PC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SheetTests
{
    // A sheet as the main window makes it at start.
    static canv Sheet()
    {
        MainForm main = new MainForm();
        main.Show();
        return (canv)main.MdiChildren[0];
    }

    [Fact]
    public void StartShowsOneSheetJoinedToTheStatusBar()
    {
        MainForm main = new MainForm();
        main.Show();
        canv sheet = (canv)main.MdiChildren.Single();
        Assert.Same(main.toolStripStatusLabel1, sheet.sbp);
        Assert.Contains(sheet.canvasControl1, sheet.Controls.Cast<object>());
    }

    [Fact]
    public void TypingAndEditing()
    {
        canv s = Sheet();
        var c = s.canvasControl1;
        s.Insert("a+b"); s.Insert("\r"); s.Insert("c");
        Assert.Equal(new[] { "a+b", "c" }, c.Ordered().Select(r => r.Text));
        Assert.True(c.Regions[1].Y > c.Regions[0].Y);
        s.Insert("UP"); s.Insert("LEFT"); s.Insert("BACK"); s.Insert("LEFT"); s.Insert("DELETE");
        Assert.Equal("b", c.Cur.Text);
        s.Insert("TAB"); s.Insert("BACK");
        Assert.Equal(new[] { "b" }, c.Regions.Select(r => r.Text));
        s.Insert("\r"); s.Insert("x:1");
        Assert.Equal("x:=1", c.Cur.Text);
    }
}

public class CalcTests
{
    static canv Sheet(params string[] lines)
    {
        MainForm main = new MainForm();
        main.Show();
        canv s = (canv)main.MdiChildren[0];
        foreach (string l in lines) { foreach (char k in l) s.Insert(k.ToString()); s.Insert("\r"); }
        return s;
    }

    static string[] Results(canv s)
    {
        return s.canvasControl1.Ordered().Select(r => r.Text + r.Result).ToArray();
    }

    [Fact]
    public void EqualsUsesTheDefinitionsAbove()
    {
        canv s = Sheet("x*2=", "a:2", "a*3+1=", "1/3=", "2≡2=", "10/4=", "2^10=", "-2^2=");
        Assert.Equal(new[] { "x*2 = не определено: x", "a:=2", "a*3+1 = 7", "1/3 = 0.3333", "2≡2 = 1", "10/4 = 2.5", "2^10 = 1024", "-2^2 = -4" }, Results(s));
        Assert.StartsWith("Вычисление: ", s.sbp.Text);
    }

    [Fact]
    public void RecalcFollowsAnEditedDefinition()
    {
        canv s = Sheet("a:2", "a*3+1=");
        var c = s.canvasControl1;
        c.Cur = c.Regions[0]; c.Caret = 4;
        s.Insert("BACK"); s.Insert("5");
        Assert.Equal("a*3+1 = 7", Results(s)[1]);
        s.Insert("RECALC");
        Assert.Equal("a*3+1 = 16", Results(s)[1]);
        c.Cur = c.Regions[1]; s.Insert("BACK");
        Assert.Null(c.Regions[1].Result);
    }

    [Fact]
    public void ErrorsAreShownInRed()
    {
        canv s = Sheet("b+1=", "2+=", "=", "■+1=", "sin(1;2)=", "1/0=", "(1+2=");
        Assert.Equal(new[] { "b+1 = не определено: b", "2+ = синтаксическая ошибка", " = пустое выражение",
            "■+1 = не заполнено поле ■", "sin(1;2) = неверное число аргументов: sin", "1/0 = деление на ноль", "(1+2 = синтаксическая ошибка" }, Results(s));
        Assert.All(s.canvasControl1.Regions, r => Assert.True(r.Error));
    }
}

public class SymbolicTests
{
    // Each line is typed into its own region, then cmd is sent with that region current.
    static string[] Run(string cmd, params string[] lines)
    {
        MainForm main = new MainForm();
        main.Show();
        canv s = (canv)main.MdiChildren[0];
        foreach (string l in lines)
        {
            foreach (char k in l) s.Insert(k.ToString());
            if (!l.Contains(":")) s.Insert(cmd);
            s.Insert("\r");
        }
        return s.canvasControl1.Ordered().Where(r => r.Cmd != null).Select(r => r.Text + r.Result).ToArray();
    }

    [Fact]
    public void Commands()
    {
        Assert.Equal(new[] { "x+x → 2*x", "(x+1)^2 → x^2+2*x+1", "a*x → 2*x", "(x-y)/2 → 0.5*x-0.5*y" }, Run("—", "x+x", "(x+1)^2", "a:2", "a*x", "(x-y)/2"));
        Assert.Equal(new[] { "a*(x+a) → a*x+a^2" }, Run("EXPAND", "a:2", "a*(x+a)"));
        Assert.Equal(new[] { "x^3+sin(x) → 3*x^2+cos(x)", "a*x^2/x → 2", "ln(x)*2 → 2*x^(-1)" }, Run("DIFF", "x^3+sin(x)", "a:2", "a*x^2/x", "ln(x)*2"));
        Assert.Equal(new[] { "x^2-4 → -2; 2", "x^2+1 → корней не найдено", "3 → нет неизвестной" }, Run("SOLVE", "x^2-4", "x^2+1", "3"));
        Assert.Equal(new[] { "mat(2;2;1+1;2;3;4) = mat(2;2;2;2;3;4)" }, Run("=", "mat(2;2;1+1;2;3;4)"));
        Assert.Equal(new[] { "mat(2;2;1;2;3;4) → -2", "mat(3;3;0;1;0;1;0;0;0;0;1) → -1" }, Run("DET", "mat(2;2;1;2;3;4)", "mat(3;3;0;1;0;1;0;0;0;0;1)"));
        Assert.Equal(new[] { "4 → 0.25", "mat(2;2;1;2;3;4) → mat(2;2;-2;1;1.5;-0.5)" }, Run("INVERT", "4", "mat(2;2;1;2;3;4)"));
    }

    [Fact]
    public void MatrixIsFilledAtItsPlaceholders()
    {
        MainForm main = new MainForm();
        main.Show();
        canv s = (canv)main.MdiChildren[0];
        s.Insert("mat(2;2)");
        foreach (string k in new[] { "1", "TAB", "2", "TAB", "3", "TAB", "4" }) s.Insert(k);
        s.Insert("DET");
        Assert.Equal("mat(2;2;1;2;3;4) → -2", s.canvasControl1.Cur.Text + s.canvasControl1.Cur.Result);
    }

    [Fact]
    public void ErrorsAreResults()
    {
        Assert.Equal(new[] { "mat(2;3;1;2;3;4;5;6) → матрица не квадратная" }, Run("DET", "mat(2;3;1;2;3;4;5;6)"));
        Assert.Equal(new[] { "0 → деление на ноль", "mat(2;2;1;2;2;4) → матрица вырождена" }, Run("INVERT", "0", "mat(2;2;1;2;2;4)"));
        Assert.Equal(new[] { "2+3 → нет переменной", "x^x → показатель степени должен быть постоянным" }, Run("DIFF", "2+3", "x^x"));
        Assert.Equal(new[] { "mat(2;2;1) = неверное число аргументов: mat", "mat(1;1;5)*2 = ожидалось число, а не матрица" }, Run("=", "mat(2;2;1)", "mat(1;1;5)*2"));
    }
}

public class KindTests
{
    internal static canv Sheet()
    {
        MainForm main = new MainForm();
        main.Show();
        return (canv)main.MdiChildren[0];
    }

    internal static void Click(SMathDecision.CanvasControl c, int x, int y)
    {
        typeof(System.Windows.Forms.Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(c, new object[] { new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0) });
    }

    // Blue pixels (the curve) inside the plot's frame at (20, 20).
    static int Curve(canv s)
    {
        var c = s.canvasControl1;
        var bm = new System.Drawing.Bitmap(c.Width, c.Height);
        c.DrawToBitmap(bm, new System.Drawing.Rectangle(0, 0, c.Width, c.Height));
        int n = 0;
        for (int x = 21; x < 320; x++)
            for (int y = 21; y < 220; y++) if (bm.GetPixel(x, y).ToArgb() == System.Drawing.Color.Blue.ToArgb()) n++;
        return n;
    }

    [Fact]
    public void TextIsNotComputed()
    {
        canv s = Sheet();
        s.Insert("INSERTTEXT");
        foreach (char k in "x:=1") s.Insert(k.ToString());
        Assert.Equal("text", s.canvasControl1.Cur.Kind);
        Assert.Equal("x:=1", s.canvasControl1.Cur.Text);
        Assert.Null(s.canvasControl1.Cur.Result);
    }

    [Fact]
    public void AreaCollapsesAndExpands()
    {
        canv s = Sheet();
        var c = s.canvasControl1;
        s.Insert("INSERTAREA");
        s.Insert("a:2"); s.Insert("\r");
        c.P = new System.Drawing.Point(20, 150);
        s.Insert("a+1"); s.Insert("=");
        Click(c, 300, 20);
        Assert.Equal(new[] { "", "a+1" }, c.Regions.Select(r => r.Text));
        Assert.Equal(50, c.Regions[1].Y);
        s.Insert("RECALC");
        Assert.Equal(" = 3", c.Regions[1].Result);
        Click(c, 300, 20);
        Assert.Equal(150, c.Regions.Single(r => r.Text == "a+1").Y);
        Assert.Equal(3, c.Regions.Count);
    }

    [Fact]
    public void BlankPicture()
    {
        canv s = Sheet();
        s.Insert("INSERTPICTURE");
        var img = s.canvasControl1.Cur.Img;
        Assert.Equal(new System.Drawing.Size(200, 150), img.Size);
        Assert.Equal(System.Drawing.Color.White.ToArgb(), img.GetPixel(100, 75).ToArgb());
    }

    [Fact]
    public void PlotsDrawTheirExpression()
    {
        canv s = Sheet();
        s.Insert("PLOT3|0");
        Assert.Equal("■", s.canvasControl1.Cur.Text);
        Assert.Equal(0, Curve(s));
        s.Insert("b*x");
        Assert.Equal(0, Curve(s));
        s.canvasControl1.Cur.Text = "sin(x)";
        Assert.True(Curve(s) > 200);
        s = Sheet();
        s.Insert("PLOT3|1");
        s.Insert("x^2-y^2");
        Assert.True(Curve(s) > 1000);
    }
}

public class EditTests
{
    static canv Three()
    {
        canv s = KindTests.Sheet();
        foreach (string l in new[] { "a", "b", "c" }) { s.Insert(l); s.Insert("\r"); }
        return s;
    }

    static string Texts(canv s) { return string.Join(",", s.canvasControl1.Ordered().Select(r => r.Text)); }

    [Fact]
    public void ClipboardCopiesCutsAndPastes()
    {
        canv s = Three();
        var c = s.canvasControl1;
        s.Insert("SELECTALL"); s.Insert("COPY");
        KindTests.Click(c, 200, 300); s.Insert("PASTE");
        Assert.Equal("a,b,c,a,b,c", Texts(s));
        KindTests.Click(c, c.Regions[1].X + 2, c.Regions[1].Y + 2); s.Insert("CUT");
        KindTests.Click(c, 20, 400); s.Insert("PASTE");
        Assert.Equal("a,c,a,b,c,b", Texts(s));
        s.Insert("UP"); s.Insert("PASTE");
        Assert.Equal("a,c,a,b,c,bb", Texts(s));
    }

    [Fact]
    public void DeleteUndoRedo()
    {
        canv s = Three();
        var c = s.canvasControl1;
        KindTests.Click(c, c.Regions[1].X + 2, c.Regions[1].Y + 2); s.Insert("DELETE");
        Assert.Equal("a,c", Texts(s));
        s.Insert("UNDO");
        Assert.Equal("a,b,c", Texts(s));
        s.Insert("REDO");
        Assert.Equal("a,c", Texts(s));
        s.Insert("UNDO"); s.Insert("UNDO"); s.Insert("UNDO");
        Assert.Equal("a", Texts(s));
        s.Insert("x");
        s.Insert("REDO");
        Assert.Equal("a,x", Texts(s));
    }

    [Fact]
    public void ColourAndSize()
    {
        canv s = Three();
        var c = s.canvasControl1;
        s.Insert("UP");
        s.SetColor(System.Drawing.Color.Red, 0); s.SetColor(System.Drawing.Color.Yellow, 1);
        s.SetSize(1); s.SetSize(1);
        Assert.Equal(new object[] { System.Drawing.Color.Red, System.Drawing.Color.Yellow, 12f }, new object[] { c.Cur.Fore, c.Cur.Back, c.Cur.Size });
        s.Insert("SELECTALL"); s.SetSize(-100);
        Assert.All(c.Regions, r => Assert.Equal(1, r.Size));
        s.Insert("UNDO"); s.Insert("UNDO");
        Assert.Equal(11, c.Regions.Single(r => r.Text == "c").Size);
    }
}
