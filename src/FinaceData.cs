/*
 * Holds one finance record: the amount as text, a direction flag, content, a note, from, to, a
 * date and a record number. The constructor leaves every string empty, sets the flag to true and
 * stamps the current time, while recNum stays 0. DataForm.InputData copies these properties into
 * its controls and writes any edits back into the same instance.
 */
using System;

namespace Melraria
{
    public class FinaceData
    {
        /// <summary>
        /// Kept as text; DataForm's ReturnNumberFormat gives it a leading minus when type is true,
        /// so "25" is stored as "-25".
        /// </summary>
        private string sum;
        private bool type; //支出为true 收入为false
        private string content;
        private string info;
        private string from;
        private string to;
        private DateTime date;
        private int recNum;
        public string Sum
        {
            get { return sum; }
            set { sum = value; }
        }
        public bool Type
        {
            get { return type; }
            set { type = value; }
        }
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
        public string From
        {
            get { return from; }
            set { from = value; }
        }
        public string To
        {
            get { return to; }
            set { to = value; }
        }
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }
        public int RecNum
        {
            get { return recNum; }
            set { recNum = value; }
        }
        public FinaceData()
        {
            this.sum = string.Empty;
            // True matches putOfData, which the form's designer checks by default.
            this.type = true;
            this.content = string.Empty;
            this.info = string.Empty;
            this.from = string.Empty;
            this.to = string.Empty;
            this.date = System.DateTime.Now;
        }
    }
}
