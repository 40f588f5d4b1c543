/*
 * Exercises the generated table classes against the database: saving and querying loggers; saving,
 * selecting, ordering and overwriting 64-byte data blocks; deleting blocks inside a transaction
 * scope; filling a diver number from a property table; and numbering log lines. The constructor
 * points DatabaseConnection at the configured database before each test, so every Save and Load
 * below runs on that connection. Each test makes its logger under a fresh random MAC address. It
 * then filters its queries by that address or by the logger's LgId, so rows that other tests leave
 * in the shared file do not change the counts it checks.
 */
using System;
using System.Linq;
using EntitySpaces.Interfaces;
using Fennovik.Mobile.Data;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.General;
using Xunit;

namespace Fennovik.Mobile.Data.Tests
{
    /// <summary>
    /// The generated data objects against the database file the build lays beside the tests.
    /// Every test works on a logger with a MAC address of its own.
    /// </summary>
    public class DatabaseObjectTests
    {
        /// <summary>
        /// System.Random is not thread-safe, so this one shared instance is only used under a lock
        /// in NewMacAddress.
        /// </summary>
        private static readonly Random Random = new Random();
        /// <summary>
        /// A fixed time with whole seconds, compared for equality after a round trip through the
        /// database.
        /// </summary>
        private readonly DateTime _time = new DateTime(2010, 6, 1, 12, 30, 15);

        public DatabaseObjectTests()
        {
            // As MobileApplication.InitApplication and every constructor that logs do.
            DatabaseConnection.ConnectionString = MobileSettings.Instance.DatabaseConnectionString;
            DatabaseConnection.DatabaseName = MobileSettings.Instance.DatabaseName;
            // Both settings are assigned before connecting, and connecting comes before any Save
            // or Load in the tests.
            DatabaseConnection.ConnectToDatabase();
        }

        private static string NewMacAddress()
        {
            // Eight random bytes as upper-case hex joined by colons, for example
            // 0A:FF:10:00:3C:9B:72:E4, which is 23 characters.
            var bytes = new byte[8];
            lock (Random)
                Random.NextBytes(bytes);
            return string.Join(":", bytes.Select(b => b.ToString("X2")));
        }

        private static TblLogger SaveLogger(string macAddress, int diverNumber)
        {
            // Save fills in LgId, which callers then use as the key of the logger's blocks.
            var logger = new TblLogger { LgMacAddress = macAddress, DnNumber = diverNumber, LtType = 14 };
            logger.Save();
            return logger;
        }

        private static byte[] Block(byte fill)
        {
            // A block is always 64 bytes, all equal to fill, so the fill byte alone identifies a
            // block's content in the assertions.
            return Enumerable.Repeat(fill, 64).ToArray();
        }

        /// <summary>
        /// Saves one row per block number in a single collection Save. The fill is the block number
        /// divided by 64, and the read counts as complete only for multiples of 128: 384 gives fill
        /// 6, complete; 448 gives fill 7, incomplete; 512 gives fill 8, complete. It returns the
        /// row added last.
        /// </summary>
        private static TblLoggerData SaveBlocks(int lgId, params int[] blockNumbers)
        {
            var blocks = new TblLoggerDataCollection();
            foreach (int blockNumber in blockNumbers)
            {
                blocks.Add(new TblLoggerData
                {
                    LgId = lgId,
                    LdBlockNumber = blockNumber,
                    LdDateRead = DateTime.Now,
                    LdDataBlock = Block((byte)(blockNumber / 64)),
                    LdCompleteRead = blockNumber % 128 == 0
                });
            }
            blocks.Save();
            return blocks.Last();
        }

        [Fact]
        public void SavedLoggerIsFoundByMacAddressAndDiverNumberAndUpdated()
        {
            // The baro (0) and the diver (1) share this address, so only the diver number tells
            // them apart in the query below.
            string mac = NewMacAddress();
            TblLogger baro = SaveLogger(mac, 0);
            var diver = new TblLogger { LgMacAddress = mac, DnNumber = 1, LtType = 14, LgSerialNumber = "S-1", LgStartupTime = _time };
            diver.Save();
            // Keys grow with each insert, so the later save has the larger LgId.
            Assert.True(diver.LgId > baro.LgId);

            var found = new TblLogger();
            TblLoggerQuery q = found.Query;
            // Both Where conditions apply together and pick out the diver, because the baro has
            // the same MAC address.
            q.Where(q.LgMacAddress == mac);
            q.Where(q.DnNumber == 1);
            Assert.True(q.Load());
            Assert.Equal(diver.LgId, found.LgId);
            Assert.Equal("S-1", found.LgSerialNumber);
            Assert.Equal(_time, found.LgStartupTime);
            // This column was never set on save, so it reads back as null.
            Assert.Null(found.LgLastProcessTime);

            // Saving a loaded object updates the same row, which the reload by key below confirms.
            found.LgLastProcessTime = _time.AddDays(1);
            found.Save();
            var again = new TblLogger();
            Assert.True(again.LoadByPrimaryKey(diver.LgId.Value));
            Assert.Equal(_time.AddDays(1), again.LgLastProcessTime);
            Assert.Equal(mac, again.LgMacAddress);

            var unknown = new TblLogger();
            // A newly drawn address matches no row, so Load reports false.
            unknown.Query.Where(unknown.Query.LgMacAddress == NewMacAddress(), unknown.Query.DnNumber == 1);
            Assert.False(unknown.Query.Load());
        }

