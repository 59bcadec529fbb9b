using System;
using System.IO;
using Stubs.Phone;
using Xunit;

// One phone (and one server on its port) at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenriRo.Tests
{
    /// <summary>Starts the app on the phone as the README's start command does, with app storage of the test's own.</summary>
    static class Phones
    {
        public static PhoneDriver Start(params string[] args)
        {
            string storage = Path.Combine(Path.GetTempPath(), "fenriro-tests", Guid.NewGuid().ToString("N"));
            var all = new string[args.Length + 3];
            args.CopyTo(all, 0);
            all[args.Length] = "--storage";
            all[args.Length + 1] = storage;
            all[args.Length + 2] = "--fresh";
            return PhoneDriver.Start(all);
        }
    }
}
