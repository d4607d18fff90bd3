/*
 * Writes 42 to launched.txt beside the executable, so a test that launches it can see that it ran.
 */
using System;
using System.IO;

namespace Calc
{
    class Program
    {
        static void Main()
        {
            string output = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launched.txt");
            File.WriteAllText(output, (6 * 7).ToString());
        }
    }
}
