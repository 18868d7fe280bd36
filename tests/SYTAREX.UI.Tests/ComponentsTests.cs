/*
 * Checks SystemImageList's per-extension icon cache and its static icon lookups against the shell.
 * It also checks StateItem writing itself and its transitions to XML, reading back, and finding
 * transitions by target. The tree-grid event argument classes are checked for the node they carry
 * and the Cancel flag of the before-events.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using AdvancedDataGridView;
using SYTAREX.UI.Components;
using SYTAREX.UI.StateMachine;
using Xunit;

namespace SYTAREX.UI.Tests
{
    public class ComponentsTests
    {
        [Fact]
        public void CacheIcon_AddsEachExtensionOnceToBothLists()
        {
            // The image list is disposable, so the using block releases it even when an assertion
            // fails.
            using (SystemImageList list = new SystemImageList())
            {
                list.CacheIcon("a.txt");
                list.CacheIcon("b.txt");
                list.CacheIcon("c.log");
                // A second .txt file adds nothing. Keys stay in first-seen order, and the small
                // and large lists hold the same keys.
                Assert.Equal(new[] { ".txt", ".log" }, list.imlSmall.Images.Keys.Cast<string>());
                Assert.Equal(new[] { ".txt", ".log" }, list.imlLarge.Images.Keys.Cast<string>());
                // Index 1 is the .log entry: 16 pixels in the small list and 32 in the large one.
                Assert.Equal(new Size(16, 16), list.imlSmall.Images[1].Size);
                Assert.Equal(new Size(32, 32), list.imlLarge.Images[1].Size);
            }
        }

        [Fact]
        public void GetSmallAndLargeIcon_GiveIconsOfTheirSize()
        {
            Assert.Equal(new Size(16, 16), SystemImageList.GetSmallIcon("a.txt").Size);
            Assert.Equal(new Size(32, 32), SystemImageList.GetLargeIcon("a.txt").Size);
        }

        [Fact]
        public void GetFileIcon_IsNullWhenTheShellFails()
        {
            // Without the file type the shell looks at the path itself, so a missing one fails.
            string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
            Assert.Null(SystemImageList.GetFileIcon(missing, true, false));
            string file = Path.GetTempFileName();
            // The temp file exists, so the shell finds an icon; finally deletes the file even if
            // the assertion throws.
            try { Assert.NotNull(SystemImageList.GetFileIcon(file, true, false)); }
            finally { File.Delete(file); }
        }

        [Fact]
        public void GetFileIcon_GivesAnExistingDirectoryTheFolderIcon()
        {
            string dir = Path.GetTempPath();
            // A single pixel at (8, 8) serves as a fingerprint of the icon. The directory's icon
            // must match what GetSmallIcon gives for the directory and differ from the .txt icon.
            Color folder = SystemImageList.GetFileIcon(dir, true, false).ToBitmap().GetPixel(8, 8);
            Assert.Equal(folder, SystemImageList.GetSmallIcon(dir).ToBitmap().GetPixel(8, 8));
            Assert.NotEqual(folder, SystemImageList.GetSmallIcon("a.txt").ToBitmap().GetPixel(8, 8));
        }

        /// <summary>
        /// Builds a fresh document with a States root, which gives XmlAppend a parent owned by a
        /// document.
        /// </summary>
        static XmlElement Group()
        {
            XmlDocument doc = new XmlDocument();
            return (XmlElement)doc.AppendChild(doc.CreateElement("States"));
        }

        [Fact]
        public void XmlAppend_WritesTheStateWithAChildPerTransition()
        {
            StateItem open = new StateItem("Open", "Being edited") { RecordLock = true };
            open.Transitions.Add("close", new StateTransition { To = new StateItem("Closed", "Done") });
            open.Transitions.Add("keep", new StateTransition { To = open });
            XmlElement group = Group();
            // XmlAppend appends to the given parent and returns the new element. Transitions are
            // written in insertion order and carry only the target's name, so the self-transition
            // writes To="Open".
            XmlElement state = open.XmlAppend(group);
            Assert.Same(group.FirstChild, state);
            Assert.Equal("<States><State Name=\"Open\" Description=\"Being edited\" RecordLock=\"True\">"
                + "<Transition To=\"Closed\" /><Transition To=\"Open\" /></State></States>", group.OuterXml);
        }

        [Theory]
        [InlineData(true, true)]
        [InlineData(false, false)]
        public void XMLLoad_ReadsWhatXmlAppendWrote(bool recordLock, bool written)
        {
            XmlElement node = new StateItem("Open", "Being edited") { RecordLock = recordLock }.XmlAppend(Group());
            // In the false case the attribute is removed, so the test checks that a missing
            // RecordLock is read as false.
            if (!written) node.RemoveAttribute("RecordLock");
            // Starting at true makes the false case fail if XMLLoad left the field as it was.
            StateItem state = new StateItem { RecordLock = true };
            state.XMLLoad(node);
            Assert.Equal(new object[] { "Open", "Being edited", recordLock }, new object[] { state.Name, state.Description, state.RecordLock });
        }

        [Fact]
        public void GetTransitionsToState_FindsTransitionsByTarget()
        {
            StateItem open = new StateItem("Open", ""), closed = new StateItem("Closed", "");
            StateTransition close = new StateTransition { To = closed }, again = new StateTransition { To = closed };
            open.Transitions.Add("close", close);
            open.Transitions.Add("reopen", new StateTransition { To = open });
            open.Transitions.Add("again", again);
            // Matching is by reference and in insertion order. A new StateItem with the same name
            // matches nothing.
            Assert.Equal(new[] { close, again }, open.GetTransitionsToState(closed));
            Assert.Empty(open.GetTransitionsToState(new StateItem("Closed", "")));
        }

        [Fact]
        public void TreeGridEventArgs_CarryTheNodeAndTheBeforeEventsCancel()
        {
            // Cancel can be set on the collapsing and expanding arguments, and all four argument
            // types return the node they were built with.
            TreeGridNode node = new TreeGridNode();
            CollapsingEventArgs collapsing = new CollapsingEventArgs(node) { Cancel = true };
            ExpandingEventArgs expanding = new ExpandingEventArgs(node) { Cancel = true };
            Assert.True(collapsing.Cancel && expanding.Cancel);
            Assert.All(new[] { collapsing.Node, expanding.Node, new CollapsedEventArgs(node).Node, new ExpandedEventArgs(node).Node }, n => Assert.Same(node, n));
        }
    }
}
