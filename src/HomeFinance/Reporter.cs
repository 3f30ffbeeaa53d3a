/*
 * Shows a text report file in a read-only box, where it can be copied elsewhere, printed or
 * displayed in another font. ShowReport reads the file as GB2312, keeps its path in reportName and
 * opens the form modally. Save As and Print both work from that path, not from the box's text.
 * Printing streams the file line by line through pd_PrintPage, using printFont, which starts as
 * the box's font and follows later font changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Melraria.HomeFinance
{
    public class Reporter : System.Windows.Forms.Form
    {
        private string reportName = string.Empty;
        /// <summary>
        /// Open only while the print menu handler runs; pd_PrintPage keeps reading from it across
        /// pages.
        /// </summary>
        private StreamReader streamToPrint;
        private System.Drawing.Font printFont;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 文件FToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 报表另存为SToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打印PToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设置OToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 字体FToolStripMenuItem;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Reporter));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.文件FToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.报表另存为SToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.打印PToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置OToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.字体FToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox1.Font = new System.Drawing.Font("宋体", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox1.Location = new System.Drawing.Point(0, 24);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(447, 348);
            this.textBox1.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.文件FToolStripMenuItem,
            this.设置OToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(447, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // 文件FToolStripMenuItem
            // 
            this.文件FToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.报表另存为SToolStripMenuItem,
            this.打印PToolStripMenuItem});
            this.文件FToolStripMenuItem.Name = "文件FToolStripMenuItem";
            this.文件FToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.文件FToolStripMenuItem.Text = "文件(&F)";
            // 
            // 报表另存为SToolStripMenuItem
            // 
            this.报表另存为SToolStripMenuItem.Name = "报表另存为SToolStripMenuItem";
            this.报表另存为SToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.报表另存为SToolStripMenuItem.Text = "报表另存为(&S)";
            this.报表另存为SToolStripMenuItem.Click += new System.EventHandler(this.报表另存为SToolStripMenuItem_Click);
            // 
            // 打印PToolStripMenuItem
            // 
            this.打印PToolStripMenuItem.Name = "打印PToolStripMenuItem";
            this.打印PToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.打印PToolStripMenuItem.Text = "打印(&P)";
            this.打印PToolStripMenuItem.Click += new System.EventHandler(this.打印PToolStripMenuItem_Click);
            // 
            // 设置OToolStripMenuItem
            // 
            this.设置OToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.字体FToolStripMenuItem});
            this.设置OToolStripMenuItem.Name = "设置OToolStripMenuItem";
            this.设置OToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.设置OToolStripMenuItem.Text = "设置(&O)";
            // 
            // 字体FToolStripMenuItem
            // 
            this.字体FToolStripMenuItem.Name = "字体FToolStripMenuItem";
            this.字体FToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.字体FToolStripMenuItem.Text = "字体(&F)";
            this.字体FToolStripMenuItem.Click += new System.EventHandler(this.字体FToolStripMenuItem_Click);
            // 
            // Reporter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(447, 372);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Reporter";
            this.Text = "Melraria家庭报表";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region 外部实例化并调用
        public Reporter()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Reads the whole file before the form is shown, then blocks until the form closes and
        /// disposes it.
        /// </summary>
        public static void ShowReport(string fileName)
        {
            StreamReader FileReader = new StreamReader(fileName, System.Text.Encoding.GetEncoding("gb2312"));
            Reporter Form = new Reporter();
            Form.textBox1.Text = FileReader.ReadToEnd();
            Form.reportName = fileName;
            FileReader.Close();
            Form.printFont = Form.textBox1.Font;
            Form.ShowDialog();
            Form.Dispose();
        }
        #endregion

        #region 事件模块

        private void 报表另存为SToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "文本文件|*.txt";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Copies the report file itself; true lets it replace an existing target. Errors are
                // shown in a message box.
                try
                {
                    System.IO.File.Copy(reportName, saveFileDialog1.FileName, true);
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
        }

        private void 打印PToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                PrintDocument pd = new PrintDocument();
                // The stream is opened before the dialog appears, and finally closes it even when
                // the user cancels.
                streamToPrint =
                    new StreamReader(reportName, System.Text.Encoding.GetEncoding("gb2312"));
                try
                {
                    pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                    PrintDialog printDialog = new PrintDialog();
                    printDialog.Document = pd;
                    if (printDialog.ShowDialog() == DialogResult.OK)
                    {
                        // Print raises PrintPage once for each page, all before it returns.
                        pd.Print();
                    }
                }
                finally
                {
                    pd.Dispose();
                    streamToPrint.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float linesPerPage = 0;
            float yPos = 0;
            int count = 0;
            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;
            string line = null;
            linesPerPage = ev.MarginBounds.Height /
               printFont.GetHeight(ev.Graphics);
            while (count < linesPerPage &&
               ((line = streamToPrint.ReadLine()) != null))
            {
                yPos = topMargin + (count *
                   printFont.GetHeight(ev.Graphics));
                ev.Graphics.DrawString(line, printFont, Brushes.Black,
                   leftMargin, yPos, new StringFormat());
                count++;
            }
            // A full page with lines still unread continues on the next page, from the same
            // stream.
            if (line != null && streamToPrint.Peek() >= 0)
            {
                ev.HasMorePages = true;
            }
            else
            {
                ev.HasMorePages = false;
            }
        }
        #endregion

        private void 字体FToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FontDialog fontDialog1 = new FontDialog();
            fontDialog1.Font = this.textBox1.Font;
            if (fontDialog1.ShowDialog() == DialogResult.OK)
            {
                // The new font applies to both the on-screen text and any later printing.
                printFont = this.textBox1.Font = fontDialog1.Font;
            }
        }
    }
}
