using System;
using Melraria.HomeFinance;

namespace Melraria
{
    /// <summary>
    /// Opens DataForm as a calling program does and prints the record it returns; given a report
    /// file's path, shows that report too.
    /// </summary>
    public class Example
    {
        [STAThread]
        public static void Main(string[] args)
        {
            FinaceData data = DataForm.InputData("记一笔", new FinaceData());
            Console.WriteLine("Sum: " + data.Sum);
            Console.WriteLine("Type: " + data.Type);
            Console.WriteLine("Content: " + data.Content);
            Console.WriteLine("From: " + data.From);
            Console.WriteLine("To: " + data.To);
            Console.WriteLine("Date: " + data.Date);
            Console.WriteLine("Info: " + data.Info);
            if (args.Length > 0)
            {
                Reporter.ShowReport(args[0]);
            }
        }
    }
}
