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
