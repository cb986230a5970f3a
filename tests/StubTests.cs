/*
 * Checks key handling that depends on the stubs. A printable key opens the editor holding its
 * character, while F5 opens none. Real X key presses move the selection both after a click and
 * after the editor closes by Enter or Escape.
 */
using System.Windows.Forms;
using Xunit;

/// <summary>The control under Mono with stubs/ standing in for user32.dll and imm32.dll.</summary>
public class StubTests
{
    [Fact]
    public void TypedCharactersOpenTheEditorAndOtherKeysDoNot()
    {
        using (var host = new TestHost())
        {
            var cases = new[] { (Keys.A | Keys.Shift, "A"), (Keys.D5, "5"), (Keys.F5, null) };
            foreach (var (key, text) in cases)
            {
                // Every case starts from the same cell, and Escape closes any editor that opened,
                // so the next case starts with none.
                host.Grid.SetCell(4, 1);
                host.Key(key);
                Assert.Equal(text, host.Editor?.Text);
                if (host.Editor != null) { host.Key(Keys.Escape, true); }
            }
        }
    }

    [Fact]
    public void ArrowsMoveAfterAClickAndAfterLeavingTheEditor()
    {
        using (var host = new TestHost())
        {
            var g = host.Grid;
            host.Click(3, 0);
            host.Type(0xFF54); // Down
            Assert.Equal(1, g.SelectedItems[0].Y);

            // x is appended to ABC, and Enter commits the text and closes the editor. Left then
            // moves from column 3 to column 2.
            host.Type(0xFFBF, 'x', 0xFF0D); // F2, x, Enter
            Assert.Equal("ABCx", host.Text(3, 1));
            Assert.Null(host.Editor);
            host.Type(0xFF51); // Left
            Assert.Equal(2, g.SelectedItems[0].X);

            // Escape closes the editor without a change, and Right moves back to column 3.
            host.Type(0xFFBF, 0xFF1B, 0xFF53); // F2, Escape, Right
            Assert.Null(host.Editor);
            Assert.Equal(3, g.SelectedItems[0].X);
        }
    }
}
