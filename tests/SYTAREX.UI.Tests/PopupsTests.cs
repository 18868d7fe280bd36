/*
 * Tests the popup controls: a Popover that opens its content in a drop-down laid over itself, an
 * InfoTip bulb whose tip shows HTML in a resource template, and the SuperTooltip extender that
 * shows a titled tip below a control or tool-strip item. Each test builds and hosts a control,
 * drives pointer, click and timer-tick handlers, and then checks private fields, bounds, rendered
 * pixels and the order of raised events. Engine, a RealProxy, takes the place of the web browser's
 * engine so the HTML handed to the tip can be read back and compared with the template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using SYTAREX.UI.Popups;
using SYTAREX.UI.Services;
using Xunit;

namespace SYTAREX.UI.Tests
{
    public class PopupsTests
    {
        /// <summary>
        /// Reads the UI assembly's resources by base name, so the tests can compare against the
        /// same bulb bitmaps and InfoTip HTML template that the controls load.
        /// </summary>
        static readonly ResourceManager Res = new ResourceManager("SYTAREX.UI.Properties.Resources", typeof(Popup).Assembly);

        /// <summary>
        /// Popover content whose requested size is whatever Want holds, letting a test choose the
        /// drop-down size; until it is set, Want is Size.Empty.
        /// </summary>
        class SizedContent : PopoverContent
        {
            /// <summary>
            /// Public field read on every GetPopupSize call, so a handler can change it between or
            /// just before openings.
            /// </summary>
            public Size Want;
            public override Size GetPopupSize(Popover Parent) { return Want; }
        }

        /// <summary>
        /// Builds a popover at (30, 40), 90×30, around the given content and appends each of its
        /// four open and close events to log, so tests can assert both which events fire and their
        /// order.
        /// </summary>
        static Popover NewPopover(List<string> log, PopoverContent content)
        {
            var pop = new Popover { Location = new Point(30, 40), Size = new Size(90, 30), Content = content };
            pop.BeforePopoverOpen += s => log.Add("BeforeOpen");
            pop.AfterPopoverOpen += s => log.Add("AfterOpen");
            pop.BeforePopoverClose += s => log.Add("BeforeClose");
            pop.AfterPopoverClose += s => log.Add("AfterClose");
            return pop;
        }

        [Fact]
        public void PopoverOpensContentOverItselfAndClosesWhenPointerLeavesContent()
        {
            var log = new List<string>();
            var content = new SizedContent();
            var pop = NewPopover(log, content);
            // Raised before sizing: the handler can set what GetPopupSize reads.
            pop.BeforePopoverOpen += s => content.Want = new Size(120, 60);
            using (var f = Ui.Host(pop))
            {
                Ui.Enter(pop);
                // The drop-down is a private field, read after entering so it exists by then.
                var dd = (ToolStripDropDown)Ui.Field(pop, "_dropDown");
                Assert.True(dd.Visible);
                // The drop-down's top-left is the popover's location in screen coordinates, but
                // its size is the 120×60 set in the BeforePopoverOpen handler, not the popover's
                // own 90×30.
                Assert.Equal(new Rectangle(f.PointToScreen(pop.Location), new Size(120, 60)), dd.Bounds);
                // Leaving onto a child inside the drop-down keeps it open.
                Cursor.Position = new Point(dd.Left + 10, dd.Top + 10);
                Ui.Leave(content);
                Assert.True(dd.Visible);
                // Twenty pixels past the drop-down's bottom-right corner the pointer is outside,
                // so the next leave closes it.
                Cursor.Position = new Point(dd.Right + 20, dd.Bottom + 20);
                Ui.Leave(content);
                Assert.False(dd.Visible);
                // One full cycle raises each event exactly once, the two open events before the
                // two close events.
                Assert.Equal(new[] { "BeforeOpen", "AfterOpen", "BeforeClose", "AfterClose" }, log);
                // Leaving the popup over a child closes it too.
                var child = new Panel { Size = new Size(40, 40) };
                content.Controls.Add(child);
                Ui.Enter(pop);
                // Read again after reopening, so the check holds whether or not a new drop-down is
                // made for each opening.
                dd = (ToolStripDropDown)Ui.Field(pop, "_dropDown");
                Assert.True(dd.Visible);
                // The pointer still sits outside the drop-down from the earlier step, so leaving
                // the child closes the popup.
                Ui.Leave(child);
                Assert.False(dd.Visible);
                // A leave on the content after it has closed must not throw, since an exception
                // would fail the test.
                Ui.Leave(content);
            }
        }

        /// <summary>
        /// With null Content, entering creates no drop-down and raises none of the four events, not
        /// even BeforePopoverOpen.
        /// </summary>
        [Fact]
        public void PopoverWithoutContentOpensNothing()
        {
            var log = new List<string>();
            var pop = NewPopover(log, null);
            using (Ui.Host(pop))
            {
                Ui.Enter(pop);
                Assert.Null(Ui.Field(pop, "_dropDown"));
                Assert.Empty(log);
            }
        }

        [Fact]
        public void PopoverReopensAndOpensReplacedContentAtItsOwnSize()
        {
            var log = new List<string>();
            var pop = NewPopover(log, new SizedContent { Want = new Size(50, 50) });
            using (Ui.Host(pop))
            {
                // Puts the pointer at the screen origin, away from the drop-down, so the following
                // leave closes the first content.
                Cursor.Position = new Point(0, 0);
                Ui.Enter(pop);
                Ui.Leave(pop.Content);
                // A plain PopoverContent, not a SizedContent, so it has no Want to size it.
                var content = new PopoverContent();
                pop.Content = content;
                Ui.Enter(pop);
                var dd = (ToolStripDropDown)Ui.Field(pop, "_dropDown");
                Assert.True(dd.Visible);
                // The new content is placed inside the drop-down.
                Assert.Same(dd, content.Parent);
                // The plain content opens at the popover's own 90×30, not at the 50×50 of the
                // content it replaced.
                Assert.Equal(pop.Size, content.Size);
            }
        }

        /// <summary>
        /// Mono's WebBrowser has no engine; this stands in for it and keeps what DocumentText hands over.
        /// </summary>
        class Engine : RealProxy
        {
            /// <summary>
            /// The first proxy; proxies made for Document and DocumentElement share it, so HTML set
            /// through any of them ends up in this one Html field.
            /// </summary>
            readonly Engine _root;
            public string Html;

            /// <summary>
            /// A null root makes the new proxy its own root.
            /// </summary>
            Engine(Type t, Engine root) : base(t) { _root = root ?? this; }

            /// <summary>
            /// Creates a proxy typed as Mono's IWebBrowser, loaded by assembly-qualified name, and
            /// stores its transparent proxy in WebBrowserBase's private webHost field, so the
            /// browser's calls to its engine reach Invoke.
            /// </summary>
            public static Engine Into(WebBrowser w)
            {
                var e = new Engine(Type.GetType("Mono.WebBrowser.IWebBrowser, Mono.WebBrowser"), null);
                typeof(WebBrowserBase).GetField("webHost", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(w, e.GetTransparentProxy());
                return e;
            }

            /// <summary>
            /// set_OuterHTML stores its argument on the root; get_Document and get_DocumentElement
            /// return a new proxy of the property's type sharing that root; other value-type
            /// results get a default instance (0, false); everything else gets null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Type r = ((MethodInfo)call.MethodBase).ReturnType;
                object ret = null;
                // void is excluded because typeof(void) counts as a value type, and
                // Activator.CreateInstance would throw for it.
                if (call.MethodName == "set_OuterHTML")
                    _root.Html = (string)call.Args[0];
                else if (call.MethodName == "get_Document" || call.MethodName == "get_DocumentElement")
                    ret = new Engine(r, _root).GetTransparentProxy();
                else if (r.IsValueType && r != typeof(void))
                    ret = Activator.CreateInstance(r);
                // No out arguments are returned, only the return value and the call's own context.
                return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Samples pixel (8, 8) of the rendered tip, which the tests compare with the same pixel of
        /// the resource bitmaps to tell which bulb is drawn.
        /// </summary>
        static Color Bulb(InfoTip tip) { return Ui.Render(tip).GetPixel(8, 8); }
        static Color Art(string name) { return ((Bitmap)Res.GetObject(name)).GetPixel(8, 8); }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InfoTipOpensBelowBulbWithBodyInTemplate(bool click)
        {
            var tip = new InfoTip { Location = new Point(10, 20) };
            using (Ui.Host(tip))
            {
                var content = (Control)Ui.Field(tip, "_tipContent");
                var engine = Engine.Into((WebBrowser)Ui.Field(content, "webHTML"));
                var popup = (Popup)Ui.Field(tip, "_tipPopup");
                // Raised before the content is applied.
                tip.PopupOpening += (s, e) => { tip.InfoHTML = "<b>Hi</b>"; tip.InfoSize = new Size(200, 90); };
                Ui.Enter(tip);
                // Entering lights the bulb and starts the delay timer.
                Assert.Equal(Art("BulbOn"), Bulb(tip));
                Assert.True(((Timer)Ui.Field(tip, "timer")).Enabled);
                // Both ways of opening, a mouse press at (4, 4) or the timer's tick handler, must
                // give the same result.
                if (click)
                    Ui.Down(tip, 4, 4);
                else
                    Ui.Call(tip, "timer_Tick", tip, EventArgs.Empty);
                Assert.True(popup.Visible);
                // Opening stops the timer, so no later tick reopens the tip.
                Assert.False(((Timer)Ui.Field(tip, "timer")).Enabled);
                // The popup opens 16 pixels below the tip's top-left, in screen coordinates.
                Assert.Equal(tip.PointToScreen(new Point(0, 16)), popup.Location);
                // The content takes the InfoSize set in the PopupOpening handler, so that handler
                // runs before the size is applied.
                Assert.Equal(new Size(200, 90), content.Size);
                Assert.Equal(new Rectangle(Point.Empty, popup.Size), content.Bounds);
                // The HTML handed to the engine is the InfoTipTemplate resource with its %%Body%%
                // token replaced by InfoHTML.
                Assert.Equal(Res.GetString("InfoTipTemplate").Replace("%%Body%%", "<b>Hi</b>"), engine.Html);
                Ui.Leave(tip);
                // Leaving while the popup is open keeps the bulb lit.
                Assert.Equal(Art("BulbOn"), Bulb(tip));
                int repaints = 0;
                // Counts invalidations only from here on, so closing the popup must itself repaint
                // the tip.
                tip.Invalidated += (s, e) => repaints++;
                popup.Close();
                Assert.True(repaints > 0);
                Assert.Equal(Art("BulbOff"), Bulb(tip));
            }
        }

        /// <summary>
        /// Leaving before the timer ticks stops the timer and switches to the BulbOff image.
        /// </summary>
        [Fact]
        public void InfoTipLeavingBeforeTheTickTurnsBulbOffAndStopsTimer()
        {
            var tip = new InfoTip();
            using (Ui.Host(tip))
            {
                Ui.Enter(tip);
                Ui.Leave(tip);
                Assert.False(((Timer)Ui.Field(tip, "timer")).Enabled);
                Assert.Equal(Art("BulbOff"), Bulb(tip));
            }
        }

        /// <summary>
        /// Reads a named string field of the tooltip's private content control.
        /// </summary>
        static string Text(SuperTooltip tips, string field) { return (string)Ui.Field(Ui.Field(tips, "_tipContent"), field); }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SuperTooltipShowsTipBelowComponentAfterInitialDelay(bool item)
        {
            var tips = new SuperTooltip();
            // The button is 300 wide and the tool-strip item fixed at 280 with AutoSize off, so
            // the two cases expect different content widths.
            var button = new Button { Location = new Point(10, 60), Width = 300 };
            var strip = new ToolStrip();
            var tsb = new ToolStripButton("Item") { AutoSize = false, Width = 280 };
            strip.Items.Add(tsb);
            Component c = item ? (Component)tsb : button;
            var img = new Bitmap(32, 32);
            tips.SetToolTip(c, "Title\r\nFirst line\r\nSecond line");
            tips.SetToolTipImage(c, img);
            // The stored text has each CRLF reduced to LF.
            Assert.Equal("Title\nFirst line\nSecond line", tips.GetToolTip(c));
            Assert.Same(img, tips.GetToolTipImage(c));
            using (Ui.Host(button, strip))
            {
                var popup = (Popup)Ui.Field(tips, "_tipPopup");
                var content = (Control)Ui.Field(tips, "_tipContent");
                Ui.Call(c, "OnMouseEnter", EventArgs.Empty);
                // Entering alone shows nothing; the tip waits for the initial-delay tick.
                Assert.False(popup.Visible);
                Ui.Call(tips, "timerInitialDelay_Tick", tips, EventArgs.Empty);
                Assert.True(popup.Visible);
                // For the item, the item's bottom-left inside the strip in screen coordinates; for
                // the button, its own bottom-left.
                Assert.Equal(item ? strip.PointToScreen(new Point(tsb.Bounds.Left, tsb.Bounds.Bottom)) : button.PointToScreen(new Point(0, button.Height)), popup.Location);
                Assert.Equal("Title", Text(tips, "_strTitle"));
                // The first line becomes the title and the remaining lines, still joined by LF,
                // the description.
                Assert.Equal("First line\nSecond line", Text(tips, "_strDescription"));
                Assert.Same(img, Ui.Field(content, "_bmpImage"));
                // The content is as wide as the component: the item's bounds width or the button's
                // 300.
                Assert.Equal(item ? tsb.Bounds.Width : 300, content.Width);
                Assert.Equal(new Rectangle(Point.Empty, popup.Size), content.Bounds);
            }
        }

        /// <summary>
        /// Leave, click, double click and the show-delay tick each hide the tip and leave both
        /// timers stopped.
        /// </summary>
        [Theory]
        [InlineData("OnMouseLeave")]
        [InlineData("OnClick")]
        [InlineData("OnDoubleClick")]
        [InlineData("timerShowDelay_Tick")]
        public void SuperTooltipHidesOnLeaveClickOrShowDelay(string how)
        {
            var tips = new SuperTooltip();
            var button = new Button();
            tips.SetToolTip(button, "Tip");
            using (Ui.Host(button))
            {
                var popup = (Popup)Ui.Field(tips, "_tipPopup");
                Ui.Enter(button);
                Ui.Call(tips, "timerInitialDelay_Tick", tips, EventArgs.Empty);
                Assert.True(popup.Visible);
                // Names starting with "timer" are the tooltip's own handlers; the rest belong to
                // the button.
                if (how.StartsWith("timer"))
                    Ui.Call(tips, how, tips, EventArgs.Empty);
                else
                    Ui.Call(button, how, EventArgs.Empty);
                Assert.False(popup.Visible);
                Assert.False(((Timer)Ui.Field(tips, "timerInitialDelay")).Enabled);
                Assert.False(((Timer)Ui.Field(tips, "timerShowDelay")).Enabled);
            }
        }

        /// <summary>
        /// An image without text shows no tip; GetToolTip returns an empty string both for such a
        /// component and for one never registered, and GetToolTipImage returns null for an
        /// unregistered one.
        /// </summary>
        [Fact]
        public void SuperTooltipWithEmptyTextShowsNothing()
        {
            var tips = new SuperTooltip();
            var button = new Button();
            tips.SetToolTipImage(button, new Bitmap(16, 16));
            Assert.Equal("", tips.GetToolTip(button));
            Assert.Equal("", tips.GetToolTip(new Button()));
            Assert.Null(tips.GetToolTipImage(new Button()));
            using (Ui.Host(button))
            {
                Ui.Enter(button);
                Ui.Call(tips, "timerInitialDelay_Tick", tips, EventArgs.Empty);
                Assert.False(((Popup)Ui.Field(tips, "_tipPopup")).Visible);
            }
        }

        [Fact]
        public void SuperTooltipShowTipOpensAtPoint()
        {
            var tips = new SuperTooltip();
            // Opens at an explicit screen point with title, description, no image and a width of
            // 320.
            tips.ShowTip(new Point(100, 120), "T", "Body", null, 320);
            var popup = (Popup)Ui.Field(tips, "_tipPopup");
            Assert.True(popup.Visible);
            Assert.Equal(new Point(100, 120), popup.Location);
            Assert.Equal(320, ((Control)Ui.Field(tips, "_tipContent")).Width);
            Assert.Equal(new Rectangle(Point.Empty, popup.Size), ((Control)Ui.Field(tips, "_tipContent")).Bounds);
            Assert.Equal("Body", Text(tips, "_strDescription"));
            tips.HideTooltip();
            Assert.False(popup.Visible);
        }

        /// <summary>
        /// Any Control or ToolStripItem can be extended; a bare Component cannot.
        /// </summary>
        [Theory]
        [InlineData(typeof(Button), true)]
        [InlineData(typeof(ToolStripButton), true)]
        [InlineData(typeof(Component), false)]
        public void SuperTooltipExtendsControlsAndToolStripItems(Type type, bool expected)
        {
            Assert.Equal(expected, new SuperTooltip().CanExtend(Activator.CreateInstance(type)));
        }

        [Fact]
        public void SuperTooltipLocalizeReplacesEachTipWithItsTranslation()
        {
            var tips = new SuperTooltip();
            Button save = new Button(), other = new Button();
            tips.SetToolTip(save, "Save\nWrites the file");
            // The translation key is the whole stored text, title and description joined by LF; a
            // tip with no entry keeps its text.
            tips.SetToolTip(other, "Other");
            ((ILocalize)tips).Localize(new sytarexLocalization(new Dictionary<string, string> { { "Save\nWrites the file", "Sichern\nSchreibt die Datei" } }));
            Assert.Equal("Sichern\nSchreibt die Datei", tips.GetToolTip(save));
            Assert.Equal("Other", tips.GetToolTip(other));
        }
    }
}
