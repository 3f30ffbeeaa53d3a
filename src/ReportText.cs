/*
 * A plain holder that pairs a numeric amount with a text description; the constructor sets both
 * fields.
 */
namespace Melraria
{
    public class ReportText
    {
        private double sum;
        private string info;
        public double Sum
        {
            get { return sum; }
            set { sum = value; }
        }
        public string Info
        {
            get { return info; }
            set { info = value; }
        }
        public ReportText(double sum, string info)
        {
            this.sum = sum;
            this.info = info;
        }
    }
}
