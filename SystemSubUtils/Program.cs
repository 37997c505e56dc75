/*
 * Holds an empty Main entry point, so running it does nothing.
 */
using System.Security.Cryptography;
using System.Sub.Utils;
    
namespace System.Sub.Utils
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
