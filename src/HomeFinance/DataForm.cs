/*
 * Shows a modal dialog that edits one FinaceData record and keeps the choice lists for the
 * content, from and to boxes in System\Config.xml under the startup path. InputData copies the
 * record into the controls, and Initialize reads the four lists from the file into ArrayLists and
 * fills the combo boxes. If loading fails, a default file is written and loading is tried again.
 * The OK button sets the amount's sign from the chosen direction and adds newly typed values to
 * the lists. Every close, whether OK or cancel, raises FormClosing, which writes all four lists
 * back, so the file is rewritten each time the dialog closes.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Melraria.HomeFinance
{
    public class DataForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox sumOfData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton putOfData;
        private System.Windows.Forms.RadioButton getOfData;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox memoOfData;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.DateTimePicker dateOfData;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox contentOfData;
        private System.Windows.Forms.ComboBox toOfData;
        private System.Windows.Forms.ComboBox fromOfData;
        /// <summary>
        /// Set only by the OK button; InputData reads it after ShowDialog returns to tell OK apart
        /// from cancel, and closing the window also leaves it false.
        /// </summary>
        private bool ok;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataForm));
            this.sumOfData = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.putOfData = new System.Windows.Forms.RadioButton();
            this.getOfData = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.memoOfData = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.dateOfData = new System.Windows.Forms.DateTimePicker();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.contentOfData = new System.Windows.Forms.ComboBox();
            this.toOfData = new System.Windows.Forms.ComboBox();
            this.fromOfData = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // sumOfData
            // 
            this.sumOfData.Location = new System.Drawing.Point(59, 6);
            this.sumOfData.Name = "sumOfData";
            this.sumOfData.Size = new System.Drawing.Size(100, 21);
            this.sumOfData.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "金额";
            // 
            // putOfData
            // 
            this.putOfData.AutoSize = true;
            this.putOfData.Checked = true;
            this.putOfData.Location = new System.Drawing.Point(12, 33);
            this.putOfData.Name = "putOfData";
            this.putOfData.Size = new System.Drawing.Size(47, 16);
            this.putOfData.TabIndex = 1;
            this.putOfData.TabStop = true;
            this.putOfData.Text = "支出";
            this.putOfData.UseVisualStyleBackColor = true;
            this.putOfData.CheckedChanged += new System.EventHandler(this.putOfData_CheckedChanged);
            // 
            // getOfData
            // 
            this.getOfData.AutoSize = true;
            this.getOfData.Location = new System.Drawing.Point(64, 33);
            this.getOfData.Name = "getOfData";
            this.getOfData.Size = new System.Drawing.Size(47, 16);
            this.getOfData.TabIndex = 2;
            this.getOfData.Text = "收入";
            this.getOfData.UseVisualStyleBackColor = true;
            this.getOfData.CheckedChanged += new System.EventHandler(this.getOfData_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 12);
            this.label2.TabIndex = 5;
            this.label2.Text = "内容";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(168, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "备注";
            // 
            // memoOfData
            // 
            this.memoOfData.Location = new System.Drawing.Point(203, 6);
            this.memoOfData.Multiline = true;
            this.memoOfData.Name = "memoOfData";
            this.memoOfData.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.memoOfData.Size = new System.Drawing.Size(111, 124);
            this.memoOfData.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 12);
            this.label4.TabIndex = 11;
            this.label4.Text = "去向";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 85);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "出自";
            // 
            // dateOfData
            // 
            this.dateOfData.Location = new System.Drawing.Point(14, 136);
            this.dateOfData.Name = "dateOfData";
            this.dateOfData.Size = new System.Drawing.Size(145, 21);
            this.dateOfData.TabIndex = 12;
            this.dateOfData.TabStop = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(170, 136);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(69, 23);
            this.button1.TabIndex = 14;
            this.button1.Text = "确定";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(245, 136);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(69, 23);
            this.button2.TabIndex = 15;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // contentOfData
            // 
            this.contentOfData.FormattingEnabled = true;
            this.contentOfData.Location = new System.Drawing.Point(59, 58);
            this.contentOfData.Name = "contentOfData";
            this.contentOfData.Size = new System.Drawing.Size(100, 20);
            this.contentOfData.TabIndex = 3;
            // 
            // toOfData
            // 
            this.toOfData.FormattingEnabled = true;
            this.toOfData.Location = new System.Drawing.Point(59, 109);
            this.toOfData.Name = "toOfData";
            this.toOfData.Size = new System.Drawing.Size(100, 20);
            this.toOfData.TabIndex = 5;
            // 
            // fromOfData
            // 
            this.fromOfData.FormattingEnabled = true;
            this.fromOfData.Location = new System.Drawing.Point(59, 83);
            this.fromOfData.Name = "fromOfData";
            this.fromOfData.Size = new System.Drawing.Size(100, 20);
            this.fromOfData.TabIndex = 4;
            // 
            // DataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 165);
            this.Controls.Add(this.fromOfData);
            this.Controls.Add(this.toOfData);
            this.Controls.Add(this.contentOfData);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.dateOfData);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.memoOfData);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.getOfData);
            this.Controls.Add(this.putOfData);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.sumOfData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DataForm";
            this.Text = "DataForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DataForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Backing lists for the choices: input fills contentOfData when getOfData is checked,
        /// output when putOfData is, and from and to fill their own boxes. They start empty for
        /// each form, Initialize appends the file's items, OK appends new entries, and SaveSettings
        /// writes each list out whole.
        /// </summary>
        private System.Collections.ArrayList input = new System.Collections.ArrayList();
        private System.Collections.ArrayList output = new System.Collections.ArrayList();
        private System.Collections.ArrayList from = new System.Collections.ArrayList();
        private System.Collections.ArrayList to = new System.Collections.ArrayList();

        public DataForm()
        {
            InitializeComponent();
        }

        #region 事件响应

        /// <summary>
        /// Any typed value, trimmed, that is not empty and not yet among the choices is added to its
        /// backing list before Close.
        /// Close raises FormClosing, which saves, so new entries reach the file only if these adds
        /// happen first.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            // Set before Close, because InputData reads it only after the dialog has closed.
            ok = true;
            // Fixes the sign in sumOfData.Text before InputData copies it into the record.
            ReturnNumberFormat();
            // The content box holds only the list of the current direction, so a new value goes to
            // output when putOfData is checked and to input otherwise.
            if (this.contentOfData.Text.Trim().Length > 0 && !this.contentOfData.Items.Contains(this.contentOfData.Text.Trim()))
            {
                if (putOfData.Checked)
                {
                    this.output.Add(contentOfData.Text.Trim());
                }
                else
                {
                    this.input.Add(contentOfData.Text.Trim());
                }
            }
            if (this.toOfData.Text.Trim().Length > 0 && !this.toOfData.Items.Contains(this.toOfData.Text.Trim()))
            {
                this.to.Add(toOfData.Text.Trim());
            }
            if (this.fromOfData.Text.Trim().Length > 0 && !this.fromOfData.Items.Contains(this.fromOfData.Text.Trim()))
            {
                this.from.Add(fromOfData.Text.Trim());
            }
            Close();
        }

        /// <summary>
        /// Puts the sign in the amount text to match the direction. With put checked, "25" becomes
        /// "-25" and "-25" stays as it is. With get checked, every minus is removed, so "-25"
        /// becomes "25". Empty text becomes "-" under put. No number parsing is done.
        /// </summary>
        private void ReturnNumberFormat()
        {
            if (this.putOfData.Checked)
            {
                if (!sumOfData.Text.StartsWith("-"))
                {
                    this.sumOfData.Text = "-" + this.sumOfData.Text;
                }
            }
            else if (this.getOfData.Checked)
            {
                this.sumOfData.Text = this.sumOfData.Text.Replace("-", "");
            }
        }

        /// <summary>
        /// Leaves ok false, so InputData takes its cancel branch; FormClosing still saves the
        /// lists.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        #endregion
        #region Put和Get确认了之后，需要将备选列表可用性进行设定

        /// <summary>
        /// Switching between the radio buttons raises CheckedChanged on both of them, so the
        /// content list is rebuilt twice; each rebuild clears the box first.
        /// </summary>
        private void getOfData_CheckedChanged(object sender, System.EventArgs e)
        {
            RebuildContent();
        }

        #endregion
        /// <summary>
        /// Appends the text of every item element under each input element in Config.xml to the
        /// input list. It clears the content box but does not refill it; RebuildContent does that.
        /// A missing or malformed file throws here, and Initialize handles it.
        /// </summary>
        private void GetInputList()
        {
            contentOfData.Items.Clear();
            XmlDocument xmldocin = new XmlDocument();
            // A null resolver stops the document from fetching external DTDs or entities that the
            // file may reference.
            xmldocin.XmlResolver = null;
            String fileName = Application.StartupPath + "\\System\\Config.xml";
            xmldocin.Load(fileName);
            XmlNodeList node;
            // The "//" path matches input elements at any depth; the file written by SaveSettings
            // places input under settings/content.
            node = xmldocin.SelectNodes("//input");
            foreach (XmlNode a in node)
            {
                XmlNodeReader reader = new XmlNodeReader(a);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "item":
                                // ReadString returns the text content of the item element, and
                                // that text becomes one choice.
                                input.Add(reader.ReadString());
                                break;
                            default:
                                break;
                        }
                    }
                }
                reader.Close();
            }
        }
        /// <summary>
        /// Opens the dialog modally for originalData and returns the same instance. On OK, every
        /// field and Type are overwritten from the controls. On cancel, only Sum changes, to the
        /// same text as the cancel button's caption, which callers can check. The form is disposed
        /// on both paths.
        /// </summary>
        public static FinaceData InputData(string Title, FinaceData originalData)
        {
            DataForm Form = new DataForm();
            Form.Text = Title;
            Form.sumOfData.Text = originalData.Sum;
            Form.contentOfData.Text = originalData.Content;
            Form.fromOfData.Text = originalData.From;
            Form.toOfData.Text = originalData.To;
            Form.dateOfData.Value = originalData.Date;
            Form.memoOfData.Text = originalData.Info;
            // Type true selects putOfData. Setting getOfData raises CheckedChanged before
            // Initialize has loaded any lists, so that rebuild yields an empty box until
            // Initialize rebuilds it.
            if (originalData.Type)
            {
                Form.putOfData.Checked = true;
            }
            else
            {
                Form.getOfData.Checked = true;
            }
            // Initialize must run after the radio choice is set, because RebuildContent picks the
            // list from getOfData.Checked.
            Form.Initialize();
            Form.ShowDialog();
            if (Form.ok)
            {
                Form.ok = false;
                originalData.Sum = Form.sumOfData.Text;
                originalData.Content = Form.contentOfData.Text;
                originalData.From = Form.fromOfData.Text;
                originalData.To = Form.toOfData.Text;
                originalData.Date = Form.dateOfData.Value;
                originalData.Info = Form.memoOfData.Text;
                // When neither button is checked, Type keeps its earlier value.
                if (Form.putOfData.Checked)
                {
                    originalData.Type = true;
                }
                else if (Form.getOfData.Checked)
                {
                    originalData.Type = false;
                }
                Form.Dispose();
                return originalData;
            }
            else
            {
                originalData.Sum = "取消";
                Form.Dispose();
                return originalData;
            }
        }
        #region 输出列表读入
        /// <summary>
        /// Same walk as GetInputList, but over output elements, which fill the output list.
        /// </summary>
        private void GetOutputList()
        {
            contentOfData.Items.Clear();
            XmlDocument xmldocout = new XmlDocument();
            xmldocout.XmlResolver = null;
            String fileName = Application.StartupPath + "\\System\\Config.xml";
            xmldocout.Load(fileName);
            XmlNodeList node;
            node = xmldocout.SelectNodes("//output");
            foreach (XmlNode a in node)
            {
                XmlNodeReader reader = new XmlNodeReader(a);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "item":
                                this.output.Add(reader.ReadString());
                                break;
                            default:
                                break;
                        }
                    }
                }
                reader.Close();
            }
        }
        /// <summary>
        /// Unlike the content loaders, this leaves fromOfData untouched; RebuildFromTo fills it
        /// later.
        /// </summary>
        private void GetFromList()
        {
            XmlDocument xmldocfrom = new XmlDocument();
            xmldocfrom.XmlResolver = null;
            String fileName = Application.StartupPath + "\\System\\Config.xml";
            xmldocfrom.Load(fileName);
            XmlNodeList node;
            node = xmldocfrom.SelectNodes("//from");
            foreach (XmlNode a in node)
            {
                XmlNodeReader reader = new XmlNodeReader(a);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "item":
                                this.from.Add(reader.ReadString());
                                break;
                            default:
                                break;
                        }
                    }
                }
                reader.Close();
            }
        }
        /// <summary>
        /// Collects the items under the to element into the to list.
        /// </summary>
        private void GetToList()
        {
            XmlDocument xmldocto = new XmlDocument();
            xmldocto.XmlResolver = null;
            String fileName = Application.StartupPath + "\\System\\Config.xml";
            xmldocto.Load(fileName);
            XmlNodeList node;
            node = xmldocto.SelectNodes("//to");
            foreach (XmlNode a in node)
            {
                XmlNodeReader reader = new XmlNodeReader(a);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "item":
                                this.to.Add(reader.ReadString());
                                break;
                            default:
                                break;
                        }
                    }
                }
                reader.Close();
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the whole config file from the four in-memory lists, in the same layout that
        /// the Get*List methods and BackUpSettings use, and overwrites the old file. An empty list
        /// gives an element with no items.
        /// </summary>
        private void SaveSettings()
        {
            string rootName = "settings";
            string contentName = "content";
            string inputName = "input";
            string outputName = "output";
            string inputItems = string.Empty;
            foreach (string sit in input)
            {
                // Escape turns characters such as & and < into entities, so a typed value cannot
                // break the XML.
                inputItems = inputItems + "\t\t\t<item>" + System.Security.SecurityElement.Escape(sit) + "</item>" + System.Environment.NewLine;
            }
            string outputItems = string.Empty;
            foreach (string sot in output)
            {
                outputItems = outputItems + "\t\t\t<item>" + System.Security.SecurityElement.Escape(sot) + "</item>" + System.Environment.NewLine;
            }
            string fromItems = string.Empty;
            foreach (string sft in from)
            {
                fromItems = fromItems + "\t\t\t<item>" + System.Security.SecurityElement.Escape(sft) + "</item>" + System.Environment.NewLine;
            }
            string toItems = string.Empty;
            foreach (string stt in to)
            {
                toItems = toItems + "\t\t\t<item>" + System.Security.SecurityElement.Escape(stt) + "</item>" + System.Environment.NewLine;
            }
            String fileName = Application.StartupPath + "\\System\\Config.xml";
            // The declared GB2312 encoding matches the encoding WriteText uses, so the file reads
            // back correctly.
            String fileContext = "<?xml version=\"1.0\" encoding=\"GB2312\"?>" + System.Environment.NewLine +
                "<" + rootName + ">" + System.Environment.NewLine +
                "\t" + "<" + contentName + ">" + System.Environment.NewLine +
                "\t\t" + "<" + inputName + ">" + System.Environment.NewLine +
                inputItems +
                "\t\t" + "</" + inputName + ">" + System.Environment.NewLine +
                "\t\t" + "<" + outputName + ">" + System.Environment.NewLine +
                outputItems +
                "\t\t" + "</" + outputName + ">" + System.Environment.NewLine +
                "\t" + "</" + contentName + ">" + System.Environment.NewLine +
                "\t" + "<" + "from" + ">" + System.Environment.NewLine +
                fromItems +
                "\t" + "</" + "from" + ">" + System.Environment.NewLine +
                "\t" + "<" + "to" + ">" + System.Environment.NewLine +
                toItems +
                "\t" + "</" + "to" + ">" + System.Environment.NewLine +
                "</" + rootName + ">";
            WriteText(fileName, fileContext, false);
        }

        /// <summary>
        /// Writes the default config with fixed items for all four lists. It creates the System
        /// folder first, which SaveSettings never does, so on a first run this is the path that
        /// makes the file exist.
        /// </summary>
        private void BackUpSettings()
        {
            System.IO.Directory.CreateDirectory(System.Windows.Forms.Application.StartupPath + "\\System");
            String fileName = Application.StartupPath + "\\System\\Config.xml";
            String fileContext = "<?xml version=\"1.0\" encoding=\"GB2312\"?>" + System.Environment.NewLine +
                "<settings>" + System.Environment.NewLine +
                "\t" + "<content>" + System.Environment.NewLine +
                "\t\t" + "<input>" + System.Environment.NewLine +
                "\t\t\t" + "<item>工资</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>奖金</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>其它</item>" + System.Environment.NewLine +
                "\t\t" + "</input>" + System.Environment.NewLine +
                "\t\t" + "<output>" + System.Environment.NewLine +
                "\t\t\t" + "<item>餐饮</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>书籍音像</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>家电</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>家具</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>水电气费</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>卫生费</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>娱乐</item>" + System.Environment.NewLine +
                "\t\t" + "</output>" + System.Environment.NewLine +
                "\t" + "</content>" + System.Environment.NewLine +
                "\t" + "<from>" + System.Environment.NewLine +
                "\t\t\t" + "<item>老公</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>老婆</item>" + System.Environment.NewLine +
                "\t" + "</from>" + System.Environment.NewLine +
                "\t" + "<to>" + System.Environment.NewLine +
                "\t\t\t" + "<item>老公</item>" + System.Environment.NewLine +
                "\t\t\t" + "<item>老婆</item>" + System.Environment.NewLine +
                "\t" + "</to>" + System.Environment.NewLine +
                "</settings>";
            WriteText(fileName, fileContext, false);
        }

        /// <summary>
        /// With append false, an existing file is truncated and replaced; true would add to its
        /// end. The text is encoded as GB2312.
        /// </summary>
        private void WriteText(string fileName, string content, bool append)
        {
            System.IO.StreamWriter myFile = new System.IO.StreamWriter(fileName, append, System.Text.Encoding.GetEncoding("gb2312"));
            myFile.Write(content);
            myFile.Flush();
            myFile.Close();
        }

        /// <summary>
        /// Runs on every close path, including cancel and the window's close box.
        /// </summary>
        private void DataForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            SaveSettings();
        }
        #region 收支选择action

        private void putOfData_CheckedChanged(object sender, System.EventArgs e)
        {
            RebuildContent();
        }

        /// <summary>
        /// Clears the content box and fills it from input when getOfData is checked, and from
        /// output in every other case.
        /// </summary>
        private void RebuildContent()
        {
            contentOfData.Items.Clear();
            if (getOfData.Checked)
            {
                foreach (string content in input)
                {
                    contentOfData.Items.Add(content);
                }
            }
            else
            {
                foreach (string content in output)
                {
                    contentOfData.Items.Add(content);
                }
            }
        }

        #endregion
        /// <summary>
        /// Loads both content lists before RebuildContent, which reads one of them, and loads from
        /// and to before RebuildFromTo. Any exception shows a message, writes the default file and
        /// calls Initialize again, so loading is retried from the start.
        /// </summary>
        private void Initialize()
        {
            try
            {
                this.GetOutputList();
                this.GetInputList();
                this.RebuildContent();
                this.GetFromList();
                this.GetToList();
                this.RebuildFromTo();
            }
            catch
            {
                MessageBox.Show("配置文件损坏，将恢复默认设置");
                this.BackUpSettings();
                this.Initialize();
            }
        }

        /// <summary>
        /// Appends to the boxes without clearing them; it runs once per successful Initialize.
        /// </summary>
        private void RebuildFromTo()
        {
            foreach (string to in this.to)
            {
                this.toOfData.Items.Add(to);
            }
            foreach (string from in this.from)
            {
                this.fromOfData.Items.Add(from);
            }
        }
    }
}
