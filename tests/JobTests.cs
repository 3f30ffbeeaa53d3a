/*
 * Tests the data-entry and report dialogs by calling DataForm.InputData and Reporter.ShowReport
 * and answering each dialog as a user would. Drive runs an entry point while a Windows Forms timer
 * steps through scripted actions in order. Each action comes from On, which waits until its form
 * is the top visible one. Errors raised inside actions go into the shared static failure field and
 * are rethrown once the entry point returns. SetUp restores the settings file before each test,
 * and the printing tests read back the pages that the default printer writes as PDF files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Melraria.HomeFinance;
using NUnit.Framework;

namespace Melraria
{
    /// <summary>
    /// One test a job: each opens its dialog through the public entry point and answers it, and the
    /// dialogs it opens, as a user would.
    /// </summary>
    [TestFixture]
    public class JobTests
    {
        /// <summary>
        /// Reports are written in this encoding and read back with it, so the viewer's text and the
        /// saved copy can be compared exactly.
        /// </summary>
        private static readonly Encoding gb2312 = Encoding.GetEncoding("gb2312");
        /// <summary>
        /// This folder holds the settings file that Items reads; the damage test deletes the whole
        /// folder.
        /// </summary>
        private static readonly string settingsFolder = Path.Combine(Application.StartupPath, "System");
        private static readonly string settings = Path.Combine(settingsFolder, "Config.xml");
        /// <summary>
        /// PrintReport watches this folder for the PDF that the printer produces.
        /// </summary>
        private static readonly string pdfFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        /// <summary>
        /// Shared by timer ticks, posted actions and Drive, which resets it at the start of each
        /// run and throws it at the end.
        /// </summary>
        private static Exception failure;

        [SetUp]
        public void StartFromShippedSettings()
        {
            // The folder has to be recreated first, because the missing-settings case deletes it.
            Directory.CreateDirectory(settingsFolder);
            // Overwrites any settings an earlier test saved, so each test sees only the shipped
            // items.
            File.Copy(Path.Combine(Application.StartupPath, "Config.xml"), settings, true);
        }

        [Test]
        public void ExpenseComesBackSignedNegative()
        {
            // InputData is asserted to return the very object it was given, filled in; the asserts
            // below therefore read that object.
            FinaceData data = new FinaceData();
            DateTime day = new DateTime(2026, 3, 4);
            Drive(delegate { Assert.AreSame(data, DataForm.InputData("记一笔", data)); },
                On("DataForm", delegate(Form form)
                {
                    // A sum typed without a sign comes back negated, because the expense choice is
                    // left as it was and Type comes back true.
                    Find(form, "sumOfData").Text = "12.5";
                    Find(form, "contentOfData").Text = "餐饮";
                    Find(form, "fromOfData").Text = "老公";
                    Find(form, "toOfData").Text = "饭店";
                    Find(form, "memoOfData").Text = "午饭";
                    ((DateTimePicker)Find(form, "dateOfData")).Value = day;
                    // In these tests button1 accepts the entry and button2 cancels it.
                    Click(form, "button1");
                }));
            Assert.AreEqual("-12.5", data.Sum);
            Assert.IsTrue(data.Type);
            Assert.AreEqual("餐饮", data.Content);
            Assert.AreEqual("老公", data.From);
            Assert.AreEqual("饭店", data.To);
            Assert.AreEqual("午饭", data.Info);
            // Only the day is compared, so any time of day carried in Date does not matter.
            Assert.AreEqual(day, data.Date.Date);
        }

        [Test]
        public void IncomeDropsTheSignAndOffersIncomeItems()
        {
            FinaceData data = new FinaceData();
            // A negative starting sum checks that choosing income returns it unsigned: "-30"
            // becomes "30".
            data.Sum = "-30";
            ArrayList offered = new ArrayList();
            Drive(delegate { DataForm.InputData("记一笔", data); },
                On("DataForm", delegate(Form form)
                {
                    ((RadioButton)Find(form, "getOfData")).PerformClick();
                    Find(form, "contentOfData").Text = "工资";
                    // The items are read after the income button is clicked, so they are the list
                    // offered for income.
                    offered.AddRange(((ComboBox)Find(form, "contentOfData")).Items);
                    Click(form, "button1");
                }));
            Assert.AreEqual("30", data.Sum);
            Assert.IsFalse(data.Type);
            Assert.AreEqual(new string[] { "工资", "奖金", "其它" }, offered.ToArray());
        }

        [Test]
        public void CancelAndCloseBoxMarkTheSumOnly()
        {
            // Both ways are expected to give the same result; the way is passed as the assert
            // message, so a failure names the way that broke.
            foreach (string way in new string[] { "取消", "close box" })
            {
                FinaceData data = new FinaceData();
                data.Sum = "-8";
                data.Content = "娱乐";
                Drive(delegate { DataForm.InputData("记一笔", data); },
                    On("DataForm", delegate(Form form)
                    {
                        // The fields are edited before leaving, so the asserts show that those
                        // edits are dropped.
                        Find(form, "sumOfData").Text = "99";
                        Find(form, "contentOfData").Text = "家电";
                        if (way == "取消")
                        {
                            Click(form, "button2");
                        }
                        else
                        {
                            form.Close();
                        }
                    }));
                // On leaving, Sum holds the marker text instead of an amount, and Content keeps
                // the value it had before.
                Assert.AreEqual("取消", data.Sum, way);
                Assert.AreEqual("娱乐", data.Content, way);
            }
        }

        [Test]
        public void NewChoicesAreSavedToTheirListsAndOfferedNextTime()
        {
            ArrayList offered = new ArrayList();
            Drive(delegate { DataForm.InputData("记一笔", new FinaceData()); },
                On("DataForm", delegate(Form form)
                {
                    Find(form, "sumOfData").Text = "5";
                    // The ampersand has to survive being stored in the XML settings and read back.
                    Find(form, "contentOfData").Text = "茶&点";
                    Find(form, "fromOfData").Text = "儿子";
                    Click(form, "button1");
                }));
            // Expense content and the from value are written to their own lists in the settings
            // file.
            Assert.Contains("茶&点", Items("//output/item"));
            Assert.Contains("儿子", Items("//from/item"));
            // A fresh dialog loads its lists from the saved file, so the new values must show up
            // among its items.
            Drive(delegate { DataForm.InputData("记一笔", new FinaceData()); },
                On("DataForm", delegate(Form form)
                {
                    offered.AddRange(((ComboBox)Find(form, "contentOfData")).Items);
                    offered.AddRange(((ComboBox)Find(form, "fromOfData")).Items);
                    ((RadioButton)Find(form, "getOfData")).PerformClick();
                    Find(form, "contentOfData").Text = "稿费";
                    Click(form, "button1");
                }));
            Assert.Contains("茶&点", offered);
            Assert.Contains("儿子", offered);
            // Income content goes to the input list only, not to the expense list.
            Assert.Contains("稿费", Items("//input/item"));
            Assert.IsFalse(Items("//output/item").Contains("稿费"));
        }

        [Test]
        public void DamagedOrMissingSettingsAreRestored()
        {
            foreach (string damage in new string[] { "malformed", "missing" })
            {
                if (damage == "malformed")
                {
                    // Leaves an unclosed element, so the file cannot be parsed.
                    File.WriteAllText(settings, "<settings><content>");
                }
                else
                {
                    // Deleting the folder removes Config.xml along with it.
                    Directory.Delete(settingsFolder, true);
                }
                string message = null;
                ArrayList offered = new ArrayList();
                // The message box must come before the form, so the steps are listed in that
                // order; each waits until its form is on top.
                Drive(delegate { DataForm.InputData("记一笔", new FinaceData()); },
                    On("MessageBoxForm", delegate(Form box)
                    {
                        // Mono draws the message itself and keeps it in no control.
                        message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        // The box's button is found by its caption through Find's button rule.
                        Click(box, "OK");
                    }),
                    On("DataForm", delegate(Form form)
                    {
                        offered.AddRange(((ComboBox)Find(form, "contentOfData")).Items);
                        Click(form, "button2");
                    }));
                Assert.AreEqual("配置文件损坏，将恢复默认设置", message, damage);
                Assert.AreEqual(new string[] { "餐饮", "书籍音像", "家电", "家具", "水电气费", "卫生费", "娱乐" }, offered.ToArray(), damage);
                // The restored defaults are read from the file on disk, so the restore must also
                // have been saved.
                Assert.AreEqual(new string[] { "老公", "老婆" }, Items("//to/item").ToArray(), damage);
            }
        }

        [Test]
        public void ReportIsShownReadOnly()
        {
            // Three lines are enough to check that the viewer shows the report.
            string report = Report(3);
            string shown = null;
            bool readOnly = false;
            Drive(delegate { Reporter.ShowReport(report); },
                On("Reporter", delegate(Form form)
                {
                    shown = Find(form, "textBox1").Text;
                    readOnly = ((TextBox)Find(form, "textBox1")).ReadOnly;
                    form.Close();
                }));
            // The file is decoded as GB2312 here, so any other decoding in the viewer would show
            // different text.
            Assert.AreEqual(File.ReadAllText(report, gb2312), shown);
            Assert.IsTrue(readOnly);
        }

        [Test]
        public void SaveAsCopiesTheReport()
        {
            string report = Report(3);
            string copy = Path.Combine(Application.StartupPath, "copy.txt");
            // Removes any copy left by an earlier run, so only a file this run writes can pass.
            File.Delete(copy);
            Drive(delegate { Reporter.ShowReport(report); },
                On("Reporter", delegate(Form form) { Menu(form, "报表另存为SToolStripMenuItem"); }),
                On("Save As", delegate(Form dialog)
                {
                    foreach (Control control in dialog.Controls)
                    {
                        // The editable combo box is taken to be the file-name field, and the full
                        // path is typed into it.
                        if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDown)
                        {
                            control.Text = copy;
                        }
                    }
                    Click(dialog, "Save");
                }),
                On("Reporter", delegate(Form form) { form.Close(); }));
            // Compares raw bytes, so the copy must keep both the encoding and the line ends.
            Assert.AreEqual(File.ReadAllBytes(report), File.ReadAllBytes(copy));
        }

        [Test]
        public void PrintingFillsAsManyPagesAsTheLinesNeed()
        {
            string[] pages = PrintReport(45, null);
            Assert.AreEqual(2, pages.Length);
            StringAssert.Contains("第1行", pages[0]);
            StringAssert.Contains("第45行", pages[1]);
        }

        [Test]
        public void ChosenFontIsShownAndPrinted()
        {
            Font shown = null;
            // These steps run before the print steps, so the report is printed in the chosen font.
            string[] pages = PrintReport(45, new Func<bool>[]
            {
                On("Reporter", delegate(Form form) { Menu(form, "字体FToolStripMenuItem"); }),
                On("Font", delegate(Form dialog)
                {
                    foreach (Control control in dialog.Controls)
                    {
                        ListBox list = control as ListBox;
                        // The family and size lists are told apart by the items they contain.
                        if (list != null && list.Items.Contains("DejaVu Serif"))
                        {
                            list.SelectedItem = "DejaVu Serif";
                        }
                        else if (list != null && list.Items.Contains("28"))
                        {
                            list.SelectedItem = "28";
                        }
                    }
                    Click(dialog, "OK");
                }),
                On("Reporter", delegate(Form form) { shown = Find(form, "textBox1").Font; })
            });
            Assert.AreEqual("DejaVu Serif", shown.Name);
            Assert.AreEqual(28F, shown.SizeInPoints);
            // 45 lines of 15 point text fit on two pages; at 28 points they need three.
            Assert.AreEqual(3, pages.Length);
        }

        /// <summary>
        /// Shows a report of the given number of lines, does the steps first if any, prints it to
        /// the default printer and returns the text of each page of the PDF that cups-pdf writes.
        /// </summary>
        private static string[] PrintReport(int lines, Func<bool>[] first)
        {
            string report = Report(lines);
            Directory.CreateDirectory(pdfFolder);
            // PDFs from earlier runs are recorded, so only a file created by this print is read.
            ArrayList before = new ArrayList(Directory.GetFiles(pdfFolder, "*.pdf"));
            List<Func<bool>> steps = new List<Func<bool>>();
            if (first != null)
            {
                steps.AddRange(first);
            }
            // The print steps always come after any steps passed in.
            steps.Add(On("Reporter", delegate(Form form) { Menu(form, "打印PToolStripMenuItem"); }));
            steps.Add(On("Print", delegate(Form dialog) { Click(dialog, "OK"); }));
            steps.Add(On("Reporter", delegate(Form form) { form.Close(); }));
            Drive(delegate { Reporter.ShowReport(report); }, steps.ToArray());
            // Polls for up to 300 rounds of 100 ms, about 30 seconds.
            for (int wait = 0; wait < 300; wait++)
            {
                foreach (string pdf in Directory.GetFiles(pdfFolder, "*.pdf"))
                {
                    string info;
                    // A new file that pdfinfo cannot read yet is tried again on a later round.
                    if (!before.Contains(pdf) && Run("pdfinfo", "\"" + pdf + "\"", out info) == 0)
                    {
                        // Takes the first line after "Pages:" and trims it: "Pages:          2\n…"
                        // gives 2.
                        int count = int.Parse(info.Substring(info.IndexOf("Pages:") + 6).Split('\n')[0].Trim());
                        string[] pages = new string[count];
                        for (int page = 1; page <= count; page++)
                        {
                            // -f and -l set both the first and last page to the same number, and
                            // "-" sends the text to standard output, which is stored as that page.
                            Run("pdftotext", "-f " + page + " -l " + page + " \"" + pdf + "\" -", out pages[page - 1]);
                        }
                        return pages;
                    }
                }
                Thread.Sleep(100);
            }
            Assert.Fail("no PDF came from the printer");
            return null;
        }

        private static int Run(string program, string arguments, out string output)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before waiting, so the child is not held on a
                // full output pipe.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Writes a GB2312 report of numbered Chinese lines beside the tests.
        /// </summary>
        private static string Report(int lines)
        {
            // Every call overwrites the same file next to the tests.
            string report = Path.Combine(Application.StartupPath, "report.txt");
            StringBuilder text = new StringBuilder();
            for (int line = 1; line <= lines; line++)
            {
                text.Append("第" + line + "行 收入 工资 100" + Environment.NewLine);
            }
            File.WriteAllText(report, text.ToString(), gb2312);
            return report;
        }

        /// <summary>
        /// Runs an XPath query on the current settings file: "//output/item" gives the inner text
        /// of each item under any output element.
        /// </summary>
        private static ArrayList Items(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(settings);
            ArrayList items = new ArrayList();
            foreach (XmlNode item in document.SelectNodes(path))
            {
                items.Add(item.InnerText);
            }
            return items;
        }

        /// <summary>
        /// Runs the entry point while a timer, ticking in the dialogs' own message loops, takes the
        /// steps in turn: each waits until its form is the top one, then acts on it. The action is
        /// posted, not run in the tick, since Mono ticks no timer while a tick waits on a dialog.
        /// A dialog still open after 30 seconds fails the test: every form is closed, so it does not
        /// hang.
        /// </summary>
        private static void Drive(ThreadStart call, params Func<bool>[] steps)
        {
            // done counts the steps taken so far, and end is the 30-second limit that starts when
            // Drive is called.
            int done = 0;
            DateTime end = DateTime.Now.AddSeconds(30);
            failure = null;
            // A Windows Forms timer ticks on the UI thread inside whatever message loop is
            // running, including the loops of modal dialogs.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // Once the limit passes, every tick closes all open forms until the entry point
                // returns; an earlier failure is kept.
                if (DateTime.Now > end)
                {
                    failure = failure ?? new TimeoutException("a dialog was left open");
                    CloseAll();
                }
                else if (done < steps.Length && steps[done]())
                {
                    done++;
                }
            };
            timer.Start();
            try
            {
                // Blocks until the entry point's dialogs have closed.
                call();
            }
            finally
            {
                // Disposing stops the timer, so it cannot tick into the next test.
                timer.Dispose();
            }
            if (failure != null)
            {
                throw failure;
            }
            // Fails when the entry point returned before every step's form came up.
            Assert.AreEqual(steps.Length, done, "steps answered");
        }

        /// <summary>
        /// A step for Drive: the form is named by its type or its title.
        /// </summary>
        private static Func<bool> On(string name, Action<Form> act)
        {
            return delegate
            {
                Form top = null;
                // The last visible form in OpenForms is taken as the top one.
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible)
                    {
                        top = form;
                    }
                }
                // Matches either the form's class name, such as "DataForm", or its title, such as
                // "Save As".
                if (top == null || (top.GetType().Name != name && top.Text != name))
                {
                    return false;
                }
                top.BeginInvoke((MethodInvoker)delegate
                {
                    try
                    {
                        act(top);
                    }
                    catch (Exception e)
                    {
                        // The error is stored and every form closed, so the entry point returns
                        // and Drive rethrows it.
                        failure = e;
                        CloseAll();
                    }
                });
                // The step counts as taken once its action is posted, before that action has run.
                return true;
            };
        }

        private static void CloseAll()
        {
            // Iterates over a copy, because closing a form changes OpenForms during the loop.
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                if (form.Visible)
                {
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Searches only the parent's direct children; buttons also match by caption, as "OK" does
        /// in the message box.
        /// </summary>
        private static Control Find(Control parent, string name)
        {
            foreach (Control control in parent.Controls)
            {
                if (control.Name == name || (control is Button && control.Text == name))
                {
                    return control;
                }
            }
            // An absent control makes the action throw, which On turns into a test failure.
            throw new ArgumentException("no control " + name);
        }

        private static void Click(Form form, string name)
        {
            ((Button)Find(form, name)).PerformClick();
        }

        /// <summary>
        /// Looks only at the first level of items under each top menu of menuStrip1; every item
        /// with a matching name is clicked, and a name that is not found is ignored without any
        /// error.
        /// </summary>
        private static void Menu(Form form, string name)
        {
            foreach (ToolStripMenuItem menu in ((MenuStrip)Find(form, "menuStrip1")).Items)
            {
                foreach (ToolStripItem item in menu.DropDownItems)
                {
                    if (item.Name == name)
                    {
                        item.PerformClick();
                    }
                }
            }
        }
    }
}
