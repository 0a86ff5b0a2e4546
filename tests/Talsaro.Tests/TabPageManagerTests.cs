/*
 * Checks that TabPageManager takes pages out of a TabControl and puts them back in their original
 * order.
 */
using System.Linq;
using System.Windows.Forms;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    [Collection("WinForms")]
    public class TabPageManagerTests
    {
        [Fact]
        public void HidesAndShowsPagesInTheirOrder()
        {
            var tabs = new TabControl();
            tabs.TabPages.AddRange(new[] { new TabPage("A"), new TabPage("B"), new TabPage("C") });
            var manager = new TabPageManager(tabs);
            string Pages() => string.Concat(tabs.TabPages.Cast<TabPage>().Select(p => p.Text));

            manager.ChangeTabPageVisible(1, false);
            Assert.Equal("AC", Pages());
            manager.ChangeTabPageVisible(0, false);
            Assert.Equal("C", Pages());
            // Index 1 still means B, its original position, though only C is shown, so B returns
            // ahead of C.
            manager.ChangeTabPageVisible(1, true);
            Assert.Equal("BC", Pages());
        }
    }
}
