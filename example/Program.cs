using System;

namespace Example
{
    /// <summary>
    /// Usage: Example.exe &lt;command&gt; &lt;input file&gt;. Each command does the host's part for one
    /// kind of job and prints the result.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.Error.WriteLine("usage: Example.exe <command> <input file>");
            return 2;
        }
    }
}
