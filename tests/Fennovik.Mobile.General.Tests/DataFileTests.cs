/*
 * Checks that DataFile joins the chosen name parts with underscores into a .dat file name in the
 * given folder, dropping characters such as < > and /, and that Save reports whether anything was
 * written. Each test gets a fresh temporary folder from the constructor, and Dispose removes it
 * again.
 */
using System;
using System.IO;
using Fennovik.Mobile.General;
using Xunit;

namespace Fennovik.Mobile.General.Tests
{
    public class DataFileTests : IDisposable
    {
        /// <summary>
        /// The name is unique per test instance, and xUnit builds a new instance for every test, so
        /// tests never see each other's files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "datafile-" + Guid.NewGuid().ToString("N"));
        private readonly DateTime _time = new DateTime(2009, 3, 5, 14, 7, 0);
        private readonly byte[] _data = { 1, 2, 3 };

        public DataFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SavesTheDataUnderTheNameOfItsPartsInOrder()
        {
            var file = new DataFile(_data, _folder, _time, "Site<A>", "AB/12",
                DataFile.NameConventions.Location, DataFile.NameConventions.DateTime, DataFile.NameConventions.SerialNumber);

            Assert.True(file.Save());
            // The date part is the time as yyyyMMddHHmmss, so 2009-03-05 14:07:00 gives
            // 20090305140700.
            Assert.Equal(_data, File.ReadAllBytes(Path.Combine(_folder, "SiteA_20090305140700_AB12.dat")));

            // The same logger read again within the hour keeps the earlier file.
            Assert.True(new DataFile(new byte[] { 4 }, _folder, _time.AddMinutes(45), "Site<A>", "AB/12",
                DataFile.NameConventions.Location, DataFile.NameConventions.DateTime, DataFile.NameConventions.SerialNumber).Save());
            Assert.Equal(_data, File.ReadAllBytes(Path.Combine(_folder, "SiteA_20090305140700_AB12.dat")));
            // 14:07 plus 45 minutes is 14:52, so the second save gets a name of its own and both
            // files remain.
            Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(Path.Combine(_folder, "SiteA_20090305145200_AB12.dat")));
        }

        [Fact]
        public void SkipsEmptyPartsAndWritesNothingWithoutAName()
        {
            Assert.True(new DataFile(_data, _folder, _time, "", "S1",
                DataFile.NameConventions.SerialNumber, DataFile.NameConventions.Location, DataFile.NameConventions.None).Save());
            // The empty location is left out and None adds nothing, so only the serial number
            // names the file.
            Assert.True(File.Exists(Path.Combine(_folder, "S1.dat")));

            Assert.False(new DataFile(_data, _folder, _time, "", "", DataFile.NameConventions.Location, DataFile.NameConventions.SerialNumber).Save());
            Assert.False(new DataFile(null, _folder, _time, "L", "S", DataFile.NameConventions.Location).Save());
            // Neither refused save left a file behind, so S1.dat is the only file in the folder.
            Assert.Single(Directory.GetFiles(_folder));
        }
    }
}
