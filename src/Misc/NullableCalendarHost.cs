/*
 * Wraps a MonthCalendar that fills the control, exposes its SelectionStart, and forwards its
 * DateSelected event.
 */
using System;
using System.Windows.Forms;

namespace SYTAREX.UI.Misc
{
    public class NullableCalendarHost : UserControl
    {
        private System.Windows.Forms.MonthCalendar calendar;
        private System.ComponentModel.IContainer components;

        public NullableCalendarHost()
        {
            InitializeComponent();
        }
        public event DateRangeEventHandler DateSelected;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.calendar = new System.Windows.Forms.MonthCalendar();
            this.SuspendLayout();
            // 
            // calendar
            // 
            this.calendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.calendar.Location = new System.Drawing.Point(0, 0);
            this.calendar.Name = "calendar";
            this.calendar.TabIndex = 0;
            this.calendar.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.calendar_DateSelected);
            // 
            // NullableCalendarHost
            // 
            this.Controls.Add(this.calendar);
            this.Name = "NullableCalendarHost";
            this.Size = new System.Drawing.Size(227, 162);
            this.ResumeLayout(false);

        }
        public DateTime SelectionStart
        {
            get { return calendar.SelectionStart; }
            set { calendar.SelectionStart = value; }
        }

        private void calendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            if (DateSelected != null)
            {
                // The event is passed on with the inner calendar as sender, not this host.
                DateSelected(sender, e);
            }
        }
    }
}