        [Fact]
        public void BlocksLoadInBlockOrderWithTheSelectedColumnsAndTopOneIsTheHighest()
        {
            int lgId = SaveLogger(NewMacAddress(), 1).LgId.Value;
            // The blocks are saved in the order 448, 384, 512, so the ascending OrderBy must
            // reorder them to fills 6, 7, 8.
            SaveBlocks(lgId, 448, 384, 512);

            var blocks = new TblLoggerDataCollection();
            // Only two columns are selected, which is why LdBlockNumber reads null on every loaded
            // row.
            blocks.Query.Select(blocks.Query.LdDataBlock, blocks.Query.LdDateRead)
                .Where(blocks.Query.LgId == lgId)
                .OrderBy(blocks.Query.LdBlockNumber.Ascending);
            Assert.True(blocks.Query.Load());
            Assert.Equal(3, blocks.Count);
            Assert.Equal(new[] { Block(6), Block(7), Block(8) }, blocks.Select(b => (byte[])b.LdDataBlock));
            Assert.All(blocks, b => Assert.Null(b.LdBlockNumber));
            Assert.NotNull(blocks[2].LdDateRead);

            var last = new TblLoggerData();
            last.Query.Where(last.Query.LgId == lgId);
            last.Query.OrderBy(last.Query.LdBlockNumber.Descending);
            // Top 1 with a descending order leaves only the highest block, 512, which SaveBlocks
            // marked complete.
            last.Query.es.Top = 1;
            Assert.True(last.Query.Load());
            Assert.Equal(512, last.LdBlockNumber);
            Assert.Equal(true, last.LdCompleteRead);

            // An incomplete block read again is written over by key.
            var reread = new TblLoggerData();
            // The key is given as block number, then logger id; 448 is not a multiple of 128, so
            // it was saved as incomplete.
            Assert.True(reread.LoadByPrimaryKey(448, lgId));
            Assert.Equal(false, reread.LdCompleteRead);
            reread.LdDataBlock = Block(9);
            reread.LdCompleteRead = true;
            reread.Save();
            var all = new TblLoggerDataCollection();
            all.Query.Where(all.Query.LgId == lgId);
            Assert.True(all.Query.Load());
            // There are still three rows, because the save replaced block 448 rather than adding
            // another.
            Assert.Equal(3, all.Count);
            Assert.Equal(Block(9), (byte[])all.FindByPrimaryKey(448, lgId).LdDataBlock);
        }

        [Fact]
        public void BlocksMarkedDeletedAreGoneOnlyWhenTheTransactionScopeCompletes()
        {
            int lgId = SaveLogger(NewMacAddress(), 1).LgId.Value;
            SaveBlocks(lgId, 384, 448);

            Func<TblLoggerDataCollection> load = () =>
            {
                var coll = new TblLoggerDataCollection();
                coll.Query.Where(coll.Query.LgId == lgId);
                coll.Query.Load();
                return coll;
            };

            // The blocks are loaded outside the scope, then marked deleted and saved inside it.
            TblLoggerDataCollection blocks = load();
            // Disposed without Complete, the scope rolls the deletes back, so both blocks are
            // still found afterwards.
            using (new esTransactionScope(esTransactionScopeOption.RequiresNew))
            {
                blocks.MarkAllAsDeleted();
                blocks.Save();
            }
            Assert.Equal(2, load().Count);

            blocks = load();
            // With Complete called before disposal the deletes are committed, and the saved
            // collection also drops the deleted rows from itself.
            using (esTransactionScope transaction = new esTransactionScope(esTransactionScopeOption.RequiresNew))
            {
                blocks.MarkAllAsDeleted();
                blocks.Save();
                transaction.Complete();
            }
            Assert.Equal(0, blocks.Count);
            TblLoggerDataCollection left = load();
            Assert.Equal(0, left.Count);
            // Load returns false when the query finds no rows.
            Assert.False(left.Query.Load());
        }

        [Fact]
        public void DiverNumberTakesItsValuesByPropertyName()
        {
            var diverNumber = new TblDiverNumber();
            // Values are given as strings keyed by property name, and "1" ends up as the integer
            // 1.
            diverNumber.SetProperties(new System.Collections.Hashtable { { "DnNumber", "1" }, { "DnName", "Diver" } });
            Assert.Equal(1, diverNumber.DnNumber);
            Assert.Equal("Diver", diverNumber.DnName);
        }

        [Fact]
        public void SavedLogLineGetsItsLogId()
        {
            var first = new TblLogging { LogMessage = "first", LogDatetime = _time, LogType = "I" };
            first.Save();
            var second = new TblLogging { LogMessage = "second", LogMethodname = "Test", LogStacktrace = "at Test", LogDatetime = _time, LogType = "E" };
            second.Save();

            Assert.True(first.LogId.HasValue);
            // Consecutive saves get consecutive ids, provided nothing else inserts a log line
            // between them.
            Assert.Equal(first.LogId + 1, second.LogId);
            var loaded = new TblLogging();
            Assert.True(loaded.LoadByPrimaryKey(second.LogId.Value));
            Assert.Equal("second", loaded.LogMessage);
            Assert.Equal("E", loaded.LogType);
            Assert.Equal(_time, loaded.LogDatetime);
        }
    }
}
