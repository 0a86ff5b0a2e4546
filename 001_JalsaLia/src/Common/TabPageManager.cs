/*
 * Lets tab pages of a TabControl be hidden and shown again while keeping their original order. The
 * constructor records every page present at that moment with a visible flag, and each change
 * rebuilds the control's page collection from that record.
 */
using System.Windows.Forms;

namespace Talsaro.App.Common
{
    public class TabPageManager
    {
        class TabPageInfo
        {
            public TabPage TabPage;
            public bool Visible;
            public TabPageInfo(TabPage page, bool v) { TabPage = page; Visible = v; }

        }

        /// <summary>
        /// Fixed at construction; pages added to the control later are not tracked and are dropped
        /// on the next rebuild.
        /// </summary>
        private TabPageInfo[] _tabPageInfos;
        private TabControl _tabControl;


        public TabPageManager(TabControl crl) 
        {
            _tabControl = crl;

            _tabPageInfos = new TabPageInfo[_tabControl.TabPages.Count];
            for (int i = 0; i < _tabControl.TabPages.Count; i++)
            {
                _tabPageInfos[i] = new TabPageInfo(_tabControl.TabPages[i], true);
            }
        }

        /// <summary>
        /// index is the page's position at construction, not its position among the pages now
        /// shown; with pages A, B, C and B hidden, index 2 still means C.
        /// </summary>
        public void ChangeTabPageVisible(int index, bool visible)
        {
            if (_tabPageInfos[index].Visible == visible) return;

            _tabPageInfos[index].Visible = visible;

            // TabPage 재구성
            _tabControl.SuspendLayout();
            // Clearing and re-adding in recorded order puts a page shown again back in its
            // original slot instead of at the end.
            _tabControl.TabPages.Clear();
            for (int i = 0; i < _tabPageInfos.Length; i++)
            {
                if (_tabPageInfos[i].Visible)
                {
                    _tabControl.TabPages.Add(_tabPageInfos[i].TabPage);
                }
            }
            _tabControl.ResumeLayout();
        }
    }
}
