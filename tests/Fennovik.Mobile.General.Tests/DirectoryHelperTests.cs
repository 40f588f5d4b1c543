/*
 * Checks that a known special folder maps to an absolute path ending in its name, and that an id
 * the helper does not know throws a plain Exception with a fixed message.
 */
using System;
using Fennovik.Mobile.General;
using Xunit;

namespace Fennovik.Mobile.General.Tests
{
    public class DirectoryHelperTests
    {
        [Fact]
        public void GivesANamedFolderAndThrowsForAnUnknownId()
        {
            string personal = DirectoryHelper.GetFolderPath(DirectoryHelper.SpecialFolders.Personal);
            Assert.StartsWith("/", personal);
            Assert.EndsWith("/coredll-folders/Personal", personal);

            var error = Assert.Throws<Exception>(() => DirectoryHelper.GetFolderPath((DirectoryHelper.SpecialFolders)0x0001));
            Assert.Equal("Cannot get folder path!", error.Message);
        }
    }
}
